using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void PlayOpensTheSurvivalLevelWithFullHealth()
    {
        Host.Open("Menu");
        GameObject.FindGameObjectWithTag("Variables").GetComponent<Variables>().health = 10;
        Host.Find<MenuController>("Canvas").OnPlayClick();
        Engine.Run(0.04f);

        Assert.Equal("Survival Level", SceneManager.activeScene);
        Assert.Equal("100", Host.HealthText);
    }
}
