// The rules the menu rests on: DataManager's experience, rank, gold and weapon columns, and the
// save file (Data) that keeps them across a restart.
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>
/// Each test builds its own Play, disposes it at the end, and asks DataManager.Instance() for its
/// data only after that Play exists.
/// </summary>
public class DataTests
{
    [Fact]
    public void Level_experience_is_cumulative_and_levels_up_once_it_reaches_the_threshold()
    {
        using var play = new Play();
        var data = DataManager.Instance();
        int shown = 0;
        MessageManager.Instance().AddEventListener(GameEvent.Show_NewLevel, e => shown++);
        // Thresholds are cumulative totals. first-1 leaves level 0, and one more point reaches
        // first exactly, which fires Show_NewLevel once.
        int first = data.GetRequiredExp(1), second = data.GetRequiredExp(2);
        data.GetLevelExp(first - 1);
        Assert.Equal(0, data.GetPlayerLevel());
        Assert.Equal(0, shown);
        data.GetLevelExp(1);
        Assert.Equal(1, data.GetPlayerLevel());
        Assert.Equal(1, shown);
        // Adding half the gap between the first two thresholds sits halfway through level 1. For
        // example, with thresholds 100 and 300, 100 more gives 0.5, and the last threshold stays
        // at first.
        data.GetLevelExp((second - first) / 2);
        Assert.Equal(0.5f, data.GetCurrentLevelExpPercent(), 2);
        Assert.Equal(first, data.GetLastLevelExp());
        // Twelve grants of the level-19 threshold are expected to stop at level 8.
        // GetRequiredExp(2) must equal entry 2 of the config's levelExperience.
        for (int i = 0; i < 12; i++) data.GetLevelExp(data.GetRequiredExp(19));
        Assert.Equal(8, data.GetPlayerLevel());
        Assert.Equal(second, ConfigManager<GameConfig>.GetInstance.ReadConfig().levelExperience[2]);
    }

    [Fact]
    public void Rank_experience_carries_over_and_pays_the_new_ranks_reward()
    {
        using var play = new Play();
        var data = DataManager.Instance();
        int reward = data.GetRankReward(0);
        // 90 gives 0.9 of rank 0, so one rank takes 100. Adding 30 makes 120, which is rank 1 with
        // 20 carried over. The gold equals that single reward, so a fresh Play starts with 0 gold.
        data.GetRankExp(90);
        Assert.Equal(0, data.GetPlayerRank());
        Assert.Equal(0.9f, data.GetCurrentRankExpPercent(), 3);
        data.GetRankExp(30);
        Assert.Equal(1, data.GetPlayerRank());
        Assert.Equal(20, data.GetCurrentRankExp());
        Assert.Equal(reward, data.GetIntGold());
        // Twenty more ranks from rank 1 would pass 19, yet 19 is expected, so the rank stops
        // there.
        for (int i = 0; i < 20; i++) data.GetRankExp(100);
        Assert.Equal(19, data.GetPlayerRank());
    }

    [Fact]
    public void Gold_is_text_and_the_event_carries_the_change()
    {
        using var play = new Play();
        object change = null;
        MessageManager.Instance().AddEventListener(GameEvent.Update_Gold, e => change = e.Args1);
        // 300 and then -120 leaves "180", which is saved as a JSON string. The Update_Gold event
        // carries the change (-120), not the balance.
        DataManager.Instance().UpdateGold(300);
        DataManager.Instance().UpdateGold(-120);
        Assert.Equal("180", DataManager.Instance().GetStringGold());
        Assert.Equal(-120, change);
        Assert.Contains("\"gold\":\"180\"", play.SaveFile);
    }

    [Fact]
    public void Weapon_stats_pick_the_column_of_the_level()
    {
        var culture = CultureInfo.CurrentCulture;
        // German culture writes 3,5 for 3.5. The row read in that culture must still give 3.5, and
        // Update_Config's "3.5" and "5400.7" must come out as 3 and 5400.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        using var play = new Play();
        var data = DataManager.Instance();
        var row = data.GetWeaponValue(5);
        Assert.Equal(3.5f, row.moveSpeed);
        MessageManager.Instance().Dispatcher(new EventData(GameEvent.Update_Config, "3.5", "5400.7"));
        Assert.Equal((3f, 5400f), (data.GetBaseSpeed(), data.GetForce()));
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(21, data.GetWeaponCount());
        // Levels 0 to 2 pick the plain, _1 and _2 columns, and level 3 gives 0. The upgrade price
        // from level n is the _(n+1) column.
        Assert.Equal(new[] { row.attack, row.attack_1, row.attack_2, 0 }, new[] { 0, 1, 2, 3 }.Select(l => data.GetWeaponAttack(5, l)));
        Assert.Equal(new[] { row.endurance, row.endurance_1, row.endurance_2, 0 }, new[] { 0, 1, 2, 3 }.Select(l => data.GetWeaponEndurance(5, l)));
        Assert.Equal(row.levelupPrice_1, data.GetWeaponUpgradePrice(5, 0));
        Assert.Equal(row.levelupPrice_2, data.GetWeaponUpgradePrice(5, 1));
    }

    [Fact]
    public void Progress_survives_a_restart()
    {
        string dir;
        using (var play = new Play())
        {
            var data = DataManager.Instance();
            data.UpdateGold(500);
            data.GetWeapon(3);
            data.UpgradeWeapon(3);
            data.EquipWeapon(3);
            // A non-ASCII name checks that such text survives the save file and shows on the menu.
            data.SetPlayerName("阿瓜");
            dir = play.Data;
        }
        using var again = new Play(dir);
        var back = DataManager.Instance();
        Assert.Equal(500, back.GetIntGold());
        Assert.True(back.HasOwnWeapon(3));
        Assert.Equal(1, back.GetWeaponLevel(3));
        Assert.Equal(3, back.GetPlayerWeapon());
        Assert.Contains("playerName \"阿瓜\"", again.Do("show"));
    }
}
