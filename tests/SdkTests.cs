// Jobs 19-22: the publisher SDK layer on the Menu scene.
using System.Linq;
using UnityEngine;
using Xunit;

public class SdkTests
{
    /// <summary>
    /// Number of show lines containing the name; 0 means the object is gone.
    /// </summary>
    static int Count(Play play, string name) => play.Do("show").Split('\n').Count(l => l.Contains(name));

    [Fact]
    public void Notices_show_count_toward_the_daily_cap_wait_the_cooldown_and_refuse_when_off()
    {
        using var play = new Play();
        // The first notice shows; an immediate second call is refused, and each later call waits
        // 32 seconds.
        Assert.True(CN_Manager.ShowNotice(0));
        Assert.Contains("NoticeCanvas/Notice_0(Clone)/Title", play.Do("show"));
        Assert.False(CN_Manager.ShowNotice(1));
        play.Do("wait 32");
        // Index 9 still shows a notice, Notice_1, and index -1 is also accepted.
        Assert.True(CN_Manager.ShowNotice(9));
        Assert.Contains("NoticeCanvas/Notice_1(Clone)", play.Do("show"));
        play.Do("wait 32");
        Assert.True(CN_Manager.ShowNotice(-1));
        play.Do("wait 32");
        // After three shown notices the next call is refused; setting isBuy lets the following
        // call succeed with the Discount notice, and isShowNotice "0" refuses it.
        Assert.False(CN_Manager.ShowNotice(0));
        play.Do("wait 32");
        LorbetraPay.Instance.isBuy = true;
        Assert.True(CN_Manager.ShowNotice(0));
        Assert.Contains("NoticeCanvas/Discount(Clone)", play.Do("show"));
        play.Do("wait 32");
        LorbetraPay.Instance.isShowNotice = "0";
        Assert.False(CN_Manager.ShowNotice(0));
    }

    [Fact]
    public void Notice_buy_is_refused_with_a_pop_and_close_removes_it()
    {
        using var play = new Play();
        CN_Manager.ShowNotice(0);
        // Buying from the notice uses id 90; the refusal appears in a Pop while the notice stays
        // open.
        string said = play.Do("wait 0.1", "tap Notice_0(Clone)/BuyBtn", "show");
        Assert.Contains("[SDK] purchase 90 refused", said);
        Assert.Contains("Pop(Clone)/Text \"购买失败\"", said);
        Assert.Contains("Notice_0(Clone)", said);
        play.Do("tap Notice_0(Clone)/CloseBtn");
        Assert.Equal(0, Count(play, "Notice_0(Clone)"));
    }

    [Fact]
    public void Icon_notice_counts_down_opens_its_notice_and_closes_at_zero()
    {
        using var play = new Play();
        var sprite = Resources.Load<Sprite>("Sprites/Notice/notice_icon");
        // 3725 seconds is 1 h 2 min 5 s, and the countdown reads 01:02:04; tapping the icon opens
        // notice 1 and removes the icon.
        CN_NoticeManager.Instance.AddIconNotice(1, sprite, 3725);
        Assert.Contains("IconNotice(Clone)/CountDown \"01:02:04\"", play.Do("show"));
        Assert.Contains("NoticeCanvas/Notice_1(Clone)", play.Do("tap IconNotice(Clone)", "show"));
        Assert.Equal(0, Count(play, "IconNotice(Clone)"));
        // A 3-second icon is gone after waiting 4 seconds.
        CN_NoticeManager.Instance.AddIconNotice(0, sprite, 3);
        Assert.Equal(1, Count(play, "IconNotice(Clone)/CountDown"));
        play.Do("wait 4");
        Assert.Equal(0, Count(play, "IconNotice(Clone)"));
    }

    [Fact]
    public void Count_down_time_converts_seconds_and_hours_minutes_seconds()
    {
        // 3725.9 splits into 1 hour, 2 minutes and 5 seconds, the fraction dropped; with minutes
        // set to 0, Timer becomes 3600 + 5 = 3605.
        var time = new CountDownTime(3725.9f);
        Assert.Equal((1f, 2f, 5f), (time.HourTimer, time.MinuteTimer, time.SecondTimer));
        time.MinuteTimer = 0;
        Assert.Equal(3605f, time.Timer);
    }

    [Fact]
    public void Pop_shows_on_the_top_canvas_and_goes_away()
    {
        using var play = new Play();
        // The Pop shows on NoticeCanvas and is gone after 2.1 seconds.
        CN_Manager.ShowPop("你好");
        Assert.Contains("NoticeCanvas/Pop(Clone)/Text \"你好\"", play.Do("show"));
        play.Do("wait 2.1");
        Assert.Equal(0, Count(play, "Pop(Clone)"));
    }

