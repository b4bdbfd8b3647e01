// Jobs 10 and 12-18: the match scene, loaded from the menu as a player does it.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts a fresh Play, reaches the match through Start, and then checks either the
/// screen text that Do returns or the game objects directly.
/// </summary>
public class MatchTests
{
    /// <summary>From the menu: play, a mode, start, until the match has loaded; alone, with the
    /// bots taken off the field before their first frame, then the barriers and ice balls, and a
    /// fresh set of weapons for the player in case a barrier placed on it knocked its first ones
    /// loose.</summary>
    static string Start(Play play, string mode = null, bool alone = false)
    {
        // Start gathers the screen output of every command it runs, so callers can look for the
        // loading progress and scene lines.
        string said = play.Do("tap playBtn", "wait 1");
        if (mode != null) said += play.Do("tap " + mode);
        said += play.Do("tap startBtn", "show");
        while (FruitManager.Instance == null) said += play.Do("wait 0.02");
        if (alone)
            foreach (var bot in FruitManager.Instance.allPlayerBase.OfType<BotController>()) bot.gameObject.SetActive(false);
        said += play.Do("wait 0.1");
        // Without alone, the match is left as loaded, with its bots, barriers and ice balls.
        if (!alone) return said;
        // ToList fixes the set of objects before any of them is switched off.
        foreach (var go in Object.FindObjectsOfType<Collider>().Select(c => c.gameObject).Where(g => g.layer == 15 || g.layer == 17).ToList())
            go.SetActive(false);
        PlayerController.Instance.InitialWeapon();
        return said;
    }

    /// <summary>Puts a character taken off the field back, away from the player; its first frame
    /// gives it its weapons.</summary>
    static void Back(Play play, PlayerBase p)
    {
        // Six units along both x and z puts the character about 8.5 units from the player.
        p.transform.position = PlayerController.Instance.transform.position + new Vector3(6, 0, 6);
        p.gameObject.SetActive(true);
        play.Do("wait 0.02");
    }

    /// <summary>
    /// Bots are taken in allPlayerBase order. ElementAt throws when there are fewer than i+1 bots.
    /// </summary>
    static BotController Bot(int i = 0) => FruitManager.Instance.allPlayerBase.OfType<BotController>().ElementAt(i);

    /// <summary>
    /// Returns the weapons under the handle. Tests use the first one's position as a point that
    /// touches a held weapon.
    /// </summary>
    static WeaponBase[] Held(PlayerBase p) => p.handle.gameObject.GetComponentsInChildren<WeaponBase>();

    /// <summary>Leaves a character holding n weapons, none of them out where they could clash.</summary>
    static void KeepWeapons(PlayerBase p, int n)
    {
        // The weapons past the first n are copied before LoseWeapon drops them, so the loop never
        // walks allWeapons while it changes.
        foreach (var w in p.allWeapons.Skip(n).ToList()) p.LoseWeapon(w);
        // The n kept weapons stay in allWeapons, so the character is judged by that count, while
        // none of them can clash.
        foreach (var w in p.handle.gameObject.GetComponentsInChildren<WeaponBase>()) w.gameObject.SetActive(false);
    }



    [Fact]
    public void Mode_buttons_and_start_load_the_match_in_that_mode()
    {
        using var play = new Play();
        string said = Start(play, "teamBtn");
        // The loading screen shows a progress slider and the match scene's name, and the chosen
        // mode reaches GlobalManager.
        Assert.Contains("progress slider=", said);
        Assert.Contains("[scene] GameScene", said);
        Assert.Equal(GameMode.Team, GlobalManager.Instance.gameMode);
    }

