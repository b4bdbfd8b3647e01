/*
 * Leaderboard panel: Start builds 20 rows from the RankInfo prefab, named from DataManager's
 * rank-list names. Two buttons switch every row between a rank view and a level view. The top bar
 * slides in on enter or resume, which also ask for a non-reward ad, and slides back to its
 * starting position on pause or exit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class RankListController : PanelBase
{
    public Transform topUI;
    public Transform topPos;
    private Vector3 topHidePos;

    public Transform content;
    private List<GameObject> allInfo;

    private List<Image> allType;
    private List<Image> allTypeIcon;

    public Button levelBtn;
    public Button rankBtn;

    private Sprite levelSp;
    private Sprite rankSp;
    private Sprite topLevelSp;
    private Sprite topRankSp;

    private string[] allRankNames;
    protected override void Start()
    {
        base.Start();
        topHidePos = topUI.transform.localPosition;
        allInfo = new List<GameObject>();
        allType = new List<Image>();
        allTypeIcon = new List<Image>();

        levelSp = Tool.GetSpriteByPath("Sprites/HQQSGoutput/Billboard/ranklist_pic_txtdj");
        rankSp = Tool.GetSpriteByPath("Sprites/HQQSGoutput/Billboard/ranklist_pic_txtdw");
        topRankSp = Tool.GetSpriteByPath("Sprites/HQQSGoutput/Level/main_pic_dw6");
        topLevelSp = Tool.GetSpriteByPath("Sprites/HQQSGoutput/Level/level_btn_level8");


        // Rows show names 0 to 19 in the rank view and 20 to 39 in the level view, so the array
        // needs at least 40 entries. Row 3 shows entry 3 in the rank view or entry 23 in the level
        // view.
        allRankNames = DataManager.Instance().GetRankListName();
        for (int i = 0; i < 20; i++)
        {
            GameObject prefab = Tool.InstantiatePrefab("Prefabs/UI/RankInfo");
            // Setting parent keeps the world position, so local position and scale are reset
            // afterwards to place the row in content.
            prefab.transform.parent = content;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = Vector3.one;
            prefab.transform.Find("PlayerName").GetComponent<Text>().text = allRankNames[i];
            allInfo.Add(prefab);

            allType.Add(prefab.transform.Find("Type").GetComponent<Image>());
            // allType[i] is the Image just added for this row.
            allTypeIcon.Add(allType[i].transform.Find("TypeIcon").GetComponent<Image>());
        }

        AddVocalButtonListener(rankBtn, OnClickRank);
        AddVocalButtonListener(levelBtn, OnClickLevel);
    }
    private void Update()
    {

    }
    public override void OnEnter()
    {
        base.OnEnter();
        WidgetLocalMoveYTo(topUI, topPos.localPosition.y, 0.9f);
        LorbetraPay.Instance.ShowNoneRewardAD();
    }
    public override void OnPause()
    {
        WidgetLocalMoveYTo(topUI, topHidePos.y, 0.9f);
    }
    public override void OnResume()
    {
        WidgetLocalMoveYTo(topUI, topPos.localPosition.y, 0.9f);
        LorbetraPay.Instance.ShowNoneRewardAD();
    }
    public override void OnExit()
    {
        WidgetLocalMoveYTo(topUI, topHidePos.y, 0.9f);

    }

    /// <summary>
    /// Switches every row to rank sprites and names. Until either button is clicked, rows keep the
    /// prefab's own sprites alongside the rank names.
    /// </summary>
    private void OnClickRank() {
        foreach (Image img in allType) {
            img.sprite = rankSp;
        }
        foreach (Image img in allTypeIcon) {
            img.sprite = topRankSp;
        }

        for (int i = 0; i < allInfo.Count; i++) {
            allInfo[i].transform.Find("PlayerName").GetComponent<Text>().text = allRankNames[i];
        }

        
    }

    private void OnClickLevel() {
        foreach (Image img in allType) {
            img.sprite = levelSp;
        }
        foreach (Image img in allTypeIcon) {
            img.sprite = topLevelSp;
        }
        for (int i = 0; i < allInfo.Count; i++) {
            allInfo[i].transform.Find("PlayerName").GetComponent<Text>().text = allRankNames[i+20];
        }
    }

}
