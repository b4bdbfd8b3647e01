/*
 * A gift-pack panel: its buy button calls LorbetraPay.u3dToJava_msg with id "90" and this panel's
 * two callbacks. Success or the close button destroys the panel, while failure keeps it open and
 * shows a popup through CN_Manager.
 */
using UnityEngine;
using UnityEngine.UI;

//礼包界面，每个礼包预制体都挂这个脚本
public class JALRITIA_NoticeHUD : JALRITIA_NoticeBasi {
    [HideInInspector]
    public int type;

    [Header("以下为控件")]
    [Tooltip("购买按钮")]
    public Button BuyBtn;
    [Tooltip("关闭按钮")]
    public Button CloseBtn;

    void Start() {
        BuyBtn.onClick.AddListener(() =>
        {
            LorbetraPay.Instance.u3dToJava_msg("90", SuccessCallBack, FailCallBack);
        });
        CloseBtn.onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });
    }

    //购买成功，关闭礼包
    public override void SuccessCallBack() {
        Destroy(gameObject);
    }

    //购买失败，提示玩家
    public override void FailCallBack() {
        CN_Manager.ShowPop("购买失败");
    }
}
