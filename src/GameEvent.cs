/// <summary>
/// Names every event the game raises in one enum, in three groups: in-game events, interface events
/// and data events. The group headings are only comments, so the numbering runs on unbroken across
/// them.
/// </summary>
public enum GameEvent
{
    //游戏中的事件
    Game_Over,                  //游戏结束
    /// <summary>
    /// Values are implicit, so Game_Over is 0, Game_Win is 1, and each later member is one above
    /// the one before.
    /// </summary>
    Game_Win,                   //游戏胜利 
    Game_End,                   //游戏最终结束
    Game_Pause,                 //游戏暂停
    Game_Resume,                //游戏恢复
    Bot_Die,                    //敌人死亡
    Player_Die,                 //玩家死亡
    Player_Revive,              //玩家复活
    Spark,                      //敲击钢板处特效
    Camera_Shake,               //震动碰撞相机
    Camera_Up,                  //相机上移
    Camera_Down,                //相机下移
    Add_Player,                 //产生玩家
    Buy_Success,                //购买成功
    Buy_Failuare,               //购买失败
    Buy_NotEnoughGold,          //金币不足
    Remove_CapacityText,        //玩家销毁时移除实力文本
    Update_CapacityText,        //改变玩家实力值后更新文本

    //UI配置
    Update_TeamRank,            //金字塔模式更新排行榜
    /// <summary>
    /// Inserting or reordering a member anywhere shifts the integer value of every member after it,
    /// which matters wherever these values are stored or compared as numbers.
    /// </summary>
    Update_Time,                //更新游戏时间
    Update_Store,               //更新商店装备显示
    Show_Settlement,            //展示结算
    Show_KillTip,               //展示击杀提示
    Show_NewLevel,              //展示新关卡
    Show_KillTitle,             //展示击杀称号
    Show_UpgradeReward,         //升级奖励飘字
    Switch_Page,                //切换页面
    Updat_PlayerName,           //更新页面玩家昵称
    UPdate_EquippedWeapon,      //更新已装备的武器
    Update_EquippedFruit,       //更新已装备的水果
    Show_WeaponCountADResult,   //展示武器数量广告最终结果
    Show_GoldADResult,          //展示金币广告最终结果
    Show_WeaponADResult,        //展示武器广告最终结果
    Show_FruitADResult,         //展示水果广告最终结果

    //数据相关
    Update_Gold,                //更新金币数据
    Clear_Pool,                 //清空对象池
    Sound_NewLevel,             //敲钢板的声音
    Update_Config,              //通知后台更新自定义数据
}

/// <summary>
/// Four modes, numbered 0 to 3 in declaration order.
/// </summary>
public enum GameMode
{
    /// <summary>
    /// Being 0, Normarl is the value of any GameMode field left unassigned.
    /// </summary>
    Normarl,                //普通模式
    Infinity,               //突破极限模式
    Rank,                   //排行榜模式
    Team,                   //金字塔模式
}