    [Fact]
    public void Normal_match_runs_from_two_minutes_to_the_settlement()
    {
        using var play = new Play();
        // The weaponCountAD tap is expected to give four more starting weapons than the scene's
        // Player. Being one experience short of level 1 lets the match's 30 experience bring up
        // the NewLevel panel.
        play.Do("tap weaponCountAD");
        DataManager.Instance().GetLevelExp(DataManager.Instance().GetRequiredExp(1) - 1);
        Start(play, alone: true);
        var player = PlayerController.Instance;
        string hud = play.Do("wait 1.4", "show");
        // About a second and a half in, the two-minute clock reads 01:58. The five bots stay
        // listed while switched off.
        Assert.Contains("HUD/time \"01:58\"", hud);
        Assert.Equal(5, FruitManager.Instance.allPlayerBase.OfType<BotController>().Count());
        var scene = Resources.Load<GameObject>("Scenes/GameScene/Game");
        Assert.Equal(scene.transform.Find("Player").GetComponent<PlayerController>().initialCount + 4, player.initialCount);
        Assert.Equal(DataManager.Instance().GetPlayerWeapon(), player.weaponIndex);
        float camera = Camera.main.transform.position.y;
        Vector3 start = player.transform.position;
        // Dragging the joystick 300 pixels down moves the player and lifts the camera by more than
        // a unit. Releasing it turns on defense and lets the camera sink back to within half a
        // unit of where it started.
        play.Do("press JoyStick 540 960", "drag JoyStick 540 1260", "wait 1");
        Assert.True((player.transform.position - start).magnitude > 0.3f);
        Assert.True(Camera.main.transform.position.y > camera + 1);
        play.Do("release JoyStick 540 1260", "wait 1");
        Assert.True(player.isDefense);
        Assert.True(Camera.main.transform.position.y < camera + 0.5f);
        int shown = 0, ended = 0;
        MessageManager.Instance().AddEventListener(GameEvent.Show_Settlement, e => shown++);
        MessageManager.Instance().AddEventListener(GameEvent.Game_End, e => ended++);
        // 121 s carries past the end of the clock. The settlement and Game_End each fire once, and
        // the clock never shows a negative time.
        play.Do("wait 121");
        string settlement = play.Do("show");
        Assert.Equal((1, 1), (shown, ended));
        Assert.DoesNotContain("HUD/time \"00:-", settlement);
        Assert.Contains("Settlement(Clone)/title", settlement);
        Assert.Contains("s_exp \"30\"", settlement);
        Assert.Contains("NewLevel(Clone)/background (button)", settlement);
    }

    [Fact]
    public void A_held_weapon_kills_a_rival_body_holding_under_five_weapons_only()
    {
        using var play = new Play();
        Start(play, alone: true);
        var player = PlayerController.Instance;
        int before = player.allWeapons.Count;
        var weak = Bot(1);
        var strong = Bot(0);
        Back(play, weak);
        // Four weapons is below the limit, so touching the player's first held weapon kills this
        // bot within two 0.02 s frames.
        KeepWeapons(weak, 4);
        weak.transform.position = Held(player)[0].transform.position;
        string said = play.Do("wait 0.04", "show");
        Assert.False(weak.gameObject.activeInHierarchy);
        Assert.Contains("KillTip(Clone)(Clone)/victim \"" + weak.playerName + "\"", said);
        Assert.Contains("murderer \"" + player.playerName + "\"", said);
        // The kill adds five weapons to the player's set.
        Assert.Equal(before + 5, player.allWeapons.Count);
        Back(play, strong);
        // Five weapons is at the limit: this bot survives, and playerKillCount stays at the one
        // earlier kill.
        KeepWeapons(strong, 5);
        strong.transform.position = Held(player)[0].transform.position;
        play.Do("wait 0.04");
        Assert.True(strong.gameObject.activeInHierarchy);
        Assert.Equal(1, FruitManager.Instance.playerKillCount);
    }

