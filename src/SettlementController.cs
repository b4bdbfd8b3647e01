/*
 * Builds the end-of-match screen in Start. It sets the progress slider and derives experience and
 * coins from FruitManager's timer, kill count and rank. It fills the trophy and the level or rank
 * widgets, credits the coins and dispatches Game_End. The progress bar then slides in, and 0.4 s
 * later GainExp applies the experience and animates the slider. Later steps arrive as
 * MessageManager events that Start registers and OnDestroy removes: a new level pushes the
 * NewLevel panel and redraws the icons, an upgrade reward flashes the reward image, and a gold ad
 * result shows the success or failure object.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 游戏结算面板
/// </summary>
public class SettlementController : PanelBase {

    public Image rewardImg;                                                 //奖牌图片
    public Image currentLevel;                                              //当前等级图标
    public Image nextLevel;                                                 //升级等级图标
    public Slider slider;                                                   //进度条
    public Button goldAD;                                                   //金币双倍
    public Button back_RU;                                                  //结算返回菜单按钮
    public Button back_B;                                                   //结算返回菜单按钮
    public Text s_exp;                                                      //获得经验值
    public Text s_gold;                                                     //获得金币数量

    public Text levelName;                                                  //当前等级名称

    public Image title;                                                     //结算面板标题
    public Image frame;                                                     //结算面板相框
    public Image banner;                                                    //结算面板飘带
    public Sprite failureTitle;                                             //败局面板标题
    public Sprite failureBanner;                                            //败局面板飘带
    public Sprite failureFrame;                                             //败局面板相框
    /// <summary>
    /// Title sprite used in Infinity mode in place of both the win and the failure title.
    /// </summary>
    public Sprite timeOut;

    public Text rewardGold;                                                 //奖励金币文本
    public Text playerName;                                                 //玩家名字

    public Transform currentRank;                                           //当前段位名称
    public Transform nextRank;                                              //下一段位名称

    public Transform processPos;                                            //状态栏进度条移入位置
    public Transform statePos;                                              //状态栏移入位置
    public Transform processBar;                                            //进度条
    public Transform stateBar;                                              //状态栏


    /// <summary>
    /// ShowGoldADResult always activates exactly one of this pair and hides the other.
    /// </summary>
    public GameObject successResult;
    public GameObject failureResult;

    Sprite normalGold;                                         //正常结算胜利花朵奖杯
    Sprite normalSliver;                                       //正常结算失败花朵奖杯

    Sprite teamGold;                                           //团队结算胜利花朵奖杯
    Sprite teamSliver;                                         //团队结算失败花朵奖杯

    Sprite levelReward;                                        //升级页面头部
    Sprite rankReward;                                         //罗盘获得页面头部

    Sprite[] allLevel;                                         //当前等级图标

    EventData eventData;                                        //事件数据

    int expNum;                                                 //获得经验值
    int gold;                                                   //获得金币数量

    /// <summary>
    /// Seconds accumulated in Update; it drives the sine pulse of the gold ad button.
    /// </summary>
    float timer;
    protected override void Start()
    {
        base.Start();
        normalGold = Tool.GetSpriteByPath("Sprites/HQQSGoutput/settlement/settlement_pic_win1");
        normalSliver = Tool.GetSpriteByPath("Sprites/HQQSGoutput/settlement/settlement_pic_lost1");        
        teamGold = Tool.GetSpriteByPath("Sprites/HQQSGoutput/settlement/settlement_pic_win2");
        teamSliver = Tool.GetSpriteByPath("Sprites/HQQSGoutput/settlement/settlement_pic_lost2");
        levelReward = Tool.GetSpriteByPath("Sprites/HQQSGoutput/settlement/settlement_pic_levelupreward");
        rankReward = Tool.GetSpriteByPath("Sprites/HQQSGoutput/settlement/settlement_pic_rankreward");

        // SetProcess indexes this directly by player level and next level, so it must hold an icon
        // for every level up to the next one.
        allLevel = ResourcesManager.Instance().gameResources.levelIcon;
        
        AddVocalButtonListener(back_RU, BackToMainMenu, "Click");
        AddVocalButtonListener(back_B, BackToMainMenu, "Click");
        AddVocalButtonListener(goldAD, OnClickGoldAD, "Click");

        MessageManager.Instance().AddEventListener(GameEvent.Update_Gold, UpdateGold);
        MessageManager.Instance().AddEventListener(GameEvent.Show_NewLevel, ShowNewLevel);
        // Show_NewLevel has two handlers, so a level-up both schedules the NewLevel panel and
        // redraws the icons; each registration here is paired with a removal in OnDestroy.
        MessageManager.Instance().AddEventListener(GameEvent.Show_NewLevel, UpdateIcon);
        MessageManager.Instance().AddEventListener(GameEvent.Show_UpgradeReward, PopUpgradeReward);
        MessageManager.Instance().AddEventListener(GameEvent.Show_GoldADResult, ShowGoldADResult);


        //设置排名栏滑动条
        if (GlobalManager.Instance.gameMode == GameMode.Rank) {
            slider.value = DataManager.Instance().GetCurrentRankExpPercent();
        }
        else {
            slider.value = DataManager.Instance().GetCurrentLevelExpPercent();
        }

        // Rank mode gives all or nothing: 100 experience for first place, 0 for any other rank.
        if (GlobalManager.Instance.gameMode == GameMode.Rank) {
            if (FruitManager.Instance.GetRank() == 1) {
                expNum = 100;
            } else {
                expNum = 0;
            }
        } else {
            // Random.Range with ints excludes the maximum, so the factor is 7 to 13 tenths. For
            // example, timer 100, roll 10 and 2 kills give 20*100*0.09*1.0*1.3 = 234, which is
            // capped to 30; a timer of 0 gives 0.
            expNum = (int)(20 * FruitManager.Instance.timer * 0.09f * UnityEngine.Random.Range(7, 14) * 0.1f * (FruitManager.Instance.playerKillCount * 0.15f + 1));
            if (expNum > 30) {
                expNum = 30;
            }
        }
        // Same formula with a base of 3 and no cap, plus a fixed 5. For example, timer 100, roll
        // 10 and 2 kills give (int)35.1 + 5 = 40, and a timer of 0 still pays 5.
        gold = (int)(3 * FruitManager.Instance.timer * 0.09f * UnityEngine.Random.Range(7, 14) * 0.1f * (FruitManager.Instance.playerKillCount * 0.15f + 1)) + 5;

        s_gold.text = gold.ToString();
        s_exp.text = expNum.ToString();

        // ShowTrophy dispatches Game_End before SetProcess draws the current icons; GainExp runs
        // later, after the bar's delay.
        ShowTrophy();
        SetProcess();

        ShowProcessBar();

        // Coins are credited here, once, before the ad button is even shown.
        DataManager.Instance().UpdateGold(gold);                            //更新游戏金币
        if (GlobalManager.Instance.GameEnd()) {
            LorbetraPay.Instance.ForceShowNoneRewardAd();
        }

        DataManager.Instance().ClearTempReward();                           //更新游戏临时奖励
        // The ad button is shown for any flag value other than "0" and "-1".
        if (LorbetraPay.Instance.isShowAD == "0" || LorbetraPay.Instance.isShowAD == "-1") {
            goldAD.gameObject.SetActive(false);
        }
        else {
            goldAD.gameObject.SetActive(true);
        }

        // Reset on every settlement; OnClickGoldAD sets it to true when the player taps the ad
        // button.
        GlobalManager.Instance.doubleGoldClick = false;
    }
    private void OnDestroy()
    {
        MessageManager.Instance().RemoveEventListener(GameEvent.Update_Gold, UpdateGold);
        MessageManager.Instance().RemoveEventListener(GameEvent.Show_NewLevel, ShowNewLevel);
        MessageManager.Instance().RemoveEventListener(GameEvent.Show_NewLevel, UpdateIcon);
        MessageManager.Instance().RemoveEventListener(GameEvent.Show_UpgradeReward, PopUpgradeReward);
        MessageManager.Instance().RemoveEventListener(GameEvent.Show_GoldADResult, ShowGoldADResult);
    }
    public override void OnEnter()
    {
        base.OnEnter();
        // Slides the panel to world Y 0 over 0.8 s, and marks the match as over.
        transform.DOMoveY(0, 0.8f, false);
        FruitManager.Instance.isOver = true;
    }

    public override void OnExit() { }
    public override void OnPause() { }

    void Update()
    {
        timer += Time.deltaTime;

        if(goldAD != null) {
            // Pulses the button between 0.9 and 1.1 times its size, with a period of 2π/3, about
            // 2.1 s.
            goldAD.transform.localScale = Vector3.one * (1 + 0.1f * Mathf.Sin(timer * 3));
        }
    }    
    void BackToMainMenu()
    {
        LorbetraPay.Instance.ForceShowNoneRewardAd();

        //通知回收物理池
        eventData = new EventData(GameEvent.Clear_Pool, null);
        MessageManager.Instance().Dispatcher(eventData);

        GlobalManager.Instance.LoadScene("Menu");
    }
    /// <summary>
    /// Runs in Start and again on every Show_NewLevel, so each call redraws the icons and the name
    /// from the current data.
    /// </summary>
    void SetProcess()
    {
        rewardGold.text = gold.ToString();
        if (GlobalManager.Instance.gameMode == GameMode.Rank) {
            List<Transform> children = GetChildrenTransform(currentRank);
            // The first existing child is hidden, and the slider is reset to 0, which overrides
            // the rank percentage Start set; GainExp later rolls it from 0.
            if (GetChildrenTransform(currentRank).Count > 0)
            {
                children[0].gameObject.SetActive(false);
                slider.value = 0;
            }

            children = GetChildrenTransform(nextRank);
            if (GetChildrenTransform(nextRank).Count > 0)
            {
                children[0].gameObject.SetActive(false);
                slider.value = 0;
            }

            // Builds the rank icons under the two transforms with 0.4 passed in; the level images
            // are then hidden, so only rank art shows.
            ResourcesManager.Instance().GetRankIcon(currentRank, 0.4f);
            ResourcesManager.Instance().GetNextRankIcon(nextRank, 0.4f);

            currentLevel.gameObject.SetActive(false);
            nextLevel.gameObject.SetActive(false);

            levelName.text = DataManager.Instance().GetCurrentRankName();
        }
        else {
            // No bounds check is made: the level and the next level must both be valid indexes
            // into allLevel.
            currentLevel.sprite = allLevel[DataManager.Instance().GetPlayerLevel()];
            nextLevel.sprite = allLevel[DataManager.Instance().GetPlayerNextLevel()];
            levelName.text = DataManager.Instance().GetCurrentLevelName();
        }

    }
    void ShowTrophy()
    {
        //设定玩家昵称
        playerName.text = PlayerController.Instance.playerName;

        // Infinity mode always reports a win and skips the trophy and failure art.
        if (GlobalManager.Instance.gameMode == GameMode.Infinity) {
            title.sprite = timeOut;
            eventData = new EventData(GameEvent.Game_End, true);
        } else {

            SetTrophyType();

            if (FruitManager.Instance.GetRank() == 1) {
                //游戏胜利
                eventData = new EventData(GameEvent.Game_End, true);
                
            } else {
                //游戏失败
                frame.sprite = failureFrame;
                title.sprite = failureTitle;
                banner.sprite = failureBanner;

                eventData = new EventData(GameEvent.Game_End, false);
            }

        }

        // Dispatched once per settlement, carrying the win flag chosen above.
        MessageManager.Instance().Dispatcher(eventData);
    }
    void SetTrophyType()
    {
    }
    void SetReward()
    {
        // Rank mode shows the rank reward header, the other modes the level-up header.
        switch (GlobalManager.Instance.gameMode) {
            case GameMode.Rank:
                rewardImg.sprite = rankReward;
                break;
            default:
                rewardImg.sprite = levelReward;
                break;
        }
    }
    void ShowProcessBar()
    {
        processBar.DOMoveX(processPos.position.x, 0.3f);

        // Experience is applied 0.4 s later, just after the 0.3 s slide of the bar finishes.
        StartCoroutine(Tool.DelayToInvoke(GainExp, expNum, 0.4f));
    }
    void ShowStateBar()
    {
        stateBar.DOMoveX(statePos.position.x, 0.3f);

        StartCoroutine(Tool.DelayToInvoke(GainGold, gold, 0.4f));
    }
    void ShowUpgradeReward()
    {
        SetReward();
        // SetReward runs first so that the flash animates the correct header sprite.
        ScaleFlash(rewardImg.transform, Vector3.one * 2.1f, 0.5f, 0.05f);
    }
    void GainExp(int exp)
    {
        float fromValue = 0;
        float toValue = 0;
        if (GlobalManager.Instance.gameMode == GameMode.Rank) {
            // Rank-mode experience is only ever 100 or 0, so the bar either fills from 0 to 1 or
            // stays empty.
            if (exp == 100) {
                fromValue = 0;
                toValue = 1;
            } else {
                fromValue = 0;
                toValue = 0;
            }
            DataManager.Instance().GetRankExp(exp);
        } else {
            // At level 0 the roll starts from an empty bar instead of the stored percentage.
            if (DataManager.Instance().GetPlayerLevel() == 0) {
                fromValue = 0;
            } else {
                fromValue = DataManager.Instance().GetCurrentLevelExpPercent();
            }
            // The percentage is read before and after the experience is applied, so the slider
            // animates over exactly the gained share.
            DataManager.Instance().GetLevelExp(exp);
            toValue = DataManager.Instance().GetCurrentLevelExpPercent();
        }
        SliderRolling(slider, fromValue, toValue, 1f);
    }
    void GainGold(int num)
    {
        DataManager.Instance().UpdateGold(num);
    }
    void UpdateGold(EventData eventData)
    {
    }

    void ShowNewLevel(EventData eventData)
    {
        // Invoke looks the method up by its string name, so renaming PushNewLevel breaks the call
        // without a compile error; the 1.2 s wait outlasts the 1 s slider roll.
        Invoke("PushNewLevel", 1.2f);
    }
    void PushNewLevel()
    {
        PushPanel("NewLevel");
    }

    void UpdateIcon(EventData eventData)
    {
        SetProcess();
    }

    void PopUpgradeReward(EventData eventData)
    {
        ShowUpgradeReward();
    }

    void OnClickGoldAD()
    {
        GlobalManager.Instance.doubleGoldClick = true;
        // The already credited coin amount and the button object are both handed to the ad call.
        LorbetraPay.Instance.ShowGoldAD(gold, goldAD.gameObject);
    }

    void ShowGoldADResult(EventData eventData)
    {
        // Args1 must be a boxed bool, or the cast throws.
        if ((bool)eventData.Args1) {
            successResult.SetActive(true);
            failureResult.SetActive(false);
        } else {
            successResult.SetActive(false);
            failureResult.SetActive(true);
        }
    }
}
