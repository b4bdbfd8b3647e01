/*
 * Bridges the game and the hosting Android activity. Outgoing requests go through
 * SendMsgToAndroid, which calls a method by name on UnityPlayer.currentActivity; the javaToU3d
 * methods are the incoming side and store flags, URLs and results. u3dToJava_msg keeps one success
 * callback and one failure callback in static fields until javaToU3d_back picks one of them. A
 * frame timer spaces out plain ads, and the 150 to 153 requests grant items through DataManager
 * and dispatch a result event either way.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

//支付类，暂时定为拥有备案号时上线，因此也没有资源
public class LorbetraPay : MonoBehaviour
{
    //饿汉单例模式定义
    public static LorbetraPay Instance = null;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        isBuy = false;

        isInit = false;

        ImaUrl = new List<string>();

        // This is the ad state saved in DataManager; when it is false, u3dToJava_initQuest asks
        // Java to remove ads.
        hasAD = DataManager.Instance().HasAD();
    }

    //计时器
    private float timer = 0;
    private string TAG = "LorbetraPay";

    private void Update()
    {
        // timer is the clock that ShowNoneRewardAD compares against lastAD and adInterval; it
        // grows here, and ShowNoneRewardAD can also move it forward.
        timer += Time.deltaTime;
    }

    //轮询变量，用于保证广告的投放频率
    private float lastAD = 0;
    private float adInterval = 60; //广告投放间隔

    private string hasADStr = "HasAD";

    private bool hasAD = true;
    public bool isBuy = false;
    private bool isSetUrl = false;

    //安卓中获得参数
    public string isHeiBao = "0";
    public string isShenHeBao = "0";
    public string isShowShop = "0";
    /// <summary>
    /// These flags hold whatever strings the Java side sends; the defaults apply until a javaToU3d
    /// method overwrites them.
    /// </summary>
    public string isShowNotice = "0";
    public string isShowAD = "0";
    public string isShowNT = "0";
    public bool isShowLog = true;
    public List<string> ImaUrl { get; private set; } //所有的图标串，通过扩展屏幕获得，用来获取对应的图片地址
    public bool isInit { get; private set; }

    //用来存储成功回调函数，当参数是0，1，2时，同时标记为已购买
    private static Callback PaySuccessCallback;

    //存储回调函数-支付失败（没有支付SDK）
    private static Callback NoPaySdkCallback;

    private void Start()
    {
        // The init request is sent first, then the ad spacing is set from isShowAD as read at this
        // moment: "1" gives 30 seconds, "2" gives 15, and "0" or any other value leaves 60. A
        // later javaToU3d_isShowAD does not change it.
        u3dToJava_initQuest();

        //设置投放广告的频率
        if (Instance.isShowAD == "0")
        {
            adInterval = 60;
        }
        if (Instance.isShowAD == "1")
        {
            adInterval = 30;
        }
        if (Instance.isShowAD == "2")
        {
            adInterval = 15;
        }
    }

    #region 从U3D到JAVA的接口

    //u3d->java 初始化方法
    private void u3dToJava_initQuest()
    {
        // Any value other than "0" skips Java and counts as initialised at once, whereas
        // u3dToJava_msg short-circuits only on exactly "1".
        if (isShenHeBao != "0")
        {
            isInit = true;
            return;
        }
        SendMsgToAndroid("u3dToJava_initQuest");
        if (!hasAD)
        {
            SendMsgToAndroid("u3dToJava_removeAD");
        }
    }

    public void RemoveAD()
    {
        // Both the in-memory flag and the saved one in DataManager are cleared; no removal request
        // goes to Java here.
        hasAD = false;
        DataManager.Instance().RemoveAD();
    }

    public bool HasRemoedAD()
    {
        // Returns hasAD, which is true until RemoveAD runs.
        return hasAD;
    }

    public void ShowNoneRewardAD()
    {
        // "-1" turns plain ads off. Example with adInterval 60: a call at timer 10 shows an ad and
        // moves timer and lastAD to 60. A call at timer 125 shows another because 65 exceeds 60,
        // and a call at 150 shows nothing.
        if (Instance.isShowAD != "-1")
        {
            // Before the first interval has passed, the first call shows an ad at once; moving
            // timer up to adInterval stops this branch from firing again.
            if (timer < adInterval)
            {
                u3dToJava_msg("100", null, null);
                timer = adInterval;
                lastAD = timer;
            }
            if (timer - lastAD > adInterval)
            {
                lastAD = timer;
                u3dToJava_msg("100", null, null);
            }
        }
    }

    public void ForceShowNoneRewardAd()
    {
        if (Instance.isShowAD != "-1")
        {

            u3dToJava_msg("100", null, null);
            // The ad is shown regardless of spacing, but the spacing restarts from now.
            lastAD = timer;

        }
    }

    public void ShowWeaponCountAD(GameObject btn)
    {
        // Requests 150 to 153 follow one pattern: on success they grant through DataManager, hide
        // or destroy the button and dispatch a true result; on failure they only dispatch false.
        u3dToJava_msg("150", () =>
        {
            GetAdditionalWeaponCount();
            btn.SetActive(false);
        }, () =>
        {
            MessageManager.Instance().Dispatcher(new EventData(GameEvent.Show_WeaponCountADResult, false));
        });
    }

    private void GetAdditionalWeaponCount()
    {
        DataManager.Instance().SetAddtionalWeaponCount(4);

        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Show_WeaponCountADResult, true));
    }

    public void ShowGoldAD(int count, GameObject btn)
    {
        u3dToJava_msg("151", () =>
        {
            GetDoubleGold(count);
            // The button is destroyed here, whereas the weapon-count and fruit requests only
            // deactivate theirs.
            Destroy(btn);
        }, () =>
        {
            MessageManager.Instance().Dispatcher(new EventData(GameEvent.Show_GoldADResult, false));
        });
    }

    private void GetDoubleGold(int count)
    {
        DataManager.Instance().UpdateGold(count);
        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Show_GoldADResult, true));
    }

    public void ShowWeaponAD(int index, GameObject btn)
    {
        u3dToJava_msg("152", () =>
        {
            GetWeapon(index);
            Destroy(btn);
        }, () =>
        {
            MessageManager.Instance().Dispatcher(new EventData(GameEvent.Show_WeaponADResult, false));
        });
    }

    private void GetWeapon(int index)
    {
        DataManager.Instance().GetWeapon(index);

        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Show_WeaponADResult, true));
    }

    public void ShowFruitAD(int index, GameObject btn)
    {
        u3dToJava_msg("153", () =>
        {
            GetFruit(index);
            btn.SetActive(false);
        }, () =>
        {
            MessageManager.Instance().Dispatcher(new EventData(GameEvent.Show_FruitADResult, false));
        });
    }

    private void GetFruit(int index)
    {
        DataManager.Instance().GetFruit(index);

        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Show_FruitADResult, true));
    }

    //u3d->java 传入参数的方法
    //success：成功时的回调
    //fail：失败时的回调
    //str:传入的参数
    public void u3dToJava_msg(string str, Callback success, Callback fail)
    {
        Debug.Log(TAG + " u3dToJava_msg == " + str);
        // For "0", "1" and "2", the success callback is wrapped so that isBuy becomes true first,
        // which lets CN_NoticeManager show the discount notice past its daily limit.
        if (str == "0" || str == "1" || str == "2")
        {
            PaySuccessCallback = () =>
            {
                isBuy = true;
                success();
            };
        }
        else
        {
            PaySuccessCallback = success;
        }

        // The statics hold only the latest pair, so starting a new request before the answer
        // arrives replaces the earlier callbacks, with null if none are passed.
        NoPaySdkCallback = fail;

        // When isShenHeBao is "1", nothing is sent to Java and success runs at once; the failure
        // callback is stored but not used on this path.
        if (isShenHeBao == "1")
        {
            Debug.Log(TAG + " is ShenHeBao.");
            if (PaySuccessCallback != null)
            {
                PaySuccessCallback();
            }
            return;
        }
        SendMsgToAndroid("u3dToJava_msg", str);
    }

    //退出按钮
    public void u3dToJava_exit()
    {
        Debug.Log(TAG + " u3dToJava_exit");
        if (isShenHeBao != "0")
        {
            Application.Quit();
            return;
        }
        SendMsgToAndroid("u3dToJava_exit");
    }

    //获取指定ID的URL并且显示出来
    public void u3dToJava_showUrl(string id)
    {
        Debug.Log(TAG + "u3dToJava_showUrl " + id);
        SendMsgToAndroid("u3dToJava_showUrl", id);
    }

    // 用户点击广告，打开显示广告的网址	
    // @param idx 要打开的广告的索引
    public void u3dToJava_clickUrl(string id)
    {
        Debug.Log(TAG + "u3dToJava_clickUrl " + id);
        SendMsgToAndroid("u3dToJava_clickUrl", id);
    }

    #endregion

    #region 从JAVA中传入U3D的接口

    //传入URL字符串
    public void javaToU3d_setUrl(string str = "")
    {
        Debug.Log(TAG + "javaToU3d_setUrl " + str);
        SetUrl(str);
    }

    //从JAVA传入，查看功能符是否实现，当参数为成功时，调用对应的回调函数
    public void javaToU3d_back(string str)
    {
        Debug.Log(TAG + " javaToU3d_back == " + str);
        // Only "Fail" or "fail" counts as failure; any other string, including an empty one, runs
        // the success callback. The callbacks are not cleared, so a repeated answer runs them
        // again.
        if (str == "Fail" || str == "fail")
        {
            if (NoPaySdkCallback != null)
            {
                NoPaySdkCallback();
            }
        }
        else
        {
            if (PaySuccessCallback != null)
            {
                PaySuccessCallback();
            }
        }
    }

    //从JAVA传入，查看SDK是否存在备案号
    public void javaToU3d_isShowNotice(string str)
    {
        Debug.Log(TAG + " javaToU3d_isShowNotice == " + str);
        isShowNotice = str;
    }

    //从JAVA传入，查看SDK是否存在商店
    public void javaToU3d_isShowShop(string str)
    {
        Debug.Log(TAG + " javaToU3d_isShowShop == " + str);
        isShowShop = str;
    }

    //从JAVA传入，查看当前SDK是否是审核包
    public void javaToU3d_isShenHeBao(string str)
    {
        Debug.Log(TAG + " javaToU3d_isShenHeBao == " + str);
        isShenHeBao = str;
    }

    //从JAVA传入，查看当前SDK是否显示广告
    public void javaToU3d_isShowAD(string str)
    {
        Debug.Log(TAG + "javaToU3d_haveisShowAD == " + str);
        isShowAD = str;
    }

    //从JAVA传入，查看当前SDK是否显示日志
    public void javaToU3d_isShowLog(string str)
    {
        Debug.Log(TAG + "javaToU3d_isShowLog == " + str);
        // Any string other than "0" turns logging on, and the setting is applied when
        // javaToU3d_InitEnd runs.
        isShowLog = str != "0";
    }

    public void javaToU3d_isHeiBao(string str)
    {
        Debug.Log(TAG + "javaToU3d_isHeiBao == " + str);
        isHeiBao = str;
    }

    //初始化结束
    public void javaToU3d_InitEnd()
    {
        Debug.Log(TAG + "javaToU3d_InitEnd");
        Debug.unityLogger.logEnabled = isShowLog;
        isInit = true;
    }

    //获取货币
    public void javaToU3d_GetGold(string str)
    {
        Debug.Log(TAG + " javaToU3d_GetGold == " + str);
        Debug.LogError(TAG + "这里需要补道具");
        int temp = 0;
        // Amounts per code: "0" adds 2000 gold, "1" adds 4000 and "2" adds 10000. "90" adds 600
        // gold, calls GetWeapon(10) and GetFruit(5), and removes ads. Any other code does nothing.
        switch (str)
        {
            case "0":
                temp = 2000;
                DataManager.Instance().UpdateGold(temp);
                break;
            case "1":
                temp = 4000;
                DataManager.Instance().UpdateGold(temp);
                break;
            case "2":
                temp = 10000;
                DataManager.Instance().UpdateGold(temp);
                break;
            //大礼包
            case "90":
                DataManager.Instance().UpdateGold(600);
                DataManager.Instance().GetWeapon(10);
                DataManager.Instance().GetFruit(5);
                Instance.RemoveAD();
                break;
            default:
                break;
        }
    }
    #endregion

    //通过扩展屏幕传入URL
    public void SetUrl(string str)
    {
        Debug.Log(TAG + "开始传入URL");
        // Empty pieces are skipped, and ImaUrl is appended to rather than cleared: "a||b|" adds
        // "a" and "b", and a second call adds more.
        string[] temp = str.Split('|');
        if (temp == null) { return; }
        for (int i = 0; i < temp.Length; i++)
        {
            if (temp[i] != null && temp[i] != string.Empty)
            {
                Debug.Log(TAG + " 传入URL为 " + temp[i]);
                ImaUrl.Add(temp[i]);
            }
        }
        isSetUrl = true;
    }

    /// <summary>
    /// 用于发送给Android-Java代码中的方法
    /// </summary>
    /// <param name="methodName">值为Android-Java代码中的方法名，必须和Android-Java代码中的方法名一致</param>
    /// <param name="msg">传递给Android的参数</param>
    private void SendMsgToAndroid(string methodName, string msg = null)
    {
        Debug.Log(TAG + " " + methodName + " and msg is " + msg);
        // Each call looks up UnityPlayer.currentActivity again, and the using blocks release the
        // Java references. A null msg calls the Java method with no arguments; any other string is
        // passed as its only argument.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                if (msg == null)
                {
                    jo.Call(methodName);
                }
                else
                {
                    jo.Call(methodName, msg);
                }
            }
        }
        Debug.Log(TAG + " " + methodName + " and end == msg is " + msg);
    }
}
