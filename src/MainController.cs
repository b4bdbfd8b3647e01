/*
 * Drives the main menu panel: a carousel of fruits the player can browse, equipping an owned one
 * and showing either its buffs or its lock and unlock condition. Buttons push the Mode, Equipment,
 * Store, Info and RankList panels and announce the page switch. Start saves the top and bottom
 * bars' resting positions, which OnPause and OnResume use to slide them off and back. The fruit
 * index, player name and weapon-ad result can also change through MessageManager events, which
 * Start registers and OnDestroy removes.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainController : PanelBase {
    /// <summary>
    /// Index into allFruits of the fruit being browsed; lastIndex is the one on screen, so
    /// ShowFruit knows which to hide.
    /// </summary>
    private int fruitIndex = 0;
    private int lastIndex = 0;
    public Button leftBtn;
    public Button rightBtn;
    public Button playBtn;
    public Button equipmentBtn;
    public Button storeBtn;
    public Button addGlodBtn;
    public Button InfoBtn;
    public Button rankBtn;
    public Button weaponCountAD;
    public Text playerName;
    public GameObject successADResult;
    public GameObject failureADResult;
    public Transform fruitsParent;  

    public List<Transform> allFruits;
    private GameObject currentFruit;

    public Transform topUI;
    public Transform bottomUI;
    public Image levelIcon;
    public Transform rankIcon;
    EventData eventData;

    /// <summary>
    /// Resting positions of the bars, saved in Start before any slide so OnResume can return them.
    /// </summary>
    private Vector3 topPos;
    private Vector3 bottomPos;
    private Sprite[] allLevel;
    private Sprite[] allRank;

    public List<Transform> allBuffs;
    public GameObject fruitLock;
    public Image condition;
    protected override void Start() {
        base.Start();
        PushPanel(this);
        SoundManager.Instance.PlaySound("MenuBGM", true);
        topPos = topUI.localPosition;
        bottomPos = bottomUI.localPosition;
        allLevel = ResourcesManager.Instance().gameResources.levelIcon;
        allRank = ResourcesManager.Instance().gameResources.rankIcon_S;
        AddVocalButtonListener(leftBtn, PreviousFruit);
        AddVocalButtonListener(rightBtn, NextFruit);
        AddVocalButtonListener(playBtn, StartGame);
        AddVocalButtonListener(equipmentBtn, OnClickEuquipment);
        AddVocalButtonListener(storeBtn, OnClickStore);
        AddVocalButtonListener(addGlodBtn, OnClickStore);
        AddVocalButtonListener(InfoBtn,OnClickInfo);
        AddVocalButtonListener(rankBtn,OnClickRank);
        AddVocalButtonListener(weaponCountAD, OnClickWeaponCountAD);

        MessageManager.Instance().AddEventListener(GameEvent.Update_EquippedFruit, UpdateFruit);
        MessageManager.Instance().AddEventListener(GameEvent.Updat_PlayerName, OnUpdateName);
        MessageManager.Instance().AddEventListener(GameEvent.Show_WeaponCountADResult, ShowWeaponCountADResult);

        // lastIndex starts at 0, so this first ShowFruit hides fruit 0 before showing the stored
        // fruit.
        fruitIndex = DataManager.Instance().GetPlayerFruit();
        ShowFruit();
        // A player with no stored name gets a generated one: a fixed prefix, a number from 1000 to
        // 4999 and a number from 300 to 899, because Random.Range excludes its int maximum. Draws
        // of 2471 and 538 give the prefix followed by 2471538. The name is saved at once, so later
        // runs reuse it.
        if (DataManager.Instance().GetPlayerName() == string.Empty) {
            playerName.text = "游客" + UnityEngine.Random.Range(1000, 5000).ToString() + UnityEngine.Random.Range(300, 900).ToString();
            DataManager.Instance().SetPlayerName(playerName.text);
        } else {
            playerName.text = DataManager.Instance().GetPlayerName();
        }

        // The weapon-count ad button is shown for every isShowAD value except "0" and "-1".
        if (LorbetraPay.Instance.isShowAD == "0" || LorbetraPay.Instance.isShowAD == "-1") {
            weaponCountAD.gameObject.SetActive(false);
        } else {
            weaponCountAD.gameObject.SetActive(true);
        }
        SetIcon();
        // Broadcasts Clear_Pool once setup is done; the pause panel sends the same event before it
        // changes scene.
        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Clear_Pool, null));
    }



    private void OnDestroy() {
        MessageManager.Instance().RemoveEventListener(GameEvent.Updat_PlayerName, OnUpdateName);
        MessageManager.Instance().RemoveEventListener(GameEvent.Update_EquippedFruit, UpdateFruit);
        MessageManager.Instance().RemoveEventListener(GameEvent.Show_WeaponCountADResult, ShowWeaponCountADResult);
    }
    /// <summary>
    /// Slides the bars out of view while another panel is on top: the top bar toward twice the
    /// screen height and the bottom bar toward minus that.
    /// </summary>
    public override void OnPause() {
        WidgetLocalMoveYTo(topUI, Screen.height * 2, 1);
        WidgetLocalMoveYTo(bottomUI, -Screen.height * 2, 1);
    }
    public override void OnResume() {
        eventData = new EventData(GameEvent.Switch_Page, Page.Main);
        MessageManager.Instance().Dispatcher(eventData);
        WidgetLocalMoveYTo(topUI, topPos.y, 1);
        WidgetLocalMoveYTo(bottomUI, bottomPos.y, 1);
        LorbetraPay.Instance.ShowNoneRewardAD();
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Hides the previous fruit, then shows the new one. When both indexes match, the same object
    /// is hidden and shown again, so it stays visible. Only an owned fruit is equipped, so browsing
    /// locked fruits leaves the equipped one unchanged.
    /// </summary>
    private void ShowFruit() {

        allFruits[lastIndex].gameObject.SetActive(false);
        allFruits[fruitIndex].gameObject.SetActive(true);
        lastIndex = fruitIndex;
        if (DataManager.Instance().HasFruit(fruitIndex)) {
            DataManager.Instance().EquipFruit(fruitIndex);
        }
        ShowBuff();
    }
    /// <summary>
    /// Wraps past the end. With 8 fruits, index 7 becomes 8, which equals Count, so it resets to 0.
    /// </summary>
    private void NextFruit() {
        if (++fruitIndex == allFruits.Count) {
            fruitIndex = 0;
        }
        ShowFruit();
    }
    /// <summary>
    /// Wraps the other way: index 0 becomes -1 and jumps to Count - 1.
    /// </summary>
    private void PreviousFruit() {
        if (--fruitIndex < 0) {
            fruitIndex = allFruits.Count - 1;
        }
        ShowFruit();
    }
    /// <summary>
    /// Each navigation handler pushes its panel by name, then dispatches Switch_Page with the
    /// matching Page value.
    /// </summary>
    private void StartGame() {
        PushPanel("Mode");
        eventData = new EventData(GameEvent.Switch_Page, Page.Mode);
        MessageManager.Instance().Dispatcher(eventData);

    }
    private void OnClickEuquipment() {
        PushPanel("Equipment");
        eventData = new EventData(GameEvent.Switch_Page, Page.Equipment);
        MessageManager.Instance().Dispatcher(eventData);

    }
    private void OnClickStore() {
        PushPanel("Store");
        eventData = new EventData(GameEvent.Switch_Page, Page.Store);
        MessageManager.Instance().Dispatcher(eventData);
    }

    private void OnClickInfo() {
        PushPanel("Info");
        eventData = new EventData(GameEvent.Switch_Page, Page.Info);
        MessageManager.Instance().Dispatcher(eventData);
    }

    private void OnUpdateName(EventData eventData) {
        playerName.text = (string)eventData.Args1;
    }

    private void OnClickRank() {
        PushPanel("RankList");
        eventData = new EventData(GameEvent.Switch_Page, Page.Rank);
        MessageManager.Instance().Dispatcher(eventData);
    }

    /// <summary>
    /// The player level must be a valid index into allLevel.
    /// </summary>
    private void SetIcon() {
        levelIcon.sprite = allLevel[DataManager.Instance().GetPlayerLevel()];
        ResourcesManager.Instance().GetRankIcon(rankIcon, 0.6f);
    }

    private void ShowBuff() {
        if (DataManager.Instance().HasFruit(fruitIndex)) {
            fruitLock.SetActive(false);
            condition.gameObject.SetActive(false);
            // Fruit 7 does not show a buff at index 7. It shows only the buffs at indexes 3 and 5,
            // then returns early.
            if(fruitIndex == 7) {
                foreach(Transform trans in allBuffs) {
                    trans.gameObject.SetActive(false);
                } 
                allBuffs[3].gameObject.SetActive(true);
                allBuffs[5].gameObject.SetActive(true);
                return ;
            }
            // Shows only the buff whose index equals fruitIndex; if allBuffs is shorter than that,
            // none is shown.
            for (int i = 0; i < allBuffs.Count; i++) {
                if (i == fruitIndex) {
                    allBuffs[i].gameObject.SetActive(true);
                } else {
                    allBuffs[i].gameObject.SetActive(false);
                }
                
            }
        } else {
            fruitLock.SetActive(true);
            condition.gameObject.SetActive(true);
            // The condition image reuses the level icon at the fruit's index, so fruit 3 shows
            // allLevel[3].
            condition.sprite = allLevel[fruitIndex];
            for (int i = 0; i < allBuffs.Count; i++) {
                allBuffs[i].gameObject.SetActive(false);
            }
            
        }
        if (fruitIndex == 0) {
            
            return;
        }
    
    }
    
    /// <summary>
    /// Args1 must be an int index into allFruits, or the cast or the lookup fails.
    /// </summary>
    private void UpdateFruit(EventData eventData) {
        fruitIndex  = (int)eventData.Args1;
        ShowFruit();
    }

    private void OnClickWeaponCountAD() {
        LorbetraPay.Instance.ShowWeaponCountAD(weaponCountAD.gameObject);
    }

    /// <summary>
    /// Shows exactly one of the two result objects, chosen by the bool in Args1.
    /// </summary>
    private void ShowWeaponCountADResult(EventData eventData) {
        bool isSuccess = (bool)eventData.Args1;
        if (isSuccess) {
            successADResult.SetActive(true);
            failureADResult.SetActive(false);
        } else {
            successADResult.SetActive(false);
            failureADResult.SetActive(true);
        }
    }

}
