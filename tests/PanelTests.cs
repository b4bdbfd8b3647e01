// Jobs 4-9 and 11: the menu's panels, driven through the real Menu scene.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the menu only through touch commands on a fresh Play, then checks the result in
/// both the printed screen and DataManager.
/// </summary>
public class PanelTests
{
    /// <summary>
    /// Adds the gold and waits 1.1 seconds so the header has finished rolling; the caller owns and
    /// disposes the returned Play.
    /// </summary>
    static Play WithGold(int gold)
    {
        var play = new Play();
        DataManager.Instance().UpdateGold(gold);
        play.Do("wait 1.1");
        return play;
    }

    [Fact]
    public void Weapon_shop_browses_with_wrap_buys_at_the_buy_price_upgrades_and_equips()
    {
        using var play = WithGold(1000);
        play.Do("tap equipmentBtn", "wait 1");
        // prevBtn from the first weapon wraps to the last one, Weapon020, whose buy button is
        // shown not interactable.
        Assert.Contains("mesh=Weapon020", play.Do("tap prevBtn", "show weapons"));
        Assert.Contains("bottom/buyBtn [system_btn_buy1] (button: not interactable)", play.Do("show"));
        // Two nextBtn taps from weapon 20 wrap through 0 to weapon 1, whose buy price DataManager
        // gives.
        play.Do("tap nextBtn", "tap nextBtn");
        int price = DataManager.Instance().GetWeaponPrice(1);
        Assert.Contains("bottom/price \"" + price + "\"", play.Do("show"));
        play.Do("tap buyBtn", "wait 1.1");
        Assert.True(DataManager.Instance().HasOwnWeapon(1));
        // Buying spends exactly the buy price, so the header shows 1000 minus it.
        Assert.Contains("goldNum \"" + (1000 - price) + "\"", play.Do("show"));
        // On an owned weapon buyBtn upgrades: one tap gives star1, another star2, where the price
        // reads "--" and the button turns to the level-up sprite, not interactable.
        play.Do("tap buyBtn");
        Assert.Contains("weaponView/star [star1]", play.Do("show"));
        string top = play.Do("tap buyBtn", "show");
        Assert.Contains("weaponView/star [star2]", top);
        Assert.Contains("bottom/price \"--\"", top);
        Assert.Contains("bottom/buyBtn [item_btn_levelup1] (button: not interactable)", top);
        // Equipping sets the player weapon to 1 and puts its mesh, Weapon001, on ring object W3.
        play.Do("tap equipBtn");
        Assert.Equal(1, DataManager.Instance().GetPlayerWeapon());
        Assert.Contains("mesh=Weapon001", play.Do("show MenuHandle/W3"));
        // Switching to the fruit tab, browsing it and coming back must keep the weapon view on the
        // fully upgraded weapon 1.
        play.Do("tap fruitTab", "tap nextBtn", "tap weaponTab");
        Assert.Contains("bottom/buyBtn [item_btn_levelup1] (button: not interactable)", play.Do("show"));
        // Keeps this menu's ring MeshFilter before leaving; Single() fails unless exactly one
        // MenuHandle exists.
        var oldRing = Object.FindObjectsOfType<MenuHandle>().Single().allWeapons[3].GetComponent<MeshFilter>();
        // A round and a return rebuild the menu; equipping from the newly opened shop puts
        // Weapon000 on the new W3 while the kept MeshFilter still holds Weapon001, so the two
        // rings are separate objects.
        play.Do("tap exit", "wait 1", "tap playBtn", "wait 1", "tap startBtn", "wait 2", "tap HUD/exit", "tap Pause(Clone)/exit", "wait 1");
        Assert.Contains("mesh=Weapon000", play.Do("tap equipmentBtn", "wait 1", "tap equipBtn", "show MenuHandle/W3"));
        Assert.Equal("Weapon001", oldRing.mesh.name);
    }

    [Fact]
    public void Fruit_shop_buys_and_equips_and_the_menu_shows_it()
    {
        using var play = WithGold(1000);
        // The fruit tab starts on fruit 0; one nextBtn shows fruit 1 and the price DataManager
        // gives for it.
        play.Do("tap equipmentBtn", "wait 1", "tap fruitTab", "tap nextBtn");
        Assert.Contains("fruitPrice \"" + DataManager.Instance().GetFruitPrice(1) + "\"", play.Do("show"));
        // Buy, equip and exit in a row; after the wait the menu's fruit display shows Fruit_1.
        play.Do("tap buyBtn", "tap equipBtn", "tap exit", "wait 1");
        Assert.True(DataManager.Instance().HasFruit(1));
        Assert.Equal(1, DataManager.Instance().GetPlayerFruit());
        Assert.Contains("fruitsParent/Fruit_1", play.Do("show"));
    }

    [Fact]
    public void Rewarded_ads_unlock_the_weapon_and_fruit_and_add_four_weapons()
    {
        using var play = new Play();
        // With the default SDK side the ad succeeds, the success text shows and four extra weapons
        // are granted.
        Assert.Contains("bottomUI/successADResult \"success\"", play.Do("tap weaponCountAD", "show"));
        Assert.Equal(4, DataManager.Instance().GetAdditionalWeaponCount());
        // nextBtn moves the shop to weapon 1, which the weapon ad then unlocks; the fruit ad does
        // the same for fruit 1.
        play.Do("tap equipmentBtn", "wait 1", "tap nextBtn");
        Assert.Contains("weaponADOk", play.Do("tap weaponAD", "show"));
        Assert.True(DataManager.Instance().HasOwnWeapon(1));
        play.Do("tap fruitTab", "tap nextBtn");
        Assert.Contains("fruitADOk", play.Do("tap fruitAD", "show"));
        Assert.True(DataManager.Instance().HasFruit(1));
    }

