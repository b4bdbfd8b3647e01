/*
 * Runs the player info panel: name entry, rank badge browsing and an experience display. Start
 * loads the player's rank and name from DataManager and creates the rank icon under rankTrans. The
 * left and right buttons then cycle through 19 ranks by destroying the current icon and creating
 * another one. The top and bottom bars slide with the panel stack calls, and confirm pops the
 * panel and announces a return to the main page.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InfoController : PanelBase
{
    public Transform topUI;
    public Transform bottomUI;
    public Transform topPos;
    public Transform bottomPos;
    public Button left;
    public Button right;
    public Button setName;
    public Button confirm;
    public Image badge;
    public Transform rankTrans;
    public InputField playerName;
    public Text currentExp;
    public Text requiredExp;
    public Text levelName;

    //所有等级名字
    private string[] allLevelName;
    private Vector3 topHidePos;
    private Vector3 bottomHidePos;
    //等级索引
    private int currentIndex;
    //所有等级图片
    private Sprite[] allLevels;
    private Transform tmpRank;

    private EventData eventData;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // The bars' scene positions are taken as their hidden positions before any tween moves
        // them.
        topHidePos = topUI.localPosition;
        bottomHidePos = bottomUI.localPosition;
        AddVocalButtonListener(left, PreviousLevel, "Click");
        AddVocalButtonListener(right, NextLevel, "Click");
        AddVocalButtonListener(setName, SetPlayerName, "Click");
        AddVocalButtonListener(confirm, Back, "Click");
        allLevelName = DataManager.Instance().GetLevelName();
        allLevels = ResourcesManager.Instance().gameResources.levelIcon;
        currentIndex = DataManager.Instance().GetPlayerRank();
        tmpRank = ResourcesManager.Instance().GetRankIcon(rankTrans, 1.5f);
        levelName.text = DataManager.Instance().GetRankName(currentIndex);
        playerName.text = DataManager.Instance().GetPlayerName();
        // Experience is drawn once here for the player's own rank; browsing other ranks does not
        // change it.
        SetExperience();
    }
    // Update is called once per frame
    void Update()
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();
        // A stored name replaces whatever is left in the field; an empty stored name leaves the
        // field as it is.
        if (DataManager.Instance().GetPlayerName() != string.Empty)
        {
            playerName.GetComponent<InputField>().text = DataManager.Instance().GetPlayerName();
        }
        WidgetLocalMoveYTo(topUI, topPos.localPosition.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomPos.localPosition.y, 0.9f);
    }

    public override void OnPause()
    {
        WidgetLocalMoveYTo(topUI, topHidePos.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomHidePos.y, 0.9f);
    }

    public override void OnResume()
    {
        WidgetLocalMoveYTo(topUI, topPos.localPosition.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomPos.localPosition.y, 0.9f);
    }

    public override void OnExit()
    {
        WidgetLocalMoveYTo(topUI, topHidePos.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomHidePos.y, 0.9f);
    }

    //显示下一等级
    private void NextLevel()
    {
        // Ranks run from 0 to 18, so 18 wraps to 0. The old icon, the first child of rankTrans, is
        // destroyed before the new one is created there.
        if (++currentIndex == 19)
        {
            currentIndex = 0;
        }
        Destroy(GetChildrenTransform(rankTrans)[0].gameObject);
        ResourcesManager.Instance().GetRankIcon(currentIndex, rankTrans, 1.5f);
        levelName.text = DataManager.Instance().GetRankName(currentIndex);
    }

    //显示上一等级
    private void PreviousLevel()
    {
        // From 0 the decrement gives -1, which wraps to 18, the last rank.
        if (--currentIndex < 0)
        {
            currentIndex = 18;
        }
        Destroy(GetChildrenTransform(rankTrans)[0].gameObject);
        ResourcesManager.Instance().GetRankIcon(currentIndex, rankTrans, 1.5f);
        levelName.text = DataManager.Instance().GetRankName(currentIndex);
    }

    //回到主界面
    private void Back()
    {
        PopPanel();
        // Switch_Page with Page.Main lets the header show its sound button again and enable the
        // store button.
        eventData = new EventData(GameEvent.Switch_Page, Page.Main);
        MessageManager.Instance().Dispatcher(eventData);       
    }

    //设置昵称并本地化
    private void SetPlayerName()
    {
        // The name is saved first, then broadcast through Updat_PlayerName so listeners can
        // refresh the shown name.
        DataManager.Instance().SetPlayerName(playerName.text);
        eventData = new EventData(GameEvent.Updat_PlayerName, playerName.text);
        MessageManager.Instance().Dispatcher(eventData);
    }

    //设置经验条
    private void SetExperience()
    {
        currentExp.text = DataManager.Instance().GetCurrentLevelExp().ToString();
        requiredExp.text = DataManager.Instance().GetRequiredExp(currentIndex).ToString();
    }
}
