/*
 * Checks the menu buttons and the screens they lead to: play, god mode, credits with its return
 * button, and the victory screen's click that opens the credits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void PlayOpensTheSurvivalLevelWithFullHealth()
    {
        Host.Open("Menu");
        // Health lowered on the Variables object before Play is expected to be reset, since the
        // level shows 100.
        Host.Tag("Variables").GetComponent<Variables>().health = 10;
        Host.Find<MenuController>("Canvas").OnPlayClick();
        Engine.Run(0.04f);

        Assert.Equal("Survival Level", SceneManager.activeScene);
        Assert.Equal("100", Host.HealthText);
    }

    [Fact]
    public void GodModeShowsInfinityInBothLevels()
    {
        Host.Open("Menu");
        Host.Find<MenuController>("Canvas").OnGodModeClick();
        Engine.Run(1);

        // God mode gives the form a health of 9e15, which the health text shows as Infinity in
        // both levels.
        Assert.Equal(9000000000000000f, Host.Form.health);
        Assert.Equal("Infinity", Host.HealthText);
        SceneManager.LoadScene("Boss Level");
        Engine.Run(1);
        Assert.Equal("Infinity", Host.HealthText);
    }

    [Fact]
    public void CreditsAndBackToTheMenu()
    {
        Host.Open("Menu");
        Host.Find<MenuController>("Canvas").OnCreditsClick();
        Engine.Run(0.04f);

        Assert.Equal("Credits", SceneManager.activeScene);
        Host.Find<MenuController>("Canvas").OnReturnToMenuClick();
        Engine.Run(0.02f);
        Assert.Equal("Menu", SceneManager.activeScene);
    }

    [Fact]
    public void VictoryScreenTakesAClickAfterItsFirstSecond()
    {
        Host.Open("Victory Screen");
        VictoryController victory = Host.Find<VictoryController>("Canvas");
        // A click 0.9 s after opening is ignored. By 1.02 s a click opens the credits.
        Engine.Run(0.9f);
        victory.OnVictoryScreenClick();
        Engine.Run(0.02f);

        Assert.Equal("Victory Screen", SceneManager.activeScene);
        Engine.Run(0.1f);
        victory.OnVictoryScreenClick();
        Engine.Run(0.02f);
        Assert.Equal("Credits", SceneManager.activeScene);
    }
}