    /// <summary>
    /// Registered under the UnityPlayer class name, this object's currentActivity answers every
    /// request by sending "Fail" to javaToU3d_back on the LorbetraPay object; new hides the base
    /// method.
    /// </summary>
    public class FailingPlayer { public object currentActivity = new FailingActivity(); }
    public class FailingActivity : AndroidSdk.Activity
    {
        public new void u3dToJava_msg(string id) => GameObject.Find("LorbetraPay").SendMessage("javaToU3d_back", "Fail");
    }

    [Fact]
    public void A_failed_ad_shows_the_failure_object()
    {
        using var play = new Play();
        // Registering after the start replaces the Java side for later calls, so the ad fails and
        // no extra weapons are added.
        AndroidJavaObject.Register("com.unity3d.player.UnityPlayer", new FailingPlayer());
        Assert.Contains("bottomUI/failureADResult \"failure\"", play.Do("tap weaponCountAD", "show"));
        Assert.Equal(0, DataManager.Instance().GetAdditionalWeaponCount());
    }

    [Fact]
    public void Store_purchases_are_refused_into_the_message_panel_and_the_bundle_too()
    {
        using var play = new Play();
        play.Do("tap storeBtn", "wait 1");
        Assert.Contains("packBuy", play.Do("show"));
        // The bundle offer buys with id 90; the refusal is printed by the SDK and its text appears
        // in the message panel.
        string said = play.Do("tap packBuy", "wait 1", "show");
        Assert.Contains("[SDK] purchase 90 refused", said);
        Assert.Contains("msg \"购买失败\"", said);
        play.Do("tap msgClose", "wait 1");
        // Choosing item1 and buying sends id 1, also refused; closing the message panel removes
        // it, and gold stays 0 throughout.
        said = play.Do("tap item1", "tap storeBuy", "wait 1", "show");
        Assert.Contains("[SDK] purchase 1 refused", said);
        Assert.Contains("msgClose", said);
        play.Do("tap msgClose", "wait 1");
        Assert.DoesNotContain("msgClose", play.Do("show"));
        Assert.Equal(0, DataManager.Instance().GetIntGold());
    }

    [Fact]
    public void Bundle_offer_close_pops_it()
    {
        using var play = new Play();
        play.Do("tap storeBtn", "wait 1");
        // Closing the bundle offer removes it but leaves the store's own buy button on screen.
        Assert.DoesNotContain("packBuy", play.Do("tap packClose", "wait 1", "show"));
        Assert.Contains("storeBuy", play.Do("show"));
    }

    [Fact]
    public void Player_info_browses_ranks_with_wrap_and_saves_the_name()
    {
        using var play = new Play();
        play.Do("tap InfoBtn", "wait 1");
        // prevRank from rank 0 wraps to 18, the last; nextRank then wraps back to 0.
        string last = play.Do("tap prevRank", "show");
        Assert.Contains("rankName \"" + DataManager.Instance().GetRankName(18) + "\"", last);
        Assert.Contains("rankName \"" + DataManager.Instance().GetRankName(0) + "\"", play.Do("tap nextRank", "show"));
        // type fills the input field; setNameBtn and confirmBtn save it to DataManager and to the
        // header.
        play.Do("type nameInput 小刀客", "tap setNameBtn", "tap confirmBtn", "wait 1");
        Assert.Equal("小刀客", DataManager.Instance().GetPlayerName());
        Assert.Contains("playerName \"小刀客\"", play.Do("show"));
    }

    [Fact]
    public void Rank_list_shows_twenty_rows_and_switches_tables()
    {
        using var play = new Play();
        string screen = play.Do("tap rankBtn", "wait 1", "show");
        var names = DataManager.Instance().GetRankListName();
        // Exactly 20 row lines carry a PlayerName; the rank table starts at names[0], the level
        // table at names[20], so the name list holds at least 40 entries.
        Assert.Equal(20, screen.Split('\n').Count(l => l.Contains("/PlayerName \"")));
        Assert.Contains("PlayerName \"" + names[0] + "\"", screen);
        Assert.Contains("[ranklist_pic_txtdw]", screen);
        screen = play.Do("tap levelTab", "show");
        Assert.Contains("PlayerName \"" + names[20] + "\"", screen);
        Assert.Contains("[ranklist_pic_txtdj]", screen);
        Assert.Contains("PlayerName \"" + names[0] + "\"", play.Do("tap rankTab", "show"));
    }

    [Fact]
    public void Panels_ask_for_interstitials_at_most_once_a_rate_window()
    {
        using var play = new Play();
        // Opening the first panel shows an interstitial, a second one right after shows none, and
        // after 31 more seconds leaving a panel shows one again.
        Assert.Contains("[SDK] interstitial ad shown", play.Do("tap equipmentBtn", "wait 1"));
        Assert.DoesNotContain("[SDK] interstitial", play.Do("tap exit", "wait 1", "tap equipmentBtn", "wait 1"));
        Assert.Contains("[SDK] interstitial ad shown", play.Do("wait 31", "tap exit", "wait 1"));
    }
}
