/*
 * Boots the game from the _init scene into a fresh data folder and checks three things: the main
 * menu, the settings screen writing the "settings" file, and a later start reading that file back,
 * including a file with a bad value. Calling Play.Start again with the same folder stands for the
 * next start of the game. Settings are statics that outlive a start, so the tests set them just
 * before starting to show which values came from the file.
 */
using System.IO;
using System.Linq;
using Bitverse.Unity.Gui;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootShowsTheMainMenuWithContinueOffWithoutATournament()
    {
        Play.Start("_init", Play.NewDataFolder());
        var screen = BitHost.Screen().ToList();
        Assert.Contains(screen, l => l.Contains("\"MAIN MENU\""));
        foreach (string button in new[] { "btn_new", "btn_continue", "btn_quick", "btn_settings", "btn_multiPlayer" })
            Assert.NotNull(BitHost.Find(button));
        // With a new data folder, the Continue button's inner text control is expected to be
        // disabled.
        Assert.False(BitHost.Find("btn_continue").FindControl("text").Enabled);
        Assert.Equal("Germany", Country.GetName("ger"));  // Init built the country table
    }

    [Fact]
    public void SettingsAreSavedAndReadBackAtTheNextStart()
    {
        string data = Play.NewDataFolder();
        Play.Start("_init", data);
        Assert.True(BitHost.Click("btn_settings"));
        // Gives the settings screen a second of engine time before its buttons are clicked.
        EngineHost.Advance(1);
        Assert.True(BitHost.Click("btn_b1"));  // 3 -> 8, the length cycles
        Assert.Equal("8'", BitHost.Find("set1_value").Text);
        BitHost.Click("btn_n1");               // 8 -> 3
        BitHost.Click("btn_n1");               // 3 -> 4
        BitHost.Click("btn_n2");               // hard
        BitHost.Click("btn_n4");               // 2D
        Assert.True(BitHost.Click("btn_next"));
        // The file is one line of $-separated values with the match length first; Trim drops a
        // line end before the comparison.
        Assert.Equal("4$1$0$1$1", File.ReadAllText(Path.Combine(data, "settings")).Trim());

        // Zeroing gameTime before the second start shows that the 4 read below comes from the file
        // and not from the value left by the clicks.
        Settings.gameTime = 0;
        Play.Start("_init", data);
        Assert.Equal(4, Settings.gameTime);
        Assert.Equal(GameLevel.hard, Settings.gameLevel);
        Assert.Equal(EngineMode.d2, Settings.engine);
        Assert.Equal("2D", BitHost.Find("set4_value").Text);
    }

    [Fact]
    public void ADamagedSettingsFileKeepsWhatWasReadBeforeTheBadValue()
    {
        string data = Play.NewDataFolder();
        // The length 6 parses, then "x" does not; the fields after it must not be applied, so
        // gameLevel and graphicLevel keep the easy and low values set below.
        File.WriteAllText(Path.Combine(data, "settings"), "6$x$1$0$2\n");
        Settings.gameLevel = GameLevel.easy;
        Settings.graphicLevel = GraphicLevel.low;
        Play.Start("_init", data);
        Assert.Equal(6, Settings.gameTime);
        Assert.Equal(GameLevel.easy, Settings.gameLevel);
        Assert.Equal(GraphicLevel.low, Settings.graphicLevel);
        // The label shows the length with a prime after the minutes, so 6 is shown as "6'".
        Assert.Equal("6'", BitHost.Find("set1_value").Text);
    }
}
