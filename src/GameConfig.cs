/*
 * An asset of designer-edited arrays: names, level and rank experience thresholds, rank rewards
 * and fruit prices. DataManager indexes these arrays by the player's level, rank or item.
 */
using UnityEngine;

/// <summary>
/// 游戏配置文件
/// </summary>
[System.Serializable]
public class GameConfig : ScriptableObject
{
    [Header("玩家名字")]
    public string[] PlayerName;

    [Header("等级名称")]
    public string[] LevelName;

    [Header("段位名称")]
    public string[] RankLevelName;

    [Header("排行榜名字")]
    public string[] RankName;

    /// <summary>
    /// These are cumulative thresholds read at index level + 1, so the array needs one more entry
    /// than the top reachable level.
    /// </summary>
    [Header("等级所需经验")]
    public float[] levelExperience;

    [Header("排位等级所需经验")]
    public float[] rankExperience;

    [Header("排位升级奖励")]
    public int[] rankLevelReward;

    [Header("水果价格")]
    public int[] FruitPrice;
}
