/*
 * Drives the equipment panel, which shows one weapon model or one fruit at a time and lets the
 * player buy, upgrade and equip them. The left, right, buy and equip buttons are shared, so they
 * are rebound whenever the player switches between the weapon and fruit views. isShowFruit records
 * which view is active so store updates redraw the right one. Each purchase, upgrade or equip goes
 * through DataManager, after which ShowWeaponValue or ShowFruit rereads ownership, gold and prices
 * to set sprites, labels and which buttons can be pressed. Reward-ad buttons appear only for the
 * item one past the best owned one, or for unowned items below it, and ad outcomes arrive back as
 * events.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EquipmentController : PanelBase
{
    //顶部与底部UI
    public Transform topUI;
    public Transform bottomUI;
    public Transform topPos;
    public Transform bottomPos;

    //武器父物体
    public Transform weaponParent;

    //属性UI
    public Slider attack;
    public Slider defense;
    public Slider speed;
    public Text price;
    public Text fruitPrice;

    //按钮UI
    public Button left;
    public Button right;
    public Button buy;
    public Button equip;
    public Button weaponAD;
    public Button fruitAD;

    // 弹出的观看完成结果的物体
    public GameObject successWeaponResult;
    public GameObject failureWeaponResult;
    public GameObject successFruitResult;
    public GameObject failureFruitResult;

    // 拥有文字
    public GameObject own;

    //星星背景
    public Image star;

    //水果与武器的菜单栏
    public GameObject weaponView;
    public GameObject fruitView;

    //水果与武器
    public Button weapon;
    public Button fruit;

    //水果父物体
    public Transform fruitsParent;

    //水果buff
    public GameObject buff;

    //水果buff集合
    public GameObject[] allBuffs;

    /// <summary>
    /// Captured in Start before any tween runs, so the scene's own placement of the top and bottom
    /// bars serves as their hidden position for OnPause and OnExit.
    /// </summary>
    private Vector3 topHidePos;
    private Vector3 bottomHidePos;

    //升级Sprite
    private Sprite levelUpSp;

    //装备Sprite
    private Sprite equipSp;
    private Sprite equipSp_P;

    //购买Sprite
    private Sprite buySp;

    //禁用状态的购买Sprite
    private Sprite disBuy;

    //禁用状态的装备Sprite
    private Sprite disEquip;

    //禁用状态的升级Sprite
    private Sprite disLevelup;

    //所有星星集合
    private List<Sprite> allStars;

    //所有武器集合
    private List<GameObject> allWeapons;

    //所有水果集合
    private List<Transform> allFruits;

    //更新索引
    private int currentIndex;

    //水果索引
    private int fruitIndex;

    //上一个索引
    private int lastIndex;

    //判断是否正在显示水果界面
    private bool isShowFruit;

    //水果广告索引
    private int fruitADIndex;

    //武器广告索引
    private int weaponADIndex;

    private EventData eventData;

    /// <summary>
    /// Registers button and event listeners, loads sprites and weapon models, then computes the ad
    /// thresholds. allStars must be filled before LoadWeapons, because LoadWeapons ends in
    /// SetUIState, which indexes allStars by weapon level.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        //保存顶部与底部隐藏时的位置
        topHidePos = topUI.transform.localPosition;
        bottomHidePos = bottomUI.transform.localPosition;

        //添加按钮事件
        AddVocalButtonListener(left, PreviousWeapon, "Click");
        AddVocalButtonListener(right, NextWeapon, "Click");
        AddVocalButtonListener(buy, BuyWeapon, "Click");
        AddVocalButtonListener(equip, EquipWeapon, "Click");
        AddVocalButtonListener(weapon, OnClickWeapon, "Click");
        AddVocalButtonListener(fruit, OnClickFruit, "Click");

        // 观看广告按钮
        AddVocalButtonListener(weaponAD, OnClickWeaponAD, "Click");
        AddVocalButtonListener(fruitAD, OnClickFruitAD, "Click");

        //添加监听
        MessageManager.Instance().AddEventListener(GameEvent.Show_WeaponADResult, ShowWeaponADResult);
        MessageManager.Instance().AddEventListener(GameEvent.Show_FruitADResult, ShowFruitADResult);

        // 监听商店页面的更新
        MessageManager.Instance().AddEventListener(GameEvent.Update_Store, UpdateUI);

        //获取部分图片
        levelUpSp = ResourcesManager.Instance().gameResources.upgrade_N;
        equipSp = Tool.GetSpriteByPath("Sprites/HQQSGoutput/item/item_btn_use1");
        equipSp_P = Tool.GetSpriteByPath("Sprites/HQQSGoutput/item/item_btn_use2");
        buySp = ResourcesManager.Instance().gameResources.buy_N;
        disBuy = Tool.GetSpriteByPath("Sprites/HQQSGoutput/item/system_btn_buy3");
        disLevelup = Tool.GetSpriteByPath("Sprites/HQQSGoutput/item/item_btn_levelup3");
        disEquip = Tool.GetSpriteByPath("Sprites/HQQSGoutput/item/system_btn_use3");

        //初始化星星集合
        allStars = Tool.GetSpritesByPath("Sprites/HQQSGoutput/item/star", 3);
        // Each child of fruitsParent is one fruit, and its position in this list is the fruitIndex
        // used for prices, ownership, the ad rule and allBuffs.
        allFruits = GetChildrenTransform(fruitsParent);

        //加载武器
        LoadWeapons();

        //获取索引值，以便判断是否要显示广告（下一等级）
        weaponADIndex = DataManager.Instance().GetBestWeapon() + 1;
        // The ad targets the index one past the one returned by GetBestWeapon or GetBestFruit;
        // e.g. a best weapon of 4 gives weaponADIndex 5. UpdateUI recomputes both values after
        // store changes.
        fruitADIndex = DataManager.Instance().GetBestFruit() + 1;
    }

    /// <summary>
    /// Unregisters the three listeners added in Start so MessageManager no longer calls into this
    /// destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        // 移除广告监听
        MessageManager.Instance().RemoveEventListener(GameEvent.Show_WeaponADResult, ShowWeaponADResult);

        // 移除监听
        MessageManager.Instance().RemoveEventListener(GameEvent.Update_Store, UpdateUI);

        // 移除广告监听
        MessageManager.Instance().RemoveEventListener(GameEvent.Show_FruitADResult, ShowFruitADResult);
    }

    void Update()
    {
        // Spins the weapon display 0.3 degrees about the up axis each frame, so the turning speed
        // follows the frame rate.
        weaponParent.Rotate(Vector3.up * 0.3f);
    }

    /// <summary>
    /// Slides both bars from their hidden positions to the on-screen anchors over 0.9 seconds and
    /// requests a non-reward ad; OnResume repeats this when a panel above is popped.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        WidgetLocalMoveYTo(topUI, topPos.localPosition.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomPos.localPosition.y, 0.9f);

        //显示原生广告
        LorbetraPay.Instance.ShowNoneRewardAD();
    }

    /// <summary>
    /// Slides the bars back to the positions captured in Start; OnExit does the same when the panel
    /// leaves.
    /// </summary>
    public override void OnPause()
    {
        WidgetLocalMoveYTo(topUI, topHidePos.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomHidePos.y, 0.9f);
    }

    public override void OnResume()
    {
        WidgetLocalMoveYTo(topUI, topPos.localPosition.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomPos.localPosition.y, 0.9f);

        //显示原生广告
        LorbetraPay.Instance.ShowNoneRewardAD();
    }

    public override void OnExit()
    {
        WidgetLocalMoveYTo(topUI, topHidePos.y, 0.9f);
        WidgetLocalMoveYTo(bottomUI, bottomHidePos.y, 0.9f);
    }

    //加载武器
    private void LoadWeapons()
    {
        //武器共21个
        allWeapons = Tool.InstantiateWeaponPrefabs("Prefabs/Weapon/Menu/Weapon", 21);
        // Every model first gets the shared position, angle and scale of 900. The index checks
        // below then override these for three models, and they must come after the defaults to
        // take effect.
        for (int i = 0; i < allWeapons.Count; i++)
        {
            allWeapons[i].transform.parent = weaponParent;
            allWeapons[i].transform.localPosition = new Vector3(0, -80, 0);
            allWeapons[i].transform.localEulerAngles = new Vector3(-40, 90, 0);
            allWeapons[i].transform.localScale = Vector3.one * 900;

            //太刀
            if (i == 6)
            {
                allWeapons[i].transform.localPosition = new Vector3(0, -150, 0);
                allWeapons[i].transform.localEulerAngles = new Vector3(-60, 90, 0);
            }

            //巨剑
            if (i == 10)
            {
                allWeapons[i].transform.localPosition = new Vector3(0, -80, 0);
                allWeapons[i].transform.localEulerAngles = new Vector3(-60, 90, 0);
                // Besides the steeper angle, this model is scaled to 700 instead of 900.
                allWeapons[i].transform.localScale = Vector3.one * 700;
            }

            //战锤
            if (i == 2)
            {
                allWeapons[i].transform.localPosition = new Vector3(0, -120, 0);
                allWeapons[i].transform.localEulerAngles = new Vector3(-60, 90, 0);
            }
        }
        // Only the current weapon stays visible; ShowWeaponValue then fills the sliders, price,
        // stars and buttons for it.
        SetWeaponState();
        ShowWeaponValue();
    }

    //清空广告观看结果的提示ui
    private void ClearADResult()
    {
        // Hides all four result popups. Every navigation and view switch calls this, so a result
        // from an earlier item does not stay on screen.
        successWeaponResult.SetActive(false);
        failureWeaponResult.SetActive(false);
        successFruitResult.SetActive(false);
        failureFruitResult.SetActive(false);
    }


    //设置武器显示状态
    private void SetWeaponState()
    {
        // Deactivates every model except currentIndex, which is 0 on first load; that one keeps
        // the active state it was instantiated with.
        for (int i = 0; i < allWeapons.Count; i++)
        {
            if (i != currentIndex)
            {
                allWeapons[i].SetActive(false);
            }
        }
    }

    //下一把武器
    private void NextWeapon()
    {
        //隐藏未完成的广告结果
        ClearADResult();
        // The outgoing model is hidden before the index moves. At the last index, 20, the
        // increment gives 21, which equals Count and wraps back to 0.
        allWeapons[currentIndex].SetActive(false);
        if (++currentIndex == allWeapons.Count)
        {
            currentIndex = 0;
        }
        allWeapons[currentIndex].SetActive(true);
        ShowWeaponValue();
    }

    //上一把武器
    private void PreviousWeapon()
    {
        //隐藏未完成的广告结果
        ClearADResult();
        // Mirror of NextWeapon: from index 0 the decrement gives -1, which wraps to the last
        // weapon, index 20.
        allWeapons[currentIndex].SetActive(false);
        if (--currentIndex < 0)
        {
            currentIndex = allWeapons.Count - 1;
        }
        allWeapons[currentIndex].SetActive(true);
        ShowWeaponValue();
    }

    //显示当前水果
    private void ShowFruit()
    {
        // 设置水果广告的状态
        if ((fruitIndex == fruitADIndex || (!DataManager.Instance().HasFruit(fruitIndex) && fruitIndex < fruitADIndex)) && LorbetraPay.Instance.isShowAD != "0" && LorbetraPay.Instance.isShowAD != "-1")
        {
            // The ad button shows for the fruit one past the best owned, or for any unowned fruit
            // below it, unless isShowAD is "0" or "-1". E.g. with fruitADIndex 3, fruit 3 shows
            // it, an unowned fruit 1 shows it, and fruit 5 does not.
            fruitAD.gameObject.SetActive(true);
        }
        else
        {
            fruitAD.gameObject.SetActive(false);
        }

        //关闭上一个水果，显示当前水果
        allFruits[lastIndex].gameObject.SetActive(false);
        // lastIndex starts at 0, so the first call hides fruit 0 and then shows the current fruit.
        // After that it tracks the fruit shown last.
        allFruits[fruitIndex].gameObject.SetActive(true);
        lastIndex = fruitIndex;

        //判断水果是否已拥有
        if (DataManager.Instance().HasFruit(fruitIndex))
        {
            //已拥有水果，关闭购买按钮，判断装备功能
            buy.interactable = false;
            // An owned fruit can be equipped unless it is already the player's fruit; buy stays
            // disabled for owned fruit.
            equip.interactable = true;
            if (DataManager.Instance().GetPlayerFruit() == fruitIndex)
            {
                equip.interactable = false;
            }
            own.SetActive(true);
        }
        else
        {
            //未拥有水果，判断购买功能
            if (DataManager.Instance().GetIntGold() >= DataManager.Instance().GetFruitPrice(fruitIndex))
            {
                // Buy is enabled only when gold covers the price; e.g. 300 gold against a price of
                // 300 enables it, while 299 gold does not.
                buy.interactable = true;
            }
            else
            {
                buy.interactable = false;
            }
            equip.interactable = false;
            own.SetActive(false);
        }

        //显示水果价格
        fruitPrice.text = DataManager.Instance().GetFruitPrice(fruitIndex).ToString();

        //显示水果特有效果
        for (int i = 0; i < allBuffs.Length; i++)
        {
            if (i == fruitIndex)
            {
                // allBuffs is indexed in step with the fruit list, so only the matching buff
                // object is shown; if allBuffs is shorter, fruits past its end show none.
                allBuffs[i].gameObject.SetActive(true);
            }
            else
            {
                allBuffs[i].gameObject.SetActive(false);
            }
        }
    }

    private void NextFruit()
    {
        //隐藏未完成的广告结果
        ClearADResult();
        // Same wrap-around as NextWeapon, over the number of fruit children. ShowFruit then swaps
        // the visible model by using lastIndex.
        if (++fruitIndex == allFruits.Count)
        {
            fruitIndex = 0;
        }
        ShowFruit();
    }

    //上一个水果
    private void PreviousFruit()
    {
        //隐藏未完成的广告结果
        ClearADResult();
        if (--fruitIndex < 0)
        {
            fruitIndex = allFruits.Count - 1;
        }
        ShowFruit();
    }

    //判断显示武器
    private void OnClickWeapon()
    {
        // Each old binding is removed before the weapon handlers are added, so each shared button
        // keeps a single listener.
        isShowFruit = false;
        fruitView.SetActive(false);
        weaponView.SetActive(true);
        RemoveVocalButtonListener(left);
        RemoveVocalButtonListener(right);
        RemoveVocalButtonListener(buy);
        RemoveVocalButtonListener(equip);
        price.gameObject.SetActive(true);
        fruitPrice.gameObject.SetActive(false);
        // The buy listener set here is replaced at once by SetUIState through ShowWeaponValue,
        // which also sets the buy sprite and state for the shown weapon.
        AddVocalButtonListener(left, PreviousWeapon, "Click");
        AddVocalButtonListener(right, NextWeapon, "Click");
        AddVocalButtonListener(buy, BuyWeapon, "Click");
        AddVocalButtonListener(equip, EquipWeapon, "Click");
        ShowWeaponValue();
        buff.SetActive(false);

        // 隐藏广告观看提示UI
        ClearADResult();
    }

    //判断显示水果
    private void OnClickFruit()
    {
        // Switches to the fruit view by rebinding all four shared buttons to the fruit handlers.
        isShowFruit = true;
        weaponView.SetActive(false);
        fruitView.SetActive(true);
        RemoveVocalButtonListener(left);
        RemoveVocalButtonListener(right);
        RemoveVocalButtonListener(buy);
        RemoveVocalButtonListener(equip);
        AddVocalButtonListener(left, PreviousFruit, "Click");
        AddVocalButtonListener(right, NextFruit, "Click");
        AddVocalButtonListener(buy, BuyFruit, "Click");
        AddVocalButtonListener(equip, EquipFruit, "Click");
        ShowFruit();
        price.gameObject.SetActive(false);
        fruitPrice.gameObject.SetActive(true);
        // ShowFruit does not touch the buy sprite, so it is reset here from the level-up sprite
        // that SetUIState may have left on it.
        buy.GetComponent<Image>().sprite = buySp;
        buff.SetActive(true);

        // 隐藏广告观看提示UI
        ClearADResult();
    }

    //显示武器等级
    private void ShowWeaponValue()
    {
        // 设置是否显示武器广告
        if (weaponAD != null)
        {
            // Same rule as the fruit ad, except that weapon 0 never gets an ad button. E.g. with
            // weaponADIndex 5, weapon 5 or an unowned weapon 2 shows the button, and weapon 6 does
            // not.
            if ((currentIndex == weaponADIndex || (!DataManager.Instance().HasOwnWeapon(currentIndex) && currentIndex < weaponADIndex)) && LorbetraPay.Instance.isShowAD != "0" && currentIndex != 0 && LorbetraPay.Instance.isShowAD != "-1")
            {
                weaponAD.gameObject.SetActive(true);
            }
            else
            {
                weaponAD.gameObject.SetActive(false);
            }
        }
        //显示属性条
        attack.value = DataManager.Instance().GetWeaponAttack(currentIndex, DataManager.Instance().GetWeaponLevel(currentIndex)) / 86f;
        defense.value = DataManager.Instance().GetWeaponEndurance(currentIndex, DataManager.Instance().GetWeaponLevel(currentIndex)) / 129f;
        speed.value = DataManager.Instance().GetWeaponValue(currentIndex).moveSpeed / 5f;

        //显示武器价格
        if (!DataManager.Instance().HasOwnWeapon(currentIndex))
        {
            // The label shows the buy price for unowned weapons, "--" at top level, and otherwise
            // the next upgrade price. BuyWeapon and UpgradeWeapon parse this text to charge gold.
            price.text = DataManager.Instance().GetWeaponValue(currentIndex).buyPrice.ToString();
        }
        else if (DataManager.Instance().IsWeaponTopLevel(currentIndex))
        {
            // SetUIState disables the buy button at top level, so UpgradeWeapon is not reached
            // while this label holds no number.
            price.text = "--";
        }
        else
        {
            price.text = DataManager.Instance().GetWeaponUpgradePrice(currentIndex, DataManager.Instance().GetWeaponLevel(currentIndex)).ToString();
        }

        //设置UI状态
        SetUIState();
    }

    //设置武器的UI状态
    private void SetUIState()
    {
        // For an owned weapon the buy button becomes an upgrade button; for an unowned one it
        // stays a buy button. The listener is removed before the new one is added, so only one
        // handler stays bound.
        if (DataManager.Instance().HasOwnWeapon(currentIndex))
        {
            //拥有武器
            equip.interactable = true;
            own.SetActive(true);
            buy.GetComponent<Image>().sprite = levelUpSp;
            RemoveVocalButtonListener(buy);
            AddVocalButtonListener(buy, UpgradeWeapon, "Click");
            // Upgrade is blocked at top level or when gold is below the upgrade price; e.g. an
            // upgrade price of 500 with 499 gold disables it.
            if (DataManager.Instance().IsWeaponTopLevel(currentIndex) || (DataManager.Instance().GetWeaponUpgradePrice(currentIndex, DataManager.Instance().GetWeaponLevel(currentIndex)) > DataManager.Instance().GetIntGold()))
            {
                buy.interactable = false;
            }
            else
            {
                buy.interactable = true;
            }

            //判断是否已装备
            if (DataManager.Instance().GetEquippedWeapon() == currentIndex)
            {
                equip.interactable = false;
            }
            else
            {
                equip.interactable = true;
            }
        }
        else
        {
            equip.interactable = false;
            own.SetActive(false);
            buy.GetComponent<Image>().sprite = buySp;
            RemoveVocalButtonListener(buy);
            AddVocalButtonListener(buy, BuyWeapon, "Click");
            if (DataManager.Instance().GetWeaponPrice(currentIndex) > DataManager.Instance().GetIntGold())
            {
                buy.interactable = false;
            }
            else
            {
                buy.interactable = true;
            }
        }
        // The weapon level indexes the star sprites, so levels must stay within the count of
        // sprites loaded into allStars.
        star.sprite = allStars[DataManager.Instance().GetWeaponLevel(currentIndex)];
    }

    //购买武器
    private void BuyWeapon()
    {
        // 判断金币是否足够购买武器
        if (DataManager.Instance().GetIntGold() >= DataManager.Instance().GetWeaponPrice(currentIndex))
        {
            // The gold deducted is parsed from the displayed price, so it is taken before
            // GetWeapon refreshes price.text to the upgrade price.
            DataManager.Instance().UpdateGold(-Int32.Parse(price.text));
            DataManager.Instance().GetWeapon(currentIndex);
            ShowWeaponValue();
        }
    }

    //装备武器
    private void EquipWeapon()
    {
        // ShowWeaponValue runs before the event, so the equip button is already disabled for the
        // newly equipped weapon. Listeners receive the weapon index in the event.
        DataManager.Instance().EquipWeapon(currentIndex);
        ShowWeaponValue();
        MessageManager.Instance().Dispatcher(new EventData(GameEvent.UPdate_EquippedWeapon, currentIndex));
    }

    //购买水果
    private void BuyFruit()
    {
        if (DataManager.Instance().GetIntGold() >= DataManager.Instance().GetFruitPrice(fruitIndex))
        {
            // The fruit is granted before gold is taken. The amount is parsed from
            // fruitPrice.text, which shows this fruit's price until ShowFruit refreshes it.
            DataManager.Instance().GetFruit(fruitIndex);
            DataManager.Instance().UpdateGold(-Int32.Parse(fruitPrice.text));
            ShowFruit();
        }
    }

    //装备水果
    private void EquipFruit()
    {
        // Same order as EquipWeapon: redraw first so equip is disabled, then broadcast the fruit
        // index.
        DataManager.Instance().EquipFruit(fruitIndex);
        ShowFruit();
        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Update_EquippedFruit, fruitIndex));
    }

    //升级武器
    private void UpgradeWeapon()
    {
        // The gold charged is parsed from price.text, which holds the upgrade price shown for the
        // current weapon. ShowWeaponValue then redraws the stats, price and stars for the new
        // level.
        DataManager.Instance().UpgradeWeapon(currentIndex);
        DataManager.Instance().UpdateGold(-Int32.Parse(price.text));
        ShowWeaponValue();
    }


    //观看广告——点击按钮
    private void OnClickWeaponAD()
    {
        // Hands the weapon index and the ad button's object to the ad service; the outcome comes
        // back through the Show_WeaponADResult event.
        LorbetraPay.Instance.ShowWeaponAD(currentIndex, weaponAD.gameObject);
    }

    private void OnClickFruitAD()
    {
        LorbetraPay.Instance.ShowFruitAD(fruitIndex, fruitAD.gameObject);
    }

    //广告观看成功与否回调
    private void ShowWeaponADResult(EventData eventData)
    {
        // Args1 must be a bool. True shows the success popup and false shows the failure popup,
        // and the other one is hidden.
        if ((bool)eventData.Args1)
        {
            successWeaponResult.SetActive(true);
            failureWeaponResult.SetActive(false);
        }
        else
        {
            successWeaponResult.SetActive(false);
            failureWeaponResult.SetActive(true);
        }
    }

    private void ShowFruitADResult(EventData eventData)
    {
        // Same handling as the weapon result, using the fruit popups.
        if ((bool)eventData.Args1)
        {
            successFruitResult.SetActive(true);
            failureFruitResult.SetActive(false);
        }
        else
        {
            successFruitResult.SetActive(false);
            failureFruitResult.SetActive(true);
        }
    }

    // 更新商店界面的UI
    private void UpdateUI(EventData eventData)
    {
        //获取索引值，以便判断是否要显示广告（下一等级）
        weaponADIndex = DataManager.Instance().GetBestWeapon() + 1;
        // Only the view marked by isShowFruit is redrawn. The other view is redrawn when the
        // player switches to it, because OnClickWeapon and OnClickFruit both redraw their view.
        fruitADIndex = DataManager.Instance().GetBestFruit() + 1;
        if (isShowFruit)
        {
            ShowFruit();
        }
        else
        {
            ShowWeaponValue();
        }
    }
}
