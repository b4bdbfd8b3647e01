// Jobs 1-3: the main menu as the start shows it.
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test starts its own Play, which runs the real program start on a fresh temporary data
/// folder, so every value checked here comes from a first launch unless a Play is given the folder
/// of an earlier one.
/// </summary>
public class MenuTests
{
    [Fact]
    public void Start_shows_guest_name_icons_fruit_gold_music_and_ring_and_keeps_the_name()
    {
        // name and data are declared outside the first using block so they outlive that Play and
        // can feed the restart below.
        string name;
        string data;
        using (var play = new Play())
        {
            string screen = play.Do("show");
            // The regex captures a fixed prefix followed by exactly seven digits; with no matching
            // playerName line Groups[1].Value is empty, which the next assert turns into a
            // failure.
            name = Regex.Match(screen, "playerName \"(游客\\d{7})\"").Groups[1].Value;
            Assert.NotEmpty(name);
            Assert.Contains("Head/goldNum \"0\"", screen);
            Assert.Contains("levelIcon [level_btn_level0]", screen);
            Assert.Contains("rankIcon/Rank(Clone) [main_pic_dw0]", screen);
            Assert.Contains("fruitsParent/Fruit_0", screen);
            Assert.Contains("sound: MenuBGM (loop)", screen);
            // A show with a path prints only that object, here the first weapon on the menu's
            // ring, which on a new save carries Weapon000.
            Assert.Contains("mesh=Weapon000", play.Do("show MenuHandle/W0"));
            // The folder path is kept before disposal so the second Play reuses the same save,
            // which is how a restart is made.
            data = play.Data;
        }
        // After the restart the name must be read back from the save, not generated again.
        using (var again = new Play(data))
            Assert.Contains("playerName \"" + name + "\"", again.Do("show"));
    }

    [Fact]
    public void Fruits_wrap_both_ways_locked_ones_show_lock_and_condition()
    {
        using var play = new Play();
        // From Fruit_0, leftBtn wraps to the last fruit, 7; it is not owned on a new save, so the
        // lock and its level condition show and the equipped fruit stays 0.
        string screen = play.Do("tap leftBtn", "show");
        Assert.Contains("fruitsParent/Fruit_7", screen);
        Assert.Contains("bottomUI/fruitLock", screen);
        Assert.Contains("bottomUI/condition [level_btn_level7]", screen);
        Assert.Equal(0, DataManager.Instance().GetPlayerFruit());
        // rightBtn wraps from 7 back to 0, an owned fruit, so the lock disappears and its buff
        // appears.
        screen = play.Do("tap rightBtn", "show");
        Assert.Contains("fruitsParent/Fruit_0", screen);
        Assert.DoesNotContain("bottomUI/fruitLock", screen);
        Assert.Contains("Buffs/Buff_0", screen);
    }

    [Fact]
    public void Owned_fruit_becomes_equipped_and_fruit_7_shows_buffs_3_and_5()
    {
        string data;
        using (var play = new Play())
        {
            // GetFruit(7) grants fruit 7 into the save before this Play is disposed.
            DataManager.Instance().GetFruit(7);
            data = play.Data;
        }
        using var again = new Play(data);
        // After the restart, browsing onto the now owned fruit 7 equips it; the save file then
        // records equippedFruit 7.
        string screen = again.Do("tap leftBtn", "show");
        Assert.Equal(7, DataManager.Instance().GetPlayerFruit());
        Assert.Contains("Buffs/Buff_3", screen);
        Assert.Contains("Buffs/Buff_5", screen);
        Assert.DoesNotContain("Buffs/Buff_7", screen);
        Assert.Contains("\"equippedFruit\":7", again.SaveFile);
    }

    [Fact]
    public void Sound_button_switches_sprite_and_music()
    {
        using var play = new Play();
        play.Do("wait 0.1", "tap rightBtn");
        DataManager.Instance().UpdateGold(250);
        string screen = play.Do("wait 1", "tap sound", "show");
        Assert.Contains("Head/sound [main_btn_soundoff1]", screen);
        Assert.DoesNotContain("sound: MenuBGM", screen);
        screen = play.Do("tap sound", "show");
        Assert.Contains("Head/sound [main_btn_soundon1]", screen);
        Assert.Contains("sound: MenuBGM (loop)", screen);
        Assert.DoesNotContain("sound: GetGold", screen);
        // Plays a round from the menu and leaves it through the pause panel; back on the rebuilt
        // menu, toggling sound off and on must still start the looping menu music.
        play.Do("tap playBtn", "wait 1", "tap startBtn", "wait 1", "tap HUD/exit", "tap Pause(Clone)/exit", "wait 0.1");
        Assert.Contains("sound: MenuBGM (loop)", play.Do("tap sound", "tap sound", "tap rightBtn", "show"));
    }

    [Fact]
    public void Header_gold_rolls_to_the_new_total()
    {
        using var play = new Play();
        DataManager.Instance().UpdateGold(250);
        // The header rolls toward a new gold total over time, so the test waits 1.1 seconds before
        // expecting 250.
        Assert.Contains("goldNum \"250\"", play.Do("wait 1.1", "show"));
    }

    [Fact]
    public void Exit_on_the_bare_menu_quits_through_the_sdk()
    {
        using var play = new Play();
        // On the bare menu, with no panel open, exit goes through the SDK, which prints its exit
        // line and sets Host.HasQuit.
        string said = play.Do("tap exit");
        Assert.Contains("[SDK] exit", said);
        Assert.True(UnityEngine.Host.HasQuit);
    }
}