    [Fact]
    public void Limited_time_gift_counts_down_shows_hides_refuses_and_ends_at_zero()
    {
        using var play = new Play();
        // After 0.9 seconds the gift clock reads 00:04:59, and after 300 seconds LimitTime is
        // removed.
        Assert.Contains("LimitTime/Clock \"00:04:59\"", play.Do("wait 0.9", "show"));
        Assert.Contains("Offer/BuyGiftBtn", play.Do("tap GiftBtn", "show"));
        // The gift is bought with id 90; after the refusal the offer stays open, and either XBtn
        // or WBtn closes it.
        string said = play.Do("tap BuyGiftBtn", "show");
        Assert.Contains("[SDK] purchase 90 refused", said);
        Assert.Contains("Offer/BuyGiftBtn", said);
        Assert.DoesNotContain("Offer/", play.Do("tap XBtn", "show"));
        play.Do("tap GiftBtn");
        Assert.DoesNotContain("Offer/", play.Do("tap WBtn", "show"));
        play.Do("wait 300");
        Assert.Equal(0, Count(play, "LimitTime"));
    }

    [Fact]
    public void PlayerPrefs_gold_adds_sets_pays_and_survives_a_restart()
    {
        string data;
        using (var play = new Play())
        {
            // Gold in PlayerPrefs: 0, add 50 gives 50, set gives 120, pay 20 leaves 100.
            Assert.Equal(0, JALRITIA_DataSave.GetGold());
            Assert.Equal(50, JALRITIA_DataSave.AddGold(50));
            Assert.Equal(120, JALRITIA_DataSave.SetGold(120));
            Assert.True(JALRITIA_DataSave.PayGold(20));
            data = play.Data;
        }
        // The restart reuses the data folder, so the 100 survives; paying 101 fails and pops a
        // message.
        using var again = new Play(data);
        Assert.Equal(100, JALRITIA_DataSave.GetGold());
        Assert.False(JALRITIA_DataSave.PayGold(101));
        Assert.Contains("Pop(Clone)/Text \"金币不足\"", again.Do("show"));
        var text = GameObject.Find("goldNum").GetComponent<UnityEngine.UI.Text>();
        // UpdateHUD writes the current PlayerPrefs gold, 100, into the given Text.
        JALRITIA_DataSave.UpdateHUD(text);
        Assert.Equal("100", text.text);
    }

    [Fact]
    public void Sdk_answers_set_the_flags_and_run_the_pending_callbacks()
    {
        using var play = new Play();
        var pay = LorbetraPay.Instance;
        // The flag values the default SDK side sets at start, with isInit already true.
        Assert.Equal(("0", "0", "1", "1", "1"), (pay.isShenHeBao, pay.isHeiBao, pay.isShowAD, pay.isShowNotice, pay.isShowShop));
        Assert.True(pay.isInit);
        string result = null;
        // On the default side, id "152" runs the success callback and id "7" the failure callback.
        pay.u3dToJava_msg("152", () => result = "ok", () => result = "failed");
        Assert.Equal("ok", result);
        pay.u3dToJava_msg("7", () => result = "ok", () => result = "failed");
        Assert.Equal("failed", result);
        // setUrl splits on "|" and drops the empty last item, leaving a and b.
        pay.javaToU3d_setUrl("a|b|");
        Assert.Equal(new[] { "a", "b" }, pay.ImaUrl);
    }

    /// <summary>A Java side that pays, for this test alone: it grants the goods, then says success.</summary>
    public class PayingActivity : AndroidSdk.Activity
    {
        /// <summary>
        /// First grants the goods for the id through javaToU3d_GetGold, then reports success, so
        /// the gold is in place before the callback runs.
        /// </summary>
        public new void u3dToJava_msg(string id)
        {
            GameObject.Find("LorbetraPay").SendMessage("javaToU3d_GetGold", id);
            GameObject.Find("LorbetraPay").SendMessage("javaToU3d_back", "success");
        }
    }

    public class PayingPlayer { public object currentActivity = new PayingActivity(); }

    [Fact]
    public void Paid_gold_arrives_only_from_a_paying_java_side()
    {
        string id = "1";
        int gold = 4000;
        using var play = new Play();
        // With the default side id 1 grants nothing; with the paying side it adds 4000 gold and
        // sets isBuy.
        LorbetraPay.Instance.u3dToJava_msg(id, () => { }, () => { });
        Assert.Equal(0, DataManager.Instance().GetIntGold());
        AndroidJavaObject.Register("com.unity3d.player.UnityPlayer", new PayingPlayer());
        LorbetraPay.Instance.u3dToJava_msg(id, () => { }, () => { });
        Assert.Equal(gold, DataManager.Instance().GetIntGold());
        Assert.True(LorbetraPay.Instance.isBuy);
    }

    [Fact]
    public void Paid_bundle_grants_gold_weapon_fruit_and_removes_ads()
    {
        using var play = new Play();
        AndroidJavaObject.Register("com.unity3d.player.UnityPlayer", new PayingPlayer());
        // Paid bundle 90 grants 600 gold, weapon 10 and fruit 5, and HasAD turns false.
        LorbetraPay.Instance.u3dToJava_msg("90", () => { }, () => { });
        var data = DataManager.Instance();
        Assert.Equal((600, true, true, false), (data.GetIntGold(), data.HasOwnWeapon(10), data.HasFruit(5), data.HasAD()));
    }
}
