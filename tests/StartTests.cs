/*
 * Checks that tapping the play button loads the Menu scene with coin and energy texts and map
 * rounds, and that no exception appears in the game output.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void PlayLeadsToTheMap()
    {
        Game.Start();
        Assert.Contains("b_play @", Device.Look());

        Device.Command("tap b_play");
        // Lets the scene change finish before anything is checked.
        EngineHost.RunSeconds(2);

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        string screen = Device.Look();
        Assert.Contains("textCoins", screen);
        Assert.Contains("textEnergy", screen);
        // GameObject.Find returns null when no active Rounds object exists, so the test then fails
        // with a null reference error.
        Assert.NotEmpty(GameObject.Find("Rounds").GetComponentsInChildren<MapRound>());
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }
}
