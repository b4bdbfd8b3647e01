/*
 * Purchase panel for a pack. It slides in on enter or resume and out on exit or pause. A buy
 * request through LorbetraPay either grants the pack's contents or replaces this panel with the
 * Message panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PackController : PanelBase {
    public Button close;
    public Button buy;

    public Transform pos;
    public Transform movable;

    private Vector3 hidenPos;

    protected override void Start() {
        base.Start();
        hidenPos = movable.localPosition;
        AddVocalButtonListener(close, OnClickClose);
        AddVocalButtonListener(buy, OnClickBuy);
    }

    public override void OnEnter() {
        base.OnEnter();
        WidgetLocalMoveYTo(movable, pos.localPosition.y, 0.9f);
    }

    public override void OnResume() {
        base.OnResume();
        WidgetLocalMoveYTo(movable, pos.localPosition.y, 0.9f);
    }

    public override void OnExit() {
        base.OnExit();
        WidgetLocalMoveYTo(movable, hidenPos.y, 0.9f);
    }

    public override void OnPause() {
        base.OnPause();
        WidgetLocalMoveYTo(movable, hidenPos.y, 0.9f);
    }

    private void Update() {
    }

    private void OnClickClose() {
        PopPanel();
    }

    private void OnClickBuy() {
        // The first callback closes this panel and grants the items; the second closes it and
        // pushes the Message panel instead.
        LorbetraPay.Instance.u3dToJava_msg("90", new Callback(() => {
            PopPanel();
            GetItems();
        }), new Callback(() => {
            PopPanel();
            UIManager.Instance.PushPanel("Message");
        }));
    }

    /// <summary>
    /// The pack adds 600 gold, weapon 10 and fruit 5, and turns ads off.
    /// </summary>
    private void GetItems() {
        DataManager.Instance().UpdateGold(600);
        DataManager.Instance().GetWeapon(10);
        DataManager.Instance().GetFruit(5);
        LorbetraPay.Instance.RemoveAD();
    }
}
