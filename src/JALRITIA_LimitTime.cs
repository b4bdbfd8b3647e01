/*
 * Timed gift panel. Start wires the four buttons, hides the purchase panel and turns the hour,
 * minute and second fields into total seconds. Update counts that total down each frame, redraws
 * the clock and destroys the whole object at zero. Buying sends request "90" through LorbetraPay
 * and destroys the object when the success callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//倒计时类
public class JALRITIA_LimitTime : MonoBehaviour {
    //控件

    //到计时
    [Header("以下为控件")]
    [Tooltip("倒计时文本")]
    public Text m_ClockText;
    //礼包文本
    [Tooltip("礼包清单文本")]
    public Text GiftListText;
    //显示按钮，用于显示背景时间
    [Tooltip("显示购买（礼包）按钮")]
    public Button GiftBtn;
    //购买按钮
    [Tooltip("购买按钮")]
    public Button BuyGiftBtn;
    //关闭按钮
    [Tooltip("关闭购买界面按钮")]
    public Button XBtn;
    //误点击按钮
    [Tooltip("误点击按钮")]
    public Button WBtn;

    //背景框
    [Tooltip("购买界面")]
    public GameObject ShowGiftUI;

    //控制
    [Space]
    [Header("----------------分割线----------------")]
    [Header("以下为控制参数")]
    [Tooltip("礼包清单文本")]
    [Multiline]
    [Header("此文本可以不用")]
    public string GiftListStr;
    //倒计时时长
    [Header("以下三个参数为时长-时-分-秒")]
    [Tooltip("倒计时时长")]
    public float HourTimer;
    [Tooltip("倒计时分长")]
    public float MinuteTimer;
    [Tooltip("倒计时秒长")]
    public float SecondTimer;

    //时
    private int m_Hour;
    //分
    private int m_Minute;
    //秒
    private int m_Second;
    //时间变量
    private float m_Timer;

    //误点击控制
    [Header("控制是否需要误点击")]
    [Tooltip("误点击开关")]
    public bool isOpenWClick = false;

    private string TAG = "JALRITIA_LimitTime";

    void Start() {
        //按钮初始化
        GiftBtn.onClick.AddListener(delegate
        {
            ShowGift();
        });
        BuyGiftBtn.onClick.AddListener(() =>
        {
            BuyGift();
        });
        XBtn.onClick.AddListener(() =>
        {
            HideGift();
        });
        // With isOpenWClick on, this button buys like BuyGiftBtn; otherwise it only closes the
        // panel like XBtn.
        WBtn.onClick.AddListener(() =>
        {
            if (isOpenWClick)
            {
                BuyGift();
            }
            else
            {
                HideGift();
            }
        });
        //文本初始化
        GiftListText.text = GiftListStr;
        //隐藏购买界面
        ShowGiftUI.SetActive(false);
        //初始化礼包的时间
        m_Timer = HourTimer * 3600f + MinuteTimer * 60f + SecondTimer;
    }

    //刷新函数
    void Update() {
        if (m_Timer <= 0)
        {
            DestroyThis();
        }
        else
        {
            TimeCountDown();
        }
    }

    //控制--->显示购买界面
    private void ShowGift()
    {
        ShowGiftUI.SetActive(true);
    }
    //控制--->隐藏购买界面
    private void HideGift()
    {
        ShowGiftUI.SetActive(false);
    }
    //购买礼包
    private void BuyGift()
    {
        // No failure callback is passed, so a failed purchase leaves the panel open. "90" is not
        // one of the codes for which LorbetraPay sets isBuy.
        LorbetraPay.Instance.u3dToJava_msg("90", GetGift, null);
    }
    //获取礼包成功
    private void GetGift()
    {
        DestroyThis();
    }
    //通过时间销毁自身
    private void DestroyThis()
    {
        Destroy(gameObject);
    }

    //计算倒计时
    void TimeCountDown()
    {
        // 1 minute 30 seconds gives 90; half a second later, 89.5 truncates to 89 and the clock
        // shows 00:01:29.
        m_Timer -= Time.deltaTime;
        m_Second = ((int)m_Timer % 60) % 60;
        m_Minute = ((int)m_Timer / 60) % 60;
        m_Hour = (int)m_Timer / 3600;
        m_ClockText.text = string.Format("{0:d2}:{1:d2}:{2:d2}", m_Hour, m_Minute, m_Second);
    }
}
