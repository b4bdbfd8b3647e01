using UnityEngine;
using System;

[Serializable]
public class RawWeaponValue {

	public string attack;							//武器伤害
	public string endurance;					//武器耐久
	public string rotationSpeed;		//旋转速度
	public string moveSpeed;				//移动速度
	public string buyPrice;					//购买价格
	public string levelupPrice_1;			//升级价格_1
	public string levelupPrice_2;			//升级价格_2
	public string capacity;					//武器容量
	public string attack_1;						//武器伤害_1
	public string attack_2;					//武器伤害_2
	public string endurance_1;				//武器耐久_1
	public string endurance_2;			//武器耐久_2

}