    [Fact]
    public void Clashing_weapons_spark_shake_the_camera_and_knock_weapons_loose()
    {
        using var play = new Play();
        Start(play, alone: true);
        var player = PlayerController.Instance;
        while (player.allWeapons.Count < 32) player.GetKillReward();
        // The loop stops at 32 or more weapons, so at least 31 remain after one is lost. Only 30
        // are expected to be active on the ring, and after 2 s no two of them lie within a tenth
        // of the handle radius.
        var lost = player.allWeapons[0];
        player.LoseWeapon(lost);
        lost.gameObject.SetActive(false);
        play.Do("wait 2");
        var ring = player.allWeapons.Where(w => w.gameObject.activeInHierarchy).Select(w => w.transform.localPosition).ToList();
        Assert.Equal(30, ring.Count);
        Assert.All(ring, a => Assert.Single(ring, b => (a - b).magnitude < player.handle.radius / 10));
        Vector3 settled = Camera.main.transform.position;
        // A Camera_Shake event with no argument must move the camera within 0.1 s.
        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Camera_Shake, null));
        play.Do("wait 0.1");
        Assert.NotEqual(settled, Camera.main.transform.position);
        float x = player.transform.position.x;
        // Repelled from a point 0.1 to its left, the player must move toward larger x.
        player.Repel(player.transform.position + new Vector3(-0.1f, 0, 0), 1);
        play.Do("wait 0.1");
        Assert.True(player.transform.position.x > x);
        var bot = Bot();
        Back(play, bot);
        // At 1 hp any clash breaks a weapon. The bot is placed on the player, and up to 50 frames
        // of 0.02 s run until one weapon leaves the player's set. After that, a Ping sound and a
        // Spark particle system below height 50 are expected.
        foreach (var w in player.allWeapons) w.hp = 1;
        var mine = player.allWeapons.ToList();
        bot.transform.position = player.transform.position;
        for (int i = 0; i < 50 && mine.All(player.allWeapons.Contains); i++) play.Do("wait 0.02");
        Assert.Contains(mine, w => !player.allWeapons.Contains(w));
        Assert.Contains("sound: Ping", play.Do("show"));
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("Spark") && p.transform.position.y < 50);
    }

    [Fact]
    public void Buffs_change_weapons_and_speed_and_end_after_five_seconds()
    {
        using var play = new Play();
        Start(play, alone: true);
        var player = PlayerController.Instance;
        var w = player.allWeapons[0];
        int attack = w.weaponValue.attack, endurance = w.weaponValue.endurance;
        float speed = player.moveSpeed;
        // Damage doubles attack, Shield sets hp to 999 and Haste changes speed. All three end by
        // 5.1 s, which restores the table attack, the endurance and the speed.
        player.BuffOn(Item.ItemType.Damage);
        player.BuffOn(Item.ItemType.Shield);
        player.BuffOn(Item.ItemType.Haste);
        Assert.Equal((attack * 2, 999), (w.attack, w.hp));
        Assert.NotEqual(speed, player.moveSpeed);
        play.Do("wait 5.1");
        Assert.Equal((attack, endurance), (w.attack, w.hp));
        Assert.Equal(speed, player.moveSpeed);
        // Freeze lowers the speed, and Regeneration brings a weapon at 1 hp back to its full
        // endurance.
        player.BuffOn(Item.ItemType.Freeze);
        Assert.True(player.moveSpeed < speed);
        w.hp = 1;
        player.BuffOn(Item.ItemType.Regeneration);
        Assert.Equal(endurance, w.hp);
    }

    [Fact]
    public void Defense_adds_half_the_endurance_and_doubles_attack_and_leaving_it_keeps_one_hp()
    {
        using var play = new Play();
        Start(play, alone: true);
        var player = PlayerController.Instance;
        var w = player.allWeapons[0];
        int endurance = w.weaponValue.endurance;
        // While moving, a weapon has its table endurance. On release, defense adds half of it with
        // integer division (an endurance of 15 gives 22 hp) and doubles attack.
        play.Do("press JoyStick 540 960");
        int moving = w.hp;
        Assert.Equal(endurance, moving);
        play.Do("release JoyStick 540 960");
        Assert.True(player.isDefense);
        Assert.Equal(moving + endurance / 2, w.hp);
        Assert.Equal(w.weaponValue.attack * 2, w.attack);
        // With hp set to 3, moving again must leave exactly 1 hp and the table attack.
        w.hp = 3;
        play.Do("press JoyStick 540 960");
        Assert.Equal((1, w.weaponValue.attack), (w.hp, w.attack));
    }

    [Fact]
    public void Items_appear_from_fifteen_seconds_every_twelve_and_give_their_buff_to_the_weapons_owner()
    {
        using var play = new Play();
        Start(play, alone: true);
        // The player is switched off so that nothing picks up an item while the items are counted.
        PlayerController.Instance.gameObject.SetActive(false);
        static Item[] Placed() => Object.FindObjectsOfType<Item>().Where(i => i.transform.position.y < 50).ToArray();
        // Counting Start's 0.1 s, there is no item at 14.5 s, one at 15.5 s and two at 27.5 s,
        // which fits a first item at 15 s and one more every 12 s. Only items below height 50
        // count.
        play.Do("wait 14.4");
        Assert.Empty(Placed());
        play.Do("wait 1");
        Assert.Single(Placed());
        play.Do("wait 12");
        Assert.Equal(2, Placed().Length);
        var item = Placed()[0];
        var player = PlayerController.Instance;
        player.gameObject.SetActive(true);
        // When a held weapon touches the item, the item must compare equal to null. The player
        // must also gain an effect child named after the item type's number.
        item.transform.position = Held(player)[0].transform.position;
        play.Do("wait 0.1");
        Assert.True(item == null);
        Assert.NotNull(player.transform.Find("Effect_" + (int)item.itemType + "(Clone)(Clone)"));
        // A new set of ice balls is made. After 0.5 s, each must lie farther than about 14.1 (the
        // length of (10, 10)) from the centre in the ground plane.
        var balls = Object.Instantiate(Resources.Load<GameObject>("Scenes/GameScene/IceBalls")).GetComponentsInChildren<IceBall>();
        play.Do("wait 0.5");
        Assert.All(balls, b => Assert.True(new Vector2(b.transform.position.x, b.transform.position.z).magnitude > new Vector2(10, 10).magnitude));
    }

    [Fact]
    public void Infinity_replaces_a_dead_bot_after_three_seconds_and_shows_no_clock()
    {
        using var play = new Play();
        Start(play, "infinityBtn", alone: true);
        Assert.Contains("HUD/time \"--:--\"", play.Do("wait 1.4", "show"));
        var before = FruitManager.Instance.allPlayerBase.ToList();
        // Die takes the bot off allPlayerBase at once. The join message must be absent for 2.9 s
        // and present by 3.1 s, and the newcomer must be a different, active character.
        Bot().Die();
        Assert.Equal(before.Count - 1, FruitManager.Instance.allPlayerBase.Count);
        Assert.DoesNotContain("加入了游戏", play.Do("wait 2.9"));
        Assert.Contains("加入了游戏", play.Do("wait 0.2"));
        Assert.Contains(FruitManager.Instance.allPlayerBase, b => !before.Contains(b) && b.gameObject.activeInHierarchy);
    }

    [Fact]
    public void Rank_first_place_gives_a_rank_its_gold_and_the_new_level_badge()
    {
        using var play = new Play();
        // Starting with 90 rank experience, the 100 paid for first place gives rank 1 with 90
        // carried over. Gold ends above the rank reward alone, so the match also pays gold.
        DataManager.Instance().GetRankExp(90);
        int reward = DataManager.Instance().GetRankReward(0);
        Start(play, "rankModeBtn", alone: true);
        foreach (var bot in FruitManager.Instance.allPlayerBase.OfType<BotController>().ToList()) bot.Die();
        string said = play.Do("wait 3", "show");
        Assert.Contains("s_exp \"100\"", said);
        Assert.Equal((1, 90), (DataManager.Instance().GetPlayerRank(), DataManager.Instance().GetCurrentRankExp()));
        Assert.True(DataManager.Instance().GetIntGold() > reward);
        Assert.Contains("NewLevel(Clone)/rankIcon/Rank(Clone)", said);
    }

    [Fact]
    public void Rank_bots_follow_the_players_weapon_tier_and_are_upgraded_at_rank_six()
    {
        using var play = new Play();
        DataManager.Instance().GetWeapon(7);
        DataManager.Instance().EquipWeapon(7);
        // Six grants of 100 reach rank 6. With weapon 7 equipped, the bots draw weapons 5 to 8,
        // each with 1.5 times its table attack truncated to an int.
        for (int i = 0; i < 6; i++) DataManager.Instance().GetRankExp(100);
        Assert.Equal(6, DataManager.Instance().GetPlayerRank());
        Start(play, "rankModeBtn", alone: true);
        Assert.All(FruitManager.Instance.allPlayerBase.OfType<BotController>(), b =>
        {
            Assert.InRange(b.weaponIndex, 5, 8);
            Assert.Equal((int)(DataManager.Instance().GetWeaponValue(b.weaponIndex).attack * 1.5f), b.weaponValue.attack);
        });
        Assert.Equal(7, PlayerController.Instance.weaponIndex);
    }

    [Fact]
    public void Team_match_has_four_teams_scores_kills_and_revives_the_dead()
    {
        using var play = new Play();
        Start(play, "teamBtn", alone: true);
        int rank = FruitManager.Instance.GetRank();
        var all = FruitManager.Instance.allPlayerBase;
        // There are twelve players over four teams. Killing a rival that holds 4 weapons gives the
        // player's team 50 points, shown in the first HUD rank row.
        Assert.Equal(12, FruitManager.Instance.allPlayers.Count);
        Assert.Equal(4, all.Select(p => p.team).Distinct().Count());
        var player = PlayerController.Instance;
        var rival = all.First(p => p.team != player.team);
        Back(play, rival);
        KeepWeapons(rival, 4);
        rival.transform.position = Held(player)[0].transform.position;
        play.Do("wait 0.04");
        Assert.False(rival.gameObject.activeInHierarchy);
        player.transform.position = new Vector3(8, 0, 8);
        Assert.Equal(50, player.team.score);
        Assert.Contains("HUD/rank/0 \"50\"", play.Do("show"));
        var walls = FruitManager.Instance.wall_L.position;
        // Within 5.1 s the rival is back, active and listed, with more than 4 weapons. The rank
        // reading and the left wall's position are the same as before.
        play.Do("wait 5.1");
        Assert.True(rival.gameObject.activeInHierarchy);
        Assert.Equal(rank, FruitManager.Instance.GetRank());
        Assert.True(rival.allWeapons.Count > 4);
        Assert.Contains(rival, FruitManager.Instance.allPlayerBase);
        Assert.Equal(walls, FruitManager.Instance.wall_L.position);
    }

    [Fact]
    public void Pause_stops_time_shows_an_ad_sets_its_labels_and_resumes_restarts_or_exits()
    {
        using var play = new Play();
        Start(play, alone: true);
        // Pausing 1.5 s in shows an interstitial and sets timeScale to 0, so the clock text does
        // not change over a 2 s wait.
        string said = play.Do("wait 1.5", "tap HUD/exit");
        Assert.Contains("[SDK] interstitial ad shown", said);
        Assert.Equal(0, Time.timeScale);
        string clock = play.Line("HUD/time");
        play.Do("wait 2");
        Assert.Equal(clock, play.Line("HUD/time"));
        // The speed label shows one decimal (3.14 appears as 3.1), and the force label shows a
        // whole number.
        Assert.Contains("baseSpeedTxt \"3.1\"", play.Do("slide baseSpeed 3.14", "show"));
        Assert.Contains("forceTxt \"4321\"", play.Do("slide force 4321", "show"));
        // Resume restores timeScale 1. Restart reloads the match scene, and the pause menu's exit
        // returns to the menu, where the player name shows.
        play.Do("tap resume", "wait 1.1");
        Assert.Equal(1, Time.timeScale);
        Assert.NotEqual(clock, play.Line("HUD/time"));
        Assert.Contains("[scene] GameScene", play.Do("tap HUD/exit", "tap restart", "wait 0.1"));
        Assert.Contains("[scene] Menu", play.Do("tap HUD/exit", "tap Pause(Clone)/exit", "wait 0.1"));
        Assert.Contains("Main/topUI/playerName", play.Do("show"));
    }

    [Fact]
    public void Settlement_credits_experience_and_gold_once_levels_up_pays_the_gold_ad_and_goes_back()
    {
        using var play = new Play();
        // The player is one experience short of level 2, so any match experience levels up. After
        // losing 10 s in and waiting 5 s, the settlement reads lost. It shows 1 to 30 experience
        // and, since the balance started at zero, the whole balance as its gold.
        DataManager.Instance().GetLevelExp(DataManager.Instance().GetRequiredExp(2) - 1);
        Start(play, alone: true);
        play.Do("wait 10");
        PlayerController.Instance.Die();
        string said = play.Do("wait 5", "show");
        Assert.Contains("Settlement(Clone)/title [settlement_pic_title_lost]", said);
        int exp = int.Parse(play.Line("s_exp").Split('"')[1]), gold = int.Parse(play.Line("s_gold").Split('"')[1]);
        Assert.InRange(exp, 1, 30);
        Assert.Equal(gold, DataManager.Instance().GetIntGold());
        Assert.Equal(2, DataManager.Instance().GetPlayerLevel());
        // The progress slider shows the same fraction of the level as DataManager, to two
        // decimals.
        Assert.Equal(DataManager.Instance().GetCurrentLevelExpPercent(), float.Parse(play.Line("processBar/slider").Split('=')[1]), 2);
        Assert.Contains("NewLevel(Clone)/icon [level_btn_level2]", said);
        Assert.Contains("rewardImg [settlement_pic_levelupreward]", play.Do("tap NewLevel(Clone)/background", "show"));
        // The gold ad pays the match gold again, which doubles the balance, and the menu then
        // shows that doubled sum.
        Assert.Contains("successResult", play.Do("tap goldAD", "show"));
        Assert.Equal(2 * gold, DataManager.Instance().GetIntGold());
        Assert.Contains("[scene] Menu", play.Do("tap back_B", "wait 0.1"));
        Assert.Contains("goldNum \"" + 2 * gold + "\"", play.Do("show"));
    }

    [Fact]
    public void Progress_after_a_match_survives_a_restart_of_the_program()
    {
        string data;
        int gold;
        using (var play = new Play())
        {
            DataManager.Instance().GetLevelExp(DataManager.Instance().GetRequiredExp(1) - 1);
            Start(play, alone: true);
            play.Do("wait 2");
            PlayerController.Instance.Die();
            // Back in the menu, rightBtn is tapped three times, and only the third tap shows an
            // interstitial.
            play.Do("wait 3", "tap back_B", "wait 0.1", "tap rightBtn");
            Assert.DoesNotContain("[SDK] interstitial", play.Do("tap rightBtn"));
            Assert.Contains("[SDK] interstitial ad shown", play.Do("tap rightBtn"));
            gold = DataManager.Instance().GetIntGold();
            data = play.Data;
        }
        // Reopened on the saved data, the menu shows the same gold and the level 1 icon reached in
        // the match.
        using var again = new Play(data);
        string screen = again.Do("show");
        Assert.Contains("goldNum \"" + gold + "\"", screen);
        Assert.Contains("levelIcon [level_btn_level1]", screen);
    }

    [Fact]
    public void The_players_upgraded_weapon_is_stronger_by_the_same_factor_in_every_match()
    {
        using var play = new Play();
        // One upgrade makes the match attack 1.5 times the table value, truncated, and the same
        // holds in a second match. The table value itself does not change.
        DataManager.Instance().UpgradeWeapon(0);
        int attack = DataManager.Instance().GetWeaponValue(0).attack;
        Start(play, alone: true);
        Assert.Equal((int)(attack * 1.5f), PlayerController.Instance.weaponValue.attack);
        play.Do("tap HUD/exit", "tap Pause(Clone)/exit", "wait 0.1");
        Start(play, alone: true);
        Assert.Equal((int)(attack * 1.5f), PlayerController.Instance.weaponValue.attack);
        Assert.Equal(attack, DataManager.Instance().GetWeaponValue(0).attack);
    }
}
