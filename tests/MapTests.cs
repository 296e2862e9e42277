/*
 * The tests drive the Menu scene only through Device commands: taps by object name or screen
 * point, and drags. EngineHost.RunSeconds moves engine time on, and the asserts read Device.Look's
 * text lines, TextMesh texts, sprites and Base's phase state. The helpers Map and Won build a
 * save, scores added before Play is tapped, because the map is laid out from the scores it finds
 * then. Won also pushes phases onto Base.PhasesStack, as the complete menu leaves them.
 * PurchaseService.pays is static, so the store test sets it only inside a try and clears it in
 * finally.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// The Menu scene: the map, its locations and chests, the HUD and their menus, through the device's taps.
public class MapTests
{
    static DataController Data { get { return DataController.instance; } }

    // a player who has won the first levels (a save from earlier play) and has these coins, on the map
    static string Map(int won = 0, int coins = 0, string path = null)
    {
        path = Game.Start(path);
        // Level 1 scores 2100 and every later won level scores 700. The star test below relies on
        // these two values: three stars and one star.
        for (int i = 1; i <= won; i++) Data.ScoresController.Add(i, i == 1 ? 2100 : 700);
        Data.CoinsController.coins = coins;
        Tap("b_play");
        // Two seconds of engine time let the Menu scene load before any tap.
        EngineHost.RunSeconds(2);
        return path;
    }

    // the way the complete menu leaves a first win of a level for the map
    static void Won(int level, Phases phase)
    {
        Game.Start();
        for (int i = 1; i <= level; i++) Data.ScoresController.Add(i, 700);
        // Phases.WaitUser is pushed under the given phase, so that phase comes off the stack first
        // and the map then waits for the user. The test itself runs the time after the tap.
        Base.curRound = level;
        Base.PhasesStack.Push(Phases.WaitUser);
        Base.PhasesStack.Push(phase);
        Tap("b_play");
    }

    /// <summary>
    /// One second after every tap lets menus open and animations settle before the next assert.
    /// </summary>
    static void Tap(string name) { Device.Command("tap " + name); EngineHost.RunSeconds(1); }

    // " @ X,Y" as `look` shows the object
    static string At(GameObject go) { Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position); return " @ " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y); }

    /// <summary>
    /// The screen position of the object found by name, in the same form as above.
    /// </summary>
    static string At(string name) { return At(GameObject.Find(name)); }

    /// <summary>
    /// Throws when no object has that name, which makes a missing label fail the test.
    /// </summary>
    static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

    [Fact]
    public void RoundsShowTheirStarsTheCurrentOneHasThePortraitAndALockedOneRefuses()
    {
        Map(won: 2);
        string screen = Device.Look();
        // Two won levels, scored 2100 and 700, give 3 + 1 = 4 star lines. The portrait stands on
        // round3, the first level not won.
        Assert.Equal(4, screen.Split('\n').Count(l => l.StartsWith("round_star"))); // 2100: three stars, 700: one
        Assert.Contains("portrait" + At("round3"), screen);
        Assert.Equal("map_round_active", GameObject.Find("round3").GetComponent<SpriteRenderer>().sprite.name);

        // round5 is out of reach, so no level-details menu opens. round3's menu then lists one
        // task line for each task of rounds[2], the third round counted from zero.
        Tap("round5");
        Assert.Null(GameObject.FindWithTag("menu_level_details"));
        Tap("round3");
        Assert.Equal("Level 3", Text("textLevel"));
        Assert.Equal(GameController.instance.rounds[2].GetComponent<Round>().tasks.Length, Device.Look().Split('\n').Count(l => l.StartsWith("task_")));
        Tap("b_play");
        EngineHost.RunSeconds(1);
        Assert.Equal("Round", SceneManager.GetActiveScene().name);
        Assert.Equal(3, Base.curRound);
    }

    [Fact]
    public void TheMapScrollsByDragWithInertiaThenAnswersTapsAgain()
    {
        Map();
        float y = Device.ScreenPointOf("round1").Value.y;
        // A drag of only 20 pixels must carry round1 more than 30 pixels. The map goes on moving
        // after the finger lifts, and a tap afterwards still opens the level.
        Device.Command("drag 100 500 100 480");
        Assert.True(y - Device.ScreenPointOf("round1").Value.y > 30);
        Tap("round1");
        Assert.Equal("Level 1", Text("textLevel"));
    }

    // a touch method run each frame is found once and kept, not added again
    [Fact]
    public void ATouchMethodRunAsUpdateIsKeptOnce()
    {
        Game.Start();
        GameObject play = GameObject.Find("b_play");
        int runs = 0;
        BaseController._touchMethodList.Add(TouchButtonTrigger.Ended, play, () => runs++);
        // Running the same object three times calls the method three times. The private _Updates
        // dictionary still holds one entry.
        for (int i = 0; i < 3; i++) BaseController._touchMethodList.ExecuteAsUpdate(play);
        Assert.Equal(3, runs);
        var updates = (System.Collections.IDictionary)typeof(TouchMethodList).GetField("_Updates", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BaseController._touchMethodList);
        Assert.Single(updates);
    }

    [Fact]
    public void AFirstWinWalksThePortraitToTheNextRoundOpeningTheChestOnTheWay()
    {
        // Level 2 is won for the first time. Within five seconds the portrait reaches round3, and
        // the chest on its way shows chest_open with its booster menu open. b_ok leads on to the
        // level details.
        Won(2, Phases.OpenNewLevel);
        EngineHost.RunSeconds(5);
        Assert.Contains("portrait" + At("round3"), Device.Look());
        Assert.NotNull(GameObject.Find("map_m_chestbooster1(Clone)"));
        Assert.Equal("chest_open", Base.getChildObjectByName(GameObject.Find("chest1"), "sprite").GetComponent<SpriteRenderer>().sprite.name);

        Tap("b_ok");
        Assert.NotNull(GameObject.FindWithTag("menu_level_details"));
        Tap("b_close");
        Tap("round3");
        Assert.Equal("Level 3", Text("textLevel"));
    }

    [Fact]
    public void ADoorClosesTheNextLocationUntilItsKeysAreBought()
    {
        // Level 3 is won and the next location is new. The portrait waits at location1's door,
        // whose price is 12, and round4 stays shut. With no coins, b_buy opens the store. With
        // exactly 12 coins it spends them all, the door's renderer is turned off and the portrait
        // walks on to round4.
        Won(3, Phases.OpenNewLocation);
        EngineHost.RunSeconds(5);
        string screen = Device.Look();
        Assert.Contains("portrait" + At(Base.getChildObjectByName(GameObject.Find("location1"), "door_pivot")), screen);
        Assert.Equal("12", Text("price"));
        Assert.Equal(Vector3.one, Base.getChildObjectByName(GameObject.Find("location1"), "key_place3").transform.localScale);
        Assert.Equal(Vector3.zero, Base.getChildObjectByName(GameObject.Find("location2"), "key_place3").transform.localScale);
        Tap("b_close");
        Tap("round4");
        Assert.Null(GameObject.FindWithTag("menu_level_details"));

        Tap("location1");
        Tap("b_buy");
        Assert.NotNull(GameObject.Find("map_m_store(Clone)"));
        Tap("b_close");
        Data.CoinsController.coins = 12;
        Tap("b_buy");
        EngineHost.RunSeconds(4);
        Assert.Equal(0, Data.CoinsController.coins);
        Assert.False(Base.getChildObjectByName(GameObject.Find("location1"), "door").GetComponent<Renderer>().enabled);
        Assert.Contains("portrait" + At("round4"), Device.Look());
        Tap("round4");
        Assert.Equal("Level 4", Text("textLevel"));
    }

    [Fact]
    public void TheKeySearchRunsItsTimerAndAfterARestartOpensTheLocationOnceWhenItEnds()
    {
        string path = Map(won: 3);
        Tap("location1");
        // Without a login the button does nothing, and the location menu stays the phase.
        Tap("b_askfriends"); // not logged in: nothing
        Assert.Equal(Phases.MenuLocation, Base.GamePhase);
        Tap("b_search");
        Assert.Equal("Searching...", Text("textRecharge"));
        Assert.Matches("^00:0[01]:[0-9][0-9]$", Text("textTime"));

        // the player comes back 20 seconds into the search: the rest of the wait is left
        Data.LocationsController.AddOrModify(1, "true", DateTime.Now.AddSeconds(-20).ToString(), "0", "0", "0");
        // The restart reads the search start written above. The 35–40 seconds left fit a search of
        // about a minute: 60 − 20 = 40, less the seconds the start and the taps run.
        Map(won: 3, path: path);
        Tap("location1");
        Assert.Matches("^00:00:(3[5-9]|40)$", Text("textTime"));

        // the player comes back two minutes later
        Data.LocationsController.AddOrModify(1, "true", DateTime.Now.AddMinutes(-2).ToString(), "0", "0", "0");
        // The search began two minutes ago, so it has ended. The location opens on its own, the
        // portrait reaches round4, and no phase is left on the stack.
        Map(path: path);
        EngineHost.RunSeconds(4);
        Assert.Contains("portrait" + At("round4"), Device.Look());
        Assert.Empty(Base.PhasesStack);
        Data.LocationsController.GetLocationInList(1, l => Assert.Equal(LocationStates.Opened, l.state._locationState));
    }

    [Fact]
    public void APreLevelBoosterIsBoughtForCoinsAndMarkedOnTheLevelDetails()
    {
        // With 15 coins, booster 2 leaves 5, so it costs 10. It is marked done and its number
        // joins Base.boosterlev. Booster 1 then costs more than the 5 left, so the store opens
        // instead.
        Map(coins: 15);
        Tap("round1");
        Tap("booster_lev_2(Clone)");
        Tap("b_buy");
        Assert.Equal(5, Data.CoinsController.coins);
        Assert.Contains("bb_done @", Device.Look());
        Assert.Equal(new[] { 2 }, Base.boosterlev);
        Tap("booster_lev_1(Clone)");
        Tap("b_buy"); // short of coins: the store
        Assert.NotNull(GameObject.Find("map_m_store(Clone)"));
    }

    [Fact]
    public void WithoutEnergyPlayOpensTheEnergyMenuWhereCoinsRefillIt()
    {
        Map(coins: 10);
        Data.EnergyController.energy = 0;
        Tap("round1");
        Tap("b_play");
        Tap("b_close"); // the energy menu
        // Two HUDs have a b_map_plus; the store test taps the coins one by name. The energy one is
        // reached here by its screen point.
        Vector3 plus = Camera.main.WorldToScreenPoint(Base.getChildObjectByName(GameObject.Find("HudMapEnergy"), "b_map_plus").transform.position);
        Device.Command("tap " + (int)plus.x + " " + (int)plus.y);
        EngineHost.RunSeconds(1);
        // 10 coins buy the energy back up to 5 lives.
        Tap("b_buy");
        Assert.NotNull(GameObject.Find("map_m_energyadded(Clone)"));
        Assert.Equal(5, Data.EnergyController.energy);
        Assert.Equal(0, Data.CoinsController.coins);
        Tap("b_continue");
        Assert.Equal("5", Text("textEnergy"));
        Assert.Equal(Phases.WaitUser, Base.GamePhase);
    }

    [Fact]
    public void EveryMenuOfTheHudOpensAndClosesAgain()
    {
        Map();
        Tap("b_settings");
        Tap("b_sound_off");
        Tap("b_music_off");
        // Each switch turned off shows a red line, and both states read 0.
        Assert.Equal(2, Device.Look().Split('\n').Count(l => l.StartsWith("bb_redline")));
        Assert.Equal(0, Data.GetSoundState() + Data.GetMusicState());
        Tap("b_close");
        Tap("b_settings");
        Tap("fb_b_disconnect"); // sign-in is not available here
        Tap("b_ok");
        foreach (string button in new[] { "b_mail", "b_sendlives", "b_invitefriends" })
        {
            Tap(button);
            Assert.Contains("_off(Clone) @", Device.Look());
            Tap("b_close");
        }
        // A queued phase opens the rate-us menu. After b_rateus the map waits for the user again,
        // with nothing left in the middle of the 720 × 1280 screen.
        Base.TasksPhasesQueue.Enqueue(Phases.OpenRateUsOn);
        EngineHost.RunSeconds(1);
        Tap("b_rateus");
        Assert.Equal(Phases.WaitUser, Base.GamePhase);
        Assert.DoesNotContain("(Clone) @ 360,640", Device.Look());

        Tap("b_settings");
        Tap("b_mainmenu");
        Assert.Equal("Load", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheStoreAsksForThePurchaseAndOnlyAPaidOneAddsItsCoins()
    {
        Map();
        Tap("b_map_plus");
        // An unpaid purchase closes the store without coins, and the map waits for the user again.
        Tap("b_buy1");
        Assert.Null(GameObject.Find("map_m_store(Clone)"));
        Assert.Equal(0, Data.CoinsController.coins);
        Assert.Equal(Phases.WaitUser, Base.GamePhase);

        PurchaseService.pays = true;
        // The second pack adds 300 coins only while purchases pay. The finally clears pays even if
        // a tap throws.
        try { Tap("b_map_plus"); Tap("b_buy2"); } finally { PurchaseService.pays = false; }
        Assert.Equal(300, Data.CoinsController.coins);
        Assert.Equal("You got 300", Text("text_earned"));
        Tap("b_ok");
        Assert.Equal("300", Text("textCoins"));
        Assert.Equal(Phases.WaitUser, Base.GamePhase);
    }
}
