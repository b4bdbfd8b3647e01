/*
 * Spawns full notice prefabs and countdown icons under a daily limit and a cool-down.
 * CountDownTime stores a duration as hours, minutes and seconds and converts to and from total
 * seconds. ShowNotice picks a prefab by index or at random, enforces the per-day count, and starts
 * a coroutine that keeps isCanShow false for about ShowNoticeCD seconds. AddIconNotice spawns at
 * most one CN_IconNotice per type, tracked in isShowIconNotice, which Init must size first.
 */
using System.Collections;
using UnityEngine;

//礼包参数
[System.Serializable]
public class NoticeDate {
    public CountDownTime countDownTime; //SDK参数
    public string name; //SDK参数
}

//倒计时格式
//同时这个类也可以当做时间换算器（秒<==>时:分:秒）
[System.Serializable]
public class CountDownTime {
    public CountDownTime(float time) {
        this.Timer = time;
    }

    [Tooltip("倒计时-时")]
    public float HourTimer;

    [Tooltip("倒计时-分")]
    public float MinuteTimer;

    [Tooltip("倒计时-秒")]
    public float SecondTimer;

    [HideInInspector]
    public float Timer {
        get {
            return (HourTimer * 3600) + (MinuteTimer * 60) + SecondTimer;
        }
        set {
            // Only whole seconds are kept: 3725.7 becomes 1 hour, 2 minutes and 5 seconds, and the
            // getter then returns 3725.
            this.SecondTimer = ((int)value % 60) % 60;
            this.MinuteTimer = ((int)value / 60) % 60;
            this.HourTimer = (int)value / 3600;
        }
    }
}

//礼包显示管理器
public class CN_NoticeManager : CN_Instance<CN_NoticeManager> {
    private string TAG = "NoticeManager";

    [Header("每天显示次数上限")]
    public int TodayCount;

    [SerializeField]
    [Header("今日显示次数")]
    private int _todayCount;
    [SerializeField]
    [Header("显示礼包倒计时")]
    private float _showNoticeCD;

    private bool _isShowNotice;
    /// <summary>
    /// CN_Manager.ShowNotice reads this before it calls ShowNotice; ShowNotice itself shows the
    /// notice whatever the value.
    /// </summary>
    public bool isCanShow {
        get {
            return _isShowNotice;
        }
    }

    private System.DateTime today;
    private System.DateTime beforDay;

    [Header("以下控件不变")]
    public Canvas pfNoticeCanvas;
    public GameObject iconNoticePlane;
    public GameObject pfIconNotice;
    [Header("礼包预制体")]
    public GameObject[] pfNotices;
    [Header("优惠礼包预制体")]
    public GameObject pfDiscountNotice;
    [Header("两次显示礼包时间间隔/s")]
    public float ShowNoticeCD = 30;

    [HideInInspector]
    public System.Collections.Generic.List<bool> isShowIconNotice = new System.Collections.Generic.List<bool>();

    private void Start() {
        Init();
    }

    public void Init() {
        if (pfNotices.Length == 0) {
            Debug.LogError(TAG + " 没有任何礼包，请添加！");
            Destroy(gameObject);
        }

        if (pfDiscountNotice == null) {
            Debug.LogError(TAG + " 没有添加优惠礼包！");
            Destroy(gameObject);
        }

        for (int i = 0; i < pfNotices.Length; i++) {
            isShowIconNotice.Add(false);
        }

        _isShowNotice = true;

        today = System.DateTime.Today;
        // beforDay starts as DateTime's default value, so the first Init always resets the count.
        // After that, the count resets only when Init runs on a later calendar day.
        if (!IsOneDay(today, beforDay)) {
            _todayCount = 0;
            beforDay = today;
        }
    }

    //礼包显示
    //type：礼包的预制体下标
    public bool ShowNotice(int type = -1, bool isIcon = false) {
        // The first call in a cool-down starts the timer coroutine; the flag becomes true again
        // when that coroutine finishes.
        if (_isShowNotice) {
            StartCoroutine(ShowNotice());
            _isShowNotice = false;
        }

        // An index that is too large is clamped to the last prefab. A negative index, including
        // the default -1, picks a random prefab; Random.Range with ints excludes the upper bound.
        if (type >= pfNotices.Length) {
            Debug.LogWarning(TAG + "传入礼包角标超出");
            type = Mathf.Min(type, pfNotices.Length - 1);
        }
        if (type < 0) {
            type = Random.Range(0, pfNotices.Length);
        }

        GameObject temp = pfNotices[type].gameObject;
        // A show started from an icon bypasses the daily limit and does not count toward it. Past
        // the limit, only a LorbetraPay buyer gets the discount prefab, tagged with type -2.
        if (_todayCount >= TodayCount && !isIcon) {
            if (LorbetraPay.Instance.isBuy) {
                temp = pfDiscountNotice.gameObject;
                type = -2;
            } else {
                Debug.Log(TAG + "今日显示礼包次数达到上限");
                return false;
            }
        }

        if (pfNoticeCanvas != null) {
            Debug.Log(TAG + "显示了 " + type + " 号礼包");
            if (!isIcon) {
                _todayCount++;
            }
            GameObject go = Instantiate(temp, pfNoticeCanvas.transform);
            if(go.GetComponent<JALRITIA_NoticeHUD>() != null) {
                go.GetComponent<JALRITIA_NoticeHUD>().type = type;
            }
            return true;
        }

        Debug.LogWarning(TAG + "礼包预制体为空");
        return false;
    }

    //增加小礼包提示
    //noticeType：礼包类型
    //sprite：礼包图标
    //time：礼包倒计时时间
    public void AddIconNotice(int noticeType, Sprite sprite, float time) {
        // The type must index isShowIconNotice, so Init must already have run. A type whose icon
        // is already showing is ignored until CN_IconNotice clears its flag.
        if (noticeType >= pfNotices.Length || sprite == null) {
            Debug.LogWarning(TAG + " 显示小礼包传入参数错误");
            return;
        }

        if (iconNoticePlane != null) {
            if (!isShowIconNotice[noticeType]) {
                Debug.Log(TAG + "增加了 " + noticeType + " 号小礼包");
                CountDownTime countDownTime = new CountDownTime(time);
                isShowIconNotice[noticeType] = true;
                CN_IconNotice temp = Instantiate(pfIconNotice, iconNoticePlane.transform).GetComponent<CN_IconNotice>();
                temp.Init(noticeType, sprite, countDownTime);
            } else {
                Debug.Log(TAG + "已经显示了此小礼包，不重复显示");
            }
        }
    }
    //礼包倒计时协程
    private IEnumerator ShowNotice() {
        Debug.Log(TAG + " 开始礼包倒计时");
        do {
            // With ShowNoticeCD at 30, the counter climbs from 0 to 30 over 30 one-second waits
            // and resets on the 31st pass, so the cool-down lasts about 31 seconds.
            if (_showNoticeCD >= ShowNoticeCD) {
                _showNoticeCD = 0;
                _isShowNotice = true;
            } else {
                _showNoticeCD++;
            }
            yield return new WaitForSeconds(1);
        } while (!_isShowNotice);
        Debug.Log(TAG + " 停止礼包倒计时");
        StopCoroutine(ShowNotice());
        yield return null;
    }

    private bool IsOneDay(System.DateTime t1, System.DateTime t2) {
        return t1.Year == t2.Year && t1.Month == t2.Month && t1.Day == t2.Day;
    }
}
