/*
 * Mode selection panel: four buttons set the game mode on GlobalManager, with Normal as the
 * default. The start button shows the loading panel and loads the game scene. The top and bottom
 * bars start hidden at their scene positions, slide to the topPos and bottomPos markers on entry,
 * and slide back on exit.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ModeController : PanelBase {

    public Transform topUI;
    public Transform bottomUI;
    public Transform topPos;
    public Transform bottomPos;

    private Vector3 topHidePos;
    private Vector3 bottomHidePos;

    public Button infinityBtn;
    public Button normalBtn;
    public Button rankBtn;
    public Button teamBtn;
    public Button startBtn;

    public Transform rankIcon;
    private Sprite[] allRank;
    protected override void Start() {
        base.Start();
        // The bars' starting positions are their hidden ones; OnExit slides them back here.
        topHidePos = topUI.localPosition;
        bottomHidePos = bottomUI.localPosition;
        AddVocalButtonListener(normalBtn, OnClickNormal);
        AddVocalButtonListener(infinityBtn, OnClickInfinity);
        AddVocalButtonListener(rankBtn, OnClickRank);
        AddVocalButtonListener(teamBtn, OnClickTeam);
        AddVocalButtonListener(startBtn, OnClickStart);
        allRank = ResourcesManager.Instance().gameResources.rankIcon_S;
        ResourcesManager.Instance().GetRankIcon(rankIcon, 0.6f);
        // Normal is highlighted and set as the mode here; a mode button changes it.
        normalBtn.Select();
        GlobalManager.Instance.gameMode = GameMode.Normarl;

       

    }
    private void Update() {

    }
    public override void OnEnter() {
        base.OnEnter();
        WidgetLocalMoveYTo(topUI, topPos.localPosition.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomPos.localPosition.y, 0.9f);
    }
    public override void OnExit() {
        WidgetLocalMoveYTo(topUI, topHidePos.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomHidePos.y, 0.9f);
    }
    private void OnClickNormal() {
        GlobalManager.Instance.gameMode = GameMode.Normarl;
    }
    private void OnClickInfinity() {
        GlobalManager.Instance.gameMode = GameMode.Infinity;
    }
    private void OnClickRank() {
        GlobalManager.Instance.gameMode = GameMode.Rank;
    }
    private void OnClickTeam() {
        GlobalManager.Instance.gameMode = GameMode.Team;
    }
    /// <summary>
    /// The Loading panel is pushed before the load starts, so its slider can follow the progress.
    /// </summary>
    private void OnClickStart() {
        PushPanel("Loading");
        GlobalManager.Instance.LoadScene("GameScene");
    }
}
