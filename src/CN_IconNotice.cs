/*
 * Countdown icon for one notice type, created and initialised by CN_NoticeManager.AddIconNotice.
 * Init starts a coroutine that redraws the remaining time once per second and destroys the icon
 * when the time reaches zero. A click asks the manager to open the full notice of the same type;
 * if that succeeds, the manager's icon flag for that type is cleared and the icon destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CN_IconNotice : MonoBehaviour {
    [Header("以下控件不变")]
    public Button btnShowNotice;
    public Text txtCountDown;

    [HideInInspector]
    public int type;

    [HideInInspector]
    public CountDownTime countDownTime;

    void Awake() {
        //按钮初始化
        btnShowNotice.onClick.AddListener(ShowNotice);
    }

    public void Start() {}

    //初始化礼包
    //_type：礼包类型，也就是预制件的下标
    //_countDownTime：礼包的存在时间
    public void Init(int _type, Sprite _sprite, CountDownTime _countDownTime) {
        this.type = _type;
        if (_sprite != null) {
            btnShowNotice.image.sprite = _sprite;
        }
        this.countDownTime = _countDownTime;
        //开始显示倒计时
        StartCoroutine(CountDown());
    }

    //按钮事件
    private void ShowNotice() {
        //开启小礼包并且关闭自身
        if (CN_NoticeManager.Instance.ShowNotice(this.type, true)) {
            CN_NoticeManager.Instance.isShowIconNotice[this.type] = false;
            CloseIconNotice();
        }
    }

    //关闭小礼包，并解禁对应大礼包的显示
    private void CloseIconNotice() {
        Destroy(gameObject);
    }

    //设置文本倒计时
    public void SetTime(float _time) {
        this.countDownTime.Timer = _time;
        txtCountDown.text = string.Format("{0:d2}:{1:d2}:{2:d2}", (int)countDownTime.HourTimer, (int)countDownTime.MinuteTimer, (int)countDownTime.SecondTimer);
    }
    //倒计时的协程
    private IEnumerator CountDown() {
        do {
            // The Timer setter keeps only whole seconds, so each pass drops at least one second:
            // 10 minus a frame of 0.016 is 9.984, which is stored as 0h 0m 9s.
            this.countDownTime.Timer -= Time.deltaTime;
            SetTime(this.countDownTime.Timer);
            yield return new WaitForSeconds(1f);
        } while (this.countDownTime.Timer > 0);
        CloseIconNotice();
    }
}
