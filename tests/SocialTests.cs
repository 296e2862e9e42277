/*
 * Drives each Facebook and server entry point with no log-in and no server. Tap taps an object by
 * name, waits half a second and returns the screen listing, which the assertions search for window
 * names. Connect expects a connect button to end in the disconnected window with no connecting
 * window left, then closes it with b_ok. Tests that need saved progress write Energy.xml and
 * Scores.xml into the folder Game.Start returns, then restart on the map.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Facebook and the game server with neither sign-in nor server: each entry takes the code's path for a player
// who is not logged in, and nothing hangs or throws.
public class SocialTests
{
    static string Tap(string name)
    {
        Device.Command("tap " + name);
        EngineHost.RunSeconds(0.5f);
        return Device.Look();
    }

    // a connect button: the connecting window, the log-in's error, the disconnected window, closed by b_ok
    static void Connect(string button)
    {
        Assert.Contains("fb_m_disconnected(Clone)", Tap(button));
        // FindWithTag gives null once the connecting window is gone.
        Assert.Null(GameObject.FindWithTag("m_connecting"));
        Assert.DoesNotContain("fb_m_disconnected", Tap("b_ok"));
    }

    [Fact]
    public void EveryConnectButtonEndsInTheDisconnectedWindowAndPlayStillLeadsToTheMap()
    {
        Game.Start();
        Connect("b_connect");
        Assert.False(WatchAdsToMenuComplete.IsHaveConnect);

        Tap("b_play");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Without a server the sync stays at Starting and no sync window opens.
        Assert.Equal(StagesOfSynchronization.Starting, DataController.instance._stageOfSynchronization);
        Assert.Null(GameObject.Find("Sync(Clone)"));

        Tap("b_settings");
        Connect("fb_b_disconnect");
        Tap("b_mail");
        Connect("b_connect");
        Tap("round1");
        Connect("b_connect");
        Assert.Equal(Phases.LevelDetails, Base.GamePhase);
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    [Fact]
    public void TheMapsFriendButtonsShowTheirOffWindowsAndAskingNeedsALogIn()
    {
        string path = Game.Start();
        File.WriteAllText(Path.Combine(path, "Energy.xml"), "<energy><count>2</count><date>" + DateTime.Now + "</date></energy>");
        File.WriteAllText(Path.Combine(path, "Scores.xml"), "<score><levels><level num=\"1\">900</level><level num=\"2\">900</level><level num=\"3\">900</level></levels></score>");
        Game.StartOnMap(path);
        // No friend portraits appear without a log-in.
        Assert.Null(GameObject.FindObjectOfType<FBFriendTopLevelPortrait>());
        foreach (string[] b in new[] { new[] { "b_invitefriends", "fb_m_invitefriends_off" }, new[] { "b_sendlives", "fb_m_sendlives_off" }, new[] { "b_mail", "fb_m_mail_off" } })
        {
            Assert.Contains(b[1] + "(Clone)", Tap(b[0]));
            Assert.DoesNotContain(b[1], Tap("b_close"));
            Assert.Equal(Phases.WaitUser, Base.GamePhase);
        }

        Assert.DoesNotContain("b_facebook", Tap("b_map_plus"));
        // Asking friends for lives leaves the energy window up, and closing it shows no ask-lives
        // window.
        Assert.Contains("map_m_energy(Clone)", Tap("fb_b_askfriends"));
        Assert.DoesNotContain("fb_m_asklives", Tap("b_close"));

        Tap("location1");
        Assert.Contains("map_m_location(Clone)", Tap("b_askfriends"));
        Assert.DoesNotContain("fb_m_askkey", Tap("b_close"));
        Assert.Equal(Phases.WaitUser, Base.GamePhase);
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    // the failed and complete menus, opened as the out-of-moves menu and the cat's win open them
    [Fact]
    public void TheTopListsAreOfflineAndShareIsRefused()
    {
        Game.StartOnMap();
        Tap("round1");
        Assert.NotNull(GameObject.Find("fb_m_toplist_off(Clone)"));
        Tap("b_play");
        // The Round scene is reloaded for each menu, and InterfaceController is sent the menu's
        // open method by name, so the menu opens without playing the level.
        foreach (string menu in new[] { "OpenFailed", "OpenComplete" })
        {
            SceneManager.LoadScene("Round");
            EngineHost.RunSeconds(2);
            Base.sendMessageToObject("InterfaceController", menu);
            EngineHost.RunSeconds(1);
            Assert.NotNull(GameObject.Find("fb_m_toplist_off(Clone)"));
        }
        // Share writes the share dialog's text to the output and leaves the phase at MenuComplete.
        Tap("b_share");
        Assert.Contains("Facebook share dialog: Sweet Candy Mania, Level 1, https://games.example/sweetcandymania", Game.Output.ToString());
        Assert.Equal(Phases.MenuComplete, Base.GamePhase);
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    // the friends' names that the invites send to the game server: one \uXXXX escape a character
    [Fact]
    public void FriendsNamesGoToTheServerAsOneEscapeACharacter()
    {
        Assert.Equal("\\u0041\\u00E9\\u4E2D", Base.GetUnicodeString("A\u00E9\u4E2D"));
    }
}
