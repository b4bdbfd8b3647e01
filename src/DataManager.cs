/*
 * Keeps one shared store of player progress and one view of the game configuration. On first
 * access it builds the default save data, loads the saved copy over it, parses weapon stats from a
 * JSON text asset and loads the config assets. Getters read from the loaded data. Every method
 * that changes progress writes the whole holder back through Data.Save, and some also broadcast
 * store, gold or level-up events through the message manager. Config changes arrive as
 * Update_Config events.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJson;
using DG.Tweening;

/// <summary>
/// 一个处理存储数据的管理器
/// </summary>
public class DataManager
{
    public static DataManager instance;
    private GameConfig gameConfig;
    public WeaponValueManager wvm;
    private FruitInfo fruitInfo;
    private DataHolder dataHolder;
    private EventData eventData;

    private RawWeaponValue[] wv;

    /// <summary>
    /// Loading order matters: the holder's defaults are filled before it goes to Data.Init, whose
    /// result replaces it. Weapon rows must be parsed before InitialWeaponData, which sizes the
    /// weapon list from them.
    /// </summary>
    public DataManager() {
        //这里是调用自定义的存储读取方法，传进去的dataHolder是你自己新建的脚本 用来储存需要存储的数据，修改dataHolder中的属性就行了
        dataHolder = new DataHolder();
        dataHolder.Initial();
        dataHolder = Data.Init("GameData", "Data", dataHolder);

        TextAsset text = Resources.Load<TextAsset>("CustomConfigFile/WeaponValue");
        string str = text.text;
        // Every stat arrives as a string. It is converted below with int.Parse or float.Parse (dot
        // decimals on any locale), which throw if a field is empty or non-numeric.
        wv = JsonMapper.ToObject<RawWeaponValue[]>(str);
        wvm = new WeaponValueManager();
        wvm.dataArray = new List<WeaponValue>();
        for (int i = 0; i < wv.Length; i++) {
            WeaponValue mwv = new WeaponValue();
            mwv.attack = int.Parse(wv[i].attack);
            mwv.attack_1 = int.Parse(wv[i].attack_1);
            mwv.attack_2 = int.Parse(wv[i].attack_2);
            mwv.buyPrice = int.Parse(wv[i].buyPrice);
            mwv.capacity = int.Parse(wv[i].capacity);
            mwv.endurance = int.Parse(wv[i].endurance);
            mwv.endurance_1 = int.Parse(wv[i].endurance_1);
            mwv.endurance_2 = int.Parse(wv[i].endurance_2);
            mwv.levelupPrice_1 = int.Parse(wv[i].levelupPrice_1);
            mwv.levelupPrice_2 = int.Parse(wv[i].levelupPrice_2);
            mwv.moveSpeed = float.Parse(wv[i].moveSpeed, CultureInfo.InvariantCulture);
            mwv.rotationSpeed = float.Parse(wv[i].rotationSpeed, CultureInfo.InvariantCulture);
            wvm.dataArray.Add(mwv);
        }
        gameConfig = Resources.Load<GameConfig>(string.Format("CustomConfigFile/{0}", typeof(GameConfig).ToString()));
        fruitInfo = Resources.Load<FruitInfo>(string.Format("CustomConfigFile/{0}", typeof(FruitInfo).ToString()));
        // ColorDic is a Dictionary, which Unity does not serialize, so it is filled here from the
        // serialized array before any GetFruitColor call.
        fruitInfo.SetColorDictionary();

        InitialWeaponData();
        MessageManager.Instance().AddEventListener(GameEvent.Update_Config, UpdateForce);
        MessageManager.Instance().AddEventListener(GameEvent.Update_Config, UpdateBaseSpeed);
    }


    /// <summary>
    /// Created lazily on first call, so the constructor's loading happens then, not at scene start.
    /// </summary>
    public static DataManager Instance() {
        if (instance == null) {
            instance = new DataManager();
        }
        return instance;
    }

    //防止weaponHolder中的weapons为空的情况
    private void InitialWeaponData() {
        // Only an empty saved list is refilled, with one unowned level-0 entry per configured
        // weapon, and the refilled list is saved at once.
        if (dataHolder.weapons.Count == 0) {
            for (int i = 0; i < wvm.dataArray.Count; i++) {
                Weapon m_weapon = new Weapon();
                dataHolder.weapons.Add(m_weapon);
            }
            SaveData();
        }
    }

    #region 修改配置

    public float GetForce() {
        return dataHolder.force;
    }

    public float GetBaseSpeed() {
        return dataHolder.baseSpeed;
    }

    /// <summary>
    /// Force is read from the event's second argument and base speed from its first. Both subscribe
    /// to the same Update_Config event, and each truncates a float string to int, e.g. "5400.7"
    /// becomes 5400.
    /// </summary>
    public void UpdateForce(EventData eventData) {
        dataHolder.force = (int)float.Parse(eventData.Args2.ToString(), CultureInfo.InvariantCulture);
        SaveData();
    }

    public void UpdateBaseSpeed(EventData eventData) {
        dataHolder.baseSpeed = (int)float.Parse(eventData.Args1.ToString(), CultureInfo.InvariantCulture);
        SaveData();
    }

    #endregion

    public Color GetFruitColor(FruitInfo.FruitType type) {
        return fruitInfo.ColorDic[type];
    }

    public WeaponValue GetWeaponValue(int index) {
        return wvm.dataArray[index];
    }

    #region 配置文件获取内容

    //获取等级名称
    public string[] GetLevelName() {
        return gameConfig.LevelName;
    }
    public string GetCurrentLevelName() {
        return gameConfig.LevelName[Instance().GetPlayerLevel()];
    }

    public string GetCurrentRankName() {
        return gameConfig.RankLevelName[Instance().GetPlayerRank()];
    }

    //武器伤害
    public int GetWeaponAttack(int index, int level) {
        int attack = 0;
        // Levels 0, 1 and 2 pick the matching stat column; any other level returns 0.
        switch (level) {
            case 0:
                attack = wvm.dataArray[index].attack;
                break;
            case 1:
                attack = wvm.dataArray[index].attack_1;
                break;
            case 2:
                attack = wvm.dataArray[index].attack_2;
                break;
            default:
                break;
        }
        return attack;
    }

    public int GetWeaponEndurance(int index, int level) {
        int endurance = 0;
        switch (level) {
            case 0:
                endurance = wvm.dataArray[index].endurance;
                break;
            case 1:
                endurance = wvm.dataArray[index].endurance_1;
                break;
            case 2:
                endurance = wvm.dataArray[index].endurance_2;
                break;
            default:
                break;
        }
        return endurance;
    }

    public int GetFruitPrice(int index) {
        return gameConfig.FruitPrice[index];
    }

    public int GetWeaponPrice(int index) {
        return wvm.dataArray[index].buyPrice;
    }

    /// <summary>
    /// Level 0 returns the price of the first upgrade, and any other level returns the second.
    /// </summary>
    public int GetWeaponUpgradePrice(int index, int level) {
        if (level == 0) {
            return wvm.dataArray[index].levelupPrice_1;
        } else {
            return wvm.dataArray[index].levelupPrice_2;
        }
    }
    public int GetWeaponCount() {
        return wvm.dataArray.Count;
    }

    public List<string> GetRandomName(int count) {
        List<string> names = new List<string>();
        // The names come from PlayerName at the returned indices.
        int[] indexs = Tool.GetRandomNumbersArray(0, gameConfig.PlayerName.Length, count);
        for (int i = 0; i < count; i++) {
            string name = gameConfig.PlayerName[indexs[i]];
            names.Add(name);
        }
        return names;
    }
    #endregion

    private void SaveData() {
        Data.Save(dataHolder);
    }

    #region 奖励
    /// <summary>
    /// 设置武器数量
    /// </summary>
    /// <param name="count"></param>
    public void SetAddtionalWeaponCount(int count)
    {
        dataHolder.addWeaponCount = count;
    }

    /// <summary>
    /// 武器数量
    /// </summary>
    /// <returns></returns>
    public int GetAdditionalWeaponCount()
    {
        return dataHolder.addWeaponCount;
    }

    /// <summary>
    /// 清除武器数量
    /// </summary>
    public void ClearAddtionalWeaponCount()
    {
        dataHolder.addWeaponCount = 0;
    }

    /// <summary>
    /// 清除临时奖励
    /// </summary>
    public void ClearTempReward()
    {
        ClearAddtionalWeaponCount();
    }
    #endregion

    #region 获取/更新数据

    #region 获取数据
    public bool HasFruit(int index) {
        return dataHolder.fruits[index].own > 0 ? true : false;
    }

    public string GetPlayerName() {
        return dataHolder.playerName;
    }

    //获取金币数
    public string GetStringGold() {
        return dataHolder.gold;
    }

    public int GetIntGold() {
        return int.Parse(dataHolder.gold);
    }

    public int GetWeaponLevel(int index) {
        return dataHolder.weapons[index].level;
    }

    public void GetWeapon(int index) {
        dataHolder.weapons[index].own = 1;
        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Update_Store, null));
        SaveData();
    }

    public int GetBestWeapon()
    {
        int index = 0;
        // The scan runs upward, so the last owned index wins. If weapons 0, 3 and 5 are owned, it
        // returns 5. If none is owned, it returns 0.
        for (int i = 0; i < dataHolder.weapons.Count; i++)
        {
            if (dataHolder.weapons[i].own == 1 && i > index)
            {
                index = i;
            }
        }
        return index;
    }

    public int GetBestFruit()
    {
        int index = 0;
        for (int i = 0; i < dataHolder.fruits.Count; i++)
        {
            if (dataHolder.fruits[i].own == 1 && i > index)
            {
                index = i;
            }
        }
        return index;
    }

    public int GetPlayerLevel() {
        return dataHolder.level;
    }

    public int GetPlayerNextLevel()
    {
        int nextLevel = dataHolder.level+1;
        // Clamped to topPlayerLevel, so at level 8 the next level is still 8.
        if (nextLevel > dataHolder.topPlayerLevel)
        {
            nextLevel = dataHolder.topPlayerLevel;
        }
        return nextLevel;
    }

    public int GetPlayerNextRank()
    {
        int nextRank = dataHolder.rank + 1;
        if (nextRank > dataHolder.topPlayerRank)
        {
            nextRank = dataHolder.topPlayerRank;
        }
        return nextRank;
    }

    public int GetPlayerRank()
    {
        return dataHolder.rank;
    }

    public int GetRankCount() {
        return gameConfig.RankLevelName.Length;
    }

    public int GetCurrentLevelExp() {
        return dataHolder.levelExp;
    }

    public int GetLastLevelExp()
    {
        // At level 0 the floor is 0. Otherwise it is levelExperience[level], the cumulative total
        // that was needed to reach the current level.
        if (GetPlayerLevel() == 0)
        {
            return 0;
        }
        else {
            return (int)gameConfig.levelExperience[GetPlayerLevel()];
        }


    }

    public float GetCurrentLevelExpPercent()
    {
        // Progress within the current level. With levelExperience[1] = 100, levelExperience[2] =
        // 300, level 1 and levelExp 200, the result is (200 − 100) / (300 − 100) = 0.5.
        return ((float)GetCurrentLevelExp() - (float)GetLastLevelExp()) / (gameConfig.levelExperience[GetPlayerLevel() + 1] - gameConfig.levelExperience[GetPlayerLevel()]);
    }

    public float GetCurrentRankExpPercent()
    {
        // Rank experience runs from 0 to 100, so 45 gives 0.45.
        return GetCurrentRankExp() / 100f;
    }

    public int GetCurrentRankExp() {
        return dataHolder.rankExp;
    }

    /// <summary>
    /// The reward is chosen from the next rank; the index argument is not read.
    /// </summary>
    public int GetRankReward(int index) {
        return gameConfig.rankLevelReward[GetPlayerNextRank()];
    }

    public string GetRankName(int index)
    {
        return gameConfig.RankLevelName[index];
    }

    public void GetFruit(int index) {
        dataHolder.fruits[index].own = 1;
        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Update_Store, null));
        SaveData();
    }

    /// <summary>
    /// Level experience is cumulative and never reset. Starting at level 0 with levelExperience[1]
    /// = 100, a total of 90 plus 20 gives 110, which reaches 100 and moves the player to level 1. A
    /// single call raises the level by at most one, and never past topPlayerLevel.
    /// </summary>
    public void GetLevelExp(int num)
    {
        dataHolder.levelExp += num;
        //检测是否升级
        if (dataHolder.level < dataHolder.topPlayerLevel && dataHolder.levelExp >= gameConfig.levelExperience[GetPlayerLevel() + 1])
        {
            dataHolder.level++;
            //显示升级提示
            eventData = new EventData(GameEvent.Show_NewLevel, null);
            MessageManager.Instance().Dispatcher(eventData);
        }
        //存储数据
        SaveData();
    }

    public void GetRankExp(int num)
    {
        dataHolder.rankExp += num;
        // Overflow carries over: 90 plus 30 gives 20 at the next rank. The gold reward is read
        // after the increment, so it uses the new rank's entry. As with levels, at most one rank
        // is gained per call, and none past topPlayerRank.
        if (dataHolder.rankExp >= 100f && dataHolder.rank < dataHolder.topPlayerRank)
        {
            dataHolder.rankExp -= 100;
            dataHolder.rank++;
            //显示升级提示
            eventData = new EventData(GameEvent.Show_NewLevel, null);
            MessageManager.Instance().Dispatcher(eventData);
            UpdateGold(gameConfig.rankLevelReward[GetPlayerRank()]);
        }
        //存储数据
        SaveData();
    }

    public int GetRequiredExp(int num) {
        return (int)gameConfig.levelExperience[num];
    }

    public int GetPlayerWeapon() {
        return dataHolder.weapon;
    }

    public bool HasOwnWeapon(int index) {
        return dataHolder.weapons[index].own > 0 ? true : false;
    }
    #endregion

    #region 更新数据
    public void EquipWeapon(int index) {
        dataHolder.weapon = index;
        SaveData();
    }

    public void EquipFruit(int index) {
        dataHolder.equippedFruit = index;
        SaveData();
    }

    public int GetPlayerFruit() {
        return dataHolder.equippedFruit;
    }

    public void UpgradeWeapon(int index) {
        dataHolder.weapons[index].level += 1;
        SaveData();
    }

    public bool IsWeaponTopLevel(int index) {
        return dataHolder.weapons[index].level == dataHolder.topLevel;
    }

    public int GetEquippedWeapon() {
        return dataHolder.weapon;
    }

    public void UpdateGold(int num) {
        // Gold is saved as a decimal string, so it is parsed, changed and written back. The event
        // carries the change, not the new total.
        int gold = int.Parse(dataHolder.gold);
        gold += num;
        dataHolder.gold = gold.ToString();
        SaveData();
        eventData = new EventData(GameEvent.Update_Gold, num);
        MessageManager.Instance().Dispatcher(eventData);
    }

    public void SetPlayerName(string name) {
        dataHolder.playerName = name;
        SaveData();
    }

    public string[] GetRankListName() {
        return gameConfig.RankName;
    }
    #endregion

    #endregion
    #region 去广告
    //true is has ad
    public bool HasAD() {
        return dataHolder.hasAD > 0 ? true : false;
    }

    public void RemoveAD() {
        dataHolder.hasAD = 0;
        SaveData();
    }
    #endregion
}

/// <summary>
/// 需要储存的数据,在这里定义里面的属性
/// </summary>
public class DataHolder
{
    #region 玩家信息
    public int level;
    public int rank;
    public int levelExp;
    public int rankExp;
    #endregion
    /// <summary>
    /// Stored as text; GetIntGold and UpdateGold parse it with int.Parse.
    /// </summary>
    public string gold = "0";
    //武器临时记录
    public int weapon;
    public int addWeaponCount;
    public List<Fruit> fruits;
    public int equippedFruit;   //equipped fruit index
    public List<Weapon> weapons;
    /// <summary>
    /// The highest weapon upgrade level, matching the three stat columns (levels 0 to 2) used by
    /// GetWeaponAttack.
    /// </summary>
    public int topLevel = 2;
    public string playerName = string.Empty;
    public int topPlayerLevel = 8;
    public int topPlayerRank = 19;
    public int force = 5400;
    public int baseSpeed = 2;
    public int hasAD = 1;
    #region 获取数据方法
    /// <summary>
    /// Creates 8 fruits and 21 weapons, with only the first of each owned. These are the defaults
    /// used when nothing has been saved yet.
    /// </summary>
    public void Initial()
    {
        fruits = new List<Fruit>();
        Fruit m_fruit = new Fruit();
        m_fruit.own = 1;
        fruits.Add(m_fruit);
        for (int i = 0; i < 7; i++)
        {
            Fruit n_fruit = new Fruit();
            fruits.Add(n_fruit);
        }

        weapons = new List<Weapon>();
        Weapon m_weapon = new Weapon();
        m_weapon.own = 1;
        weapons.Add(m_weapon);
        for (int i = 0; i < 20; i++)
        {
            Weapon n_weapon = new Weapon();
            weapons.Add(n_weapon);
        }
    }
    #endregion
}

public class Weapon
{
    public int own;
    public int level;
}

public class Fruit
{
    public int own;
}
