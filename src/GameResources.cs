/*
 * ScriptableObject asset that only holds sprite references and one GameObject assigned in the
 * editor, grouped by the screen or control they serve; it has no logic of its own.
 */
using UnityEngine;
using System;

[Serializable]
public class GameResources : ScriptableObject {

	//职业等级Icon
    public Sprite [] levelIcon;
	//类型Icon
	public Sprite [] rankIcon_S;
	public Sprite [] rankIcon_L;
	
	//声音开关状态Icon
	public Sprite soundOn_N;
	public Sprite soundOn_P;
	public Sprite soundOff_N;
	public Sprite soundOff_P;

	//Panel头部Icon
	public Sprite head_Main;
	public Sprite head_Equipment;
	public Sprite head_Mode;
	public Sprite head_store;
	public Sprite head_Info;
	public Sprite head_Rank;
	

	//返回和退出Icon
	public Sprite back_N;
	public Sprite back_P;
	public Sprite exit_N;
	public Sprite exit_P;
	public Sprite buy_N;
	public Sprite upgrade_N;
	
	//游戏失败后的奖励星星Icon
	public  Sprite[] stars;
	//击杀数量称号
	public  Sprite[] killTitle;
	//终结奖励称号
	public  Sprite unstoppable;

	//排位
	public  Sprite[] rank_Badge;
	public  Sprite[] rank_Star;
	/// <summary>
	/// A prefab reference rather than a sprite, unlike the other fields.
	/// </summary>
	public GameObject rank;



}
