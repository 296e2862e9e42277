/*
 * Opens and closes each menu of a round on level 1 with simulated taps, then checks the game
 * phase, energy, coins, scores and the active scene. Tap projects a button's world position to the
 * screen and drags one point there, then runs the engine a second so the window can open or close.
 * Win and OutOfMoves reuse RoundTests' chain search through the alias R and play until the phase
 * leaves WaitUser.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using R = RoundTests;

// The menus of a round (pause, exit, out of moves, failed, the cat's win, complete, the double reward)
// and the way back to the map, each opened and closed by taps on level 1 of the example.
public class RoundMenuTests
{
    /// <summary>
    /// Instantiated prefabs get the "(Clone)" suffix, so a menu is found by its prefab name plus
    /// that suffix; null means the menu is not open, which the tests use to check that a menu
    /// closed.
    /// </summary>
    static GameObject Menu(string name) { return GameObject.Find(name + "(Clone)"); }

    // a tap on a button of a window (`tap X Y` at its screen point: windows may share button names)
    static void Tap(string menu, string button)
    {
        Device.Drag(Camera.main.WorldToScreenPoint(Base.getChildObjectByName(Menu(menu), button).transform.position));
        EngineHost.RunSeconds(1);
    }

    static string Text(GameObject parent, string child) { return Base.getChildObjectByName(parent, child).GetComponent<TextMesh>().text; }

    static void Win(Round r)
    {
        // Each pass aims at the colours of tasks still open and, if none of them forms a chain of
        // three, at any colour; the loop ends as soon as the phase leaves WaitUser, whether by
        // winning or by running out of moves.
        while (Base.GamePhase == Phases.WaitUser)
        {
            int[] left = Base.hudTarget().tasks.Where(t => !t.GetComponent<ChipTask>().IsDone()).Select(t => t.GetComponent<ChipTask>().subtypeChip).ToArray();
            R.Drag(r, R.Chain(r, 3, left) ?? R.Chain(r, 3, R.Red, R.Yellow, R.Green, R.Blue));
        }
        // Up to 60 half-second steps, 30 seconds in all, for mania time and the cat's win to pass
        // before the complete menu appears.
        for (int i = 0; i < 60 && Menu("round_m_complete") == null; i++) EngineHost.RunSeconds(0.5f);
    }

    // moves of three chips, green or blue when it can, until the out-of-moves menu
    static void Move(Round r) { R.Drag(r, (R.Chain(r, 3, R.Green, R.Blue) ?? R.Chain(r, 3, R.Red, R.Yellow)).Take(3).ToList()); }

    /// <summary>
    /// Move takes only three chips and prefers green and blue, which level 1's tasks do not
    /// collect, so the moves run out with the tasks still open.
    /// </summary>
    static void OutOfMoves(Round r)
    {
        while (Base.GamePhase == Phases.WaitUser) Move(r);
        EngineHost.RunSeconds(1);
        Assert.NotNull(Menu("round_m_outofmoves"));
    }

    static int Energy() { return DataController.instance.EnergyController.energy; }

    [Fact]
    public void PauseTogglesSoundAndMusicAndGoesBackToTheGame()
    {
        R.StartLevel1();
        AudioSource music = GameObject.Find("music_round").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Device.Command("tap b_pause");
        Assert.Equal(Phases.Pause, Base.GamePhase);

        Tap("round_m_pause", "b_sound_off");
        // The click from the sound-off tap is stopped, so a click from the next tap would show as
        // playing if sound were still on; with sound off it must stay silent.
        AudioSource press = GameObject.Find("sound_buttonPressed").GetComponent<AudioSource>();
        press.Stop();
        Tap("round_m_pause", "b_music_off");
        Assert.False(press.isPlaying);
        Assert.Equal(0, DataController.instance.GetSoundState());
        Assert.Equal(0, DataController.instance.GetMusicState());
        Assert.False(music.isPlaying);
        // With both settings off, the screen listing, one object per line, holds exactly two
        // entries whose names start with bb_redline.
        Assert.Equal(2, Device.Look().Split('\n').Count(l => l.StartsWith("bb_redline")));
        Tap("round_m_pause", "b_music_off");
        Assert.True(music.isPlaying);

        Tap("round_m_pause", "b_back_to_game");
        Assert.Null(Menu("round_m_pause"));
        Assert.Equal(Phases.WaitUser, Base.GamePhase);
    }

    [Fact]
    public void QuittingThroughTheExitMenuCostsALifeAndReturnsToTheMap()
    {
        R.StartLevel1();
        Device.Command("tap b_pause");
        Tap("round_m_pause", "b_quit_level");
        // Closing the exit window keeps the round going and takes no life: energy stays at 5.
        Tap("round_m_exit", "b_close");
        Assert.Null(Menu("round_m_exit"));
        Assert.Equal(Phases.WaitUser, Base.GamePhase);
        Assert.Equal(5, Energy());

        Device.Command("tap b_pause");
        Tap("round_m_pause", "b_quit_level");
        // Confirming the exit loads the Menu scene, where the energy text reads 4: one life is
        // taken.
        Tap("round_m_exit", "b_exit");
        EngineHost.RunSeconds(2);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("4", GameObject.Find("textEnergy").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void FiveMoreMovesCostCoinsOrOpenTheStore()
    {
        Round r = R.StartLevel1();
        OutOfMoves(r);
        // With no coins the purchase opens the store instead; closing the store leaves the
        // out-of-moves window up and the phase at OutOfMoves.
        Tap("round_m_outofmoves", "b_buy5moves");
        Assert.NotNull(Menu("map_m_store"));
        Tap("map_m_store", "b_close");
        Assert.Null(Menu("map_m_store"));
        Assert.Equal(Phases.OutOfMoves, Base.GamePhase);

        // Coins are set directly: 12 falling to 3 shows that five moves cost 9 coins, and the move
        // count goes from 0 to 5.
        DataController.instance.CoinsController.coins = 12;
        Tap("round_m_outofmoves", "b_buy5moves");
        Assert.Null(Menu("round_m_outofmoves"));
        Assert.Equal(3, DataController.instance.CoinsController.coins);
        Assert.Equal(5, Base.hudMoves().GetCountMoves());
        Assert.Equal(Phases.WaitUser, Base.GamePhase);
        Move(r);
        Assert.Equal(4, Base.hudMoves().GetCountMoves());
    }

    [Fact]
    public void ClosingOutOfMovesFailsTheLevelShowingEachTaskAndReplayCostsALifeAndReopensTheLevel()
    {
        Round r = R.StartLevel1();
        OutOfMoves(r);
        Tap("round_m_outofmoves", "b_close");
        GameObject failed = Menu("round_m_failed");
        Assert.Equal("Level 1", Text(failed, "textLevel"));
        // For each HUD task, "complete " or "failed " plus its counter text. The failed menu must
        // list one task_count_ object per task, in the same order, whose third underscore part is
        // that word; for example, task_count_failed gives "failed".
        string[] counts = Base.hudTarget().tasks.Select(t => (t.GetComponent<ChipTask>().IsDone() ? "complete " : "failed ") + Text(t, "textVisible")).ToArray();
        Assert.Equal(counts, EngineHost.LiveGameObjects().Where(o => o.name.StartsWith("task_count_")).Select(o => o.name.Split('_')[2] + " " + Text(o, "text")).ToArray());

        // Replay leaves the round at the cost of a life, so energy reads 4, and the map reopens
        // level 1's details.
        Tap("round_m_failed", "b_reply");
        EngineHost.RunSeconds(2);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("4", GameObject.Find("textEnergy").GetComponent<TextMesh>().text);
        Assert.Equal("Level 1", Text(Menu("map_m_leveldetails"), "textLevel"));
    }

    [Fact]
    public void ClosingTheFailedMenuCostsALifeAndReturnsToTheMap()
    {
        Round r = R.StartLevel1();
        OutOfMoves(r);
        Tap("round_m_outofmoves", "b_close");
        Tap("round_m_failed", "b_close");
        EngineHost.RunSeconds(2);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(4, Energy());
        Assert.Null(Menu("map_m_leveldetails"));
    }

    [Fact]
    public void AWinRollsTheScoreUpKeepsItShowsTheStarsAndNextAddsTheCoinsAndWalksToTheNextLevel()
    {
        Round r = R.StartLevel1();
        Win(r);
        GameObject complete = Menu("round_m_complete");
        int score = Base.hudTarget().GetScore();
        // The score text counts up, so it differs from the final score right after the menu opens
        // and matches it two seconds later.
        Assert.NotEqual(score.ToString(), Text(complete, "text_score"));
        EngineHost.RunSeconds(2);
        Assert.Equal(score.ToString(), Text(complete, "text_score"));
        Assert.Equal(score, DataController.instance.ScoresController.GetScore(1));
        // One star for each threshold the score reaches; for example, thresholds 1000, 2000 and
        // 3000 with a score of 2500 give 2, and one particles_star clone is expected per star.
        int stars = new[] { r.grid.star1, r.grid.star2, r.grid.star3 }.Count(s => score >= s);
        Assert.Equal(stars, EngineHost.LiveGameObjects().Count(o => o.name == "particles_star(Clone)"));
        // The reward shows 10 coins but is not credited until the menu is left.
        Assert.Equal("10", Text(complete, "textCoins"));
        Assert.Equal(0, DataController.instance.CoinsController.coins);

        Tap("round_m_complete", "b_next");
        EngineHost.RunSeconds(4);
        // On the map the coins are 10, level 1's active stars match, the portrait stands at
        // round2's x to two decimal places, and energy is still 5: a win costs no life.
        Assert.Equal("10", GameObject.Find("textCoins").GetComponent<TextMesh>().text);
        Assert.Equal(stars, EngineHost.LiveGameObjects().Count(o => o.name.StartsWith("round_star") && o.transform.parent.name == "round1" && o.activeInHierarchy));
        Assert.Equal(GameObject.Find("round2").transform.position.x, GameObject.Find("portrait_me(Clone)").transform.position.x, 2);
        Assert.Equal("Level 2", Text(Menu("map_m_leveldetails"), "textLevel"));
        Assert.Equal("5", GameObject.Find("textEnergy").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void TheDoubleRewardHidesWithoutAnAdAndAskingForItOpensTheNoVideoWindowBackToTheCompleteMenu()
    {
        Round r = R.StartLevel1();
        Win(r);
        // With no ad ready the double button is hidden, and tapping the coins area opens nothing.
        Assert.False(Base.getChildObjectByName(Menu("round_m_complete"), "X2Button").activeSelf);
        Tap("round_m_complete", "menu_complete_coins");
        Assert.Null(Menu("m_no_video_ads"));

        // an ad was ready when the menu opened, and is gone when the player asks for it
        menu_complete_coins_double.X2Button.SetActive(true);
        menu_complete_coins_double.ColliderToX2Button.enabled = true;
        Tap("round_m_complete", "menu_complete_coins");
        Assert.NotNull(Menu("m_no_video_ads"));
        Tap("m_no_video_ads", "b_close");
        Assert.Null(Menu("m_no_video_ads"));
        Assert.NotNull(Menu("round_m_complete"));
        Assert.Equal(Phases.MenuComplete, Base.GamePhase);

        Tap("round_m_complete", "b_close");
        EngineHost.RunSeconds(2);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(10, DataController.instance.CoinsController.coins);
    }
}
