/*
 * Keeps the player's gold in PlayerPrefs under the key DataSaveName.GoldName. Every helper reads
 * and writes that one stored integer, and UpdateHUD copies it into a Text. When the balance is too
 * low, paying changes nothing and shows a pop-up through CN_Manager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DataSaveName {
    public static string GoldName = "Gold";//金币名称
    public static string PlayName = "PlayName";//存储名称
}

//存储用户信息，可以是金钱，可以是货币类型，可以自定义信息
public class JALRITIA_DataSave {
    private static string TAG = "JALRITIA_DataSave ";

    //--------------------------货币类型--------------------------
    //暂定为 金币  钻石  元
    public static int[] CoinsType = new int[] { 100, 200, 500, 700, 0 };

    //--------------------------货币类型--------------------------
    //--------------------------金钱操作--------------------------

    //执行增加减少金钱操作
    //num：传入你要增加或者减少的金钱数值（正数为增加，负数为减少）
    //返回值为当前金钱，可通过返回值比较玩家增减的金钱数量
    public static int AddGold(int num) {
        if(!PlayerPrefs.HasKey(DataSaveName.GoldName)) {
            PlayerPrefs.SetInt(DataSaveName.GoldName, 0);
        }
        if(num < 0) {
            Debug.LogWarning(TAG + string.Empty);
        }
        // num is added as given, so a negative num subtracts: 120 with num -20 stores and returns
        // 100.
        PlayerPrefs.SetInt(DataSaveName.GoldName, PlayerPrefs.GetInt(DataSaveName.GoldName) + num);
        return PlayerPrefs.GetInt(DataSaveName.GoldName);
    }

    //直接花费金币 传入值为花费的金币数量
    public static bool PayGold(int num) {
        // GetInt returns 0 for a missing key, so with no saved gold any positive cost fails. With
        // 150 saved, paying 100 leaves 50, and paying 200 changes nothing.
        if(PlayerPrefs.GetInt(DataSaveName.GoldName) >= num) {
            PlayerPrefs.SetInt(DataSaveName.GoldName, PlayerPrefs.GetInt(DataSaveName.GoldName) - num);
            return true;
        } else {
            CN_Manager.ShowPop("金币不足");
            return false;
        }
    }

    //设置金钱
    //num：传入你要设置的金钱数值
    //返回值为当前金钱，可通过返回值比较玩家增减的金钱数量
    public static int SetGold(int num) {
        PlayerPrefs.SetInt(DataSaveName.GoldName, num);
        return PlayerPrefs.GetInt(DataSaveName.GoldName);
    }

    //获取当前玩家的金钱数量
    public static int GetGold() {
        if(!PlayerPrefs.HasKey(DataSaveName.GoldName)) {
            PlayerPrefs.SetInt(DataSaveName.GoldName, 0);
        }
        return PlayerPrefs.GetInt(DataSaveName.GoldName);
    }

    //--------------------------金钱操作--------------------------
    //--------------------------UI信息显示--------------------------
    //获取当前玩家的金钱数量
    public static void UpdateHUD(Text coins) {
        coins.text = GetGold().ToString();
    }
}
