/*
 * Shop panel that slides its top and bottom bars in on enter and on resume, and back out on exit.
 * It tracks the chosen coin pack as an index and sends the matching goods id to the payment
 * singleton on Buy. Coins are added only in the success callback; a failure pushes the Message
 * panel.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店系统
/// </summary>
public class StoreController : PanelBase
{
    public Transform topUI;
    public Transform bottomUI;
    public Transform topPos;
    public Transform bottomPos;

    public List<Button> allItems;                               //所有按钮

    public Button buy;                                          //购买按钮

    Vector3 topHidePos;
    Vector3 bottomHidePos;

    int currentIndex;                                           //右滑当前物品索引

    List<Sprite> allPrice;
    EventData eventData;

    protected override void Start()
    {
        base.Start();

        // The starting positions are the hidden ones, and OnExit slides back to them.
        topHidePos = topUI.localPosition;
        bottomHidePos = bottomUI.localPosition;

        AddVocalButtonListener(buy, Buy, "Click");
        for (int i = 0; i < allItems.Count; i++) {
            // Each listener gets its own copy of the index, so it passes its own slot rather than
            // the final loop value.
            int index = i;
            AddVocalButtonListener(allItems[i], OnClickItem, index, "Click");
        }
        ShowItem();
        allItems[0].Select();
    }

    void Update()
    {

    }
    public override void OnEnter()
    {
        base.OnEnter();
        WidgetLocalMoveYTo(topUI, topPos.localPosition.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomPos.localPosition.y, 0.9f);

        LorbetraPay.Instance.ShowNoneRewardAD();

        ShowPack();

    }
    public override void OnResume()
    {
        base.OnResume();
        WidgetLocalMoveYTo(topUI, topPos.localPosition.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomPos.localPosition.y, 0.9f);

        LorbetraPay.Instance.ShowNoneRewardAD();
    }
    public override void OnExit()
    {
        WidgetLocalMoveYTo(topUI, topHidePos.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomHidePos.y, 0.9f);
    }
    void PreviousGold()
    {
        // Stepping left from 0 wraps to the last item, and stepping right from the last wraps to
        // 0.
        if (--currentIndex < 0) {
            currentIndex = allItems.Count - 1;
        }
        ShowItem();
    }

    void NextGold()
    {
        if (++currentIndex == allItems.Count) {
            currentIndex = 0;
        }
        ShowItem();
    }
    //点击物品时选中物品
    void OnClickItem(int index)
    {
        currentIndex = index;
    }
    void ShowItem()
    {

    }
    void Buy()
    {
        int addNum = 0;
        int goodsIndex = 0;         //0：2000 1：4000 2：10000

        // Indexes 0 to 2 map to 2000, 4000 and 10000 coins; any other index leaves both the amount
        // and the goods index at 0.
        switch (currentIndex) {
            case 0:
                addNum = 2000;
                goodsIndex = 0;
                break;
            case 1:
                addNum = 4000;
                goodsIndex = 1;
                break;
            case 2:
                addNum = 10000;
                goodsIndex = 2;
                break;
            default:
                break;
        }
        string goodsId = goodsIndex.ToString();
        // The first callback runs on success and adds the coins, and the second shows the Message
        // panel.
        LorbetraPay.Instance.u3dToJava_msg(goodsId, () =>
        {
            DataManager.Instance().UpdateGold(addNum);
        },
        () =>
        {
            PushPanel("Message", true);
        });
    }
    public void ShowPack()
    {
        // The Pack panel is pushed only when HasRemoedAD is true and the ad flag is neither "0"
        // nor "-1".
        if (LorbetraPay.Instance.HasRemoedAD() && LorbetraPay.Instance.isShowAD != "0" && LorbetraPay.Instance.isShowAD != "-1") {
            UIManager.Instance.PushPanel("Pack", true);
        }
    }
}
