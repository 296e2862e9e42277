/*
 * Each test starts the game on a fresh temporary folder with Game.Start, changes the data through
 * DataController's stores, then calls Game.Start again with the same folder to stand for a
 * restart, and asserts what is read back. Some tests write a store's file by hand first, either a
 * broken file or energy with an old date. Others reach private methods by reflection. Energy
 * follows the wall clock, so timer checks allow a range rather than an exact value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The player's data on DataController: each store keeps its part in a file under
// persistentDataPath, and a new start reads it back.
public class DataTests
{
    /// <summary>
    /// Read anew at each use, so after a further Game.Start the test reaches the instance current
    /// at that moment.
    /// </summary>
    static DataController Data { get { return DataController.instance; } }

    static void WriteEnergy(string path, int count, TimeSpan ago)
    {
        // The date is written with the current culture's DateTime.ToString. With ago at 20
        // minutes, the file says the energy count was last stamped 20 minutes before now.
        File.WriteAllText(Path.Combine(path, "Energy.xml"),
            "<energy><count>" + count + "</count><date>" + (DateTime.Now - ago).ToString() + "</date></energy>");
    }

    [Fact]
    public void ANewPlayerStartsWithFiveLivesNoCoinsAndNoScores()
    {
        // Without a path, Game.Start makes a new empty folder, so this is a first start. The files
        // checked below already exist afterwards, so the defaults are written at once.
        string path = Game.Start();
        Assert.Equal(5, Data.EnergyController.energy);
        Assert.Equal(0, Data.CoinsController.coins);
        Assert.Empty(Data.ScoresController.scores);
        Assert.Equal(GameController.instance.locations.Length, Data.LocationsController._Locations.Count);
        foreach (string file in new[] { "Energy.xml", "Coins.xml", "Scores.xml", "Locations.xml", "Boosters.xml" })
            Assert.True(File.Exists(Path.Combine(path, file)), file);
    }

    [Fact]
    public void CoinsEarnedAndSpentAreKeptAndTold()
    {
        string path = Game.Start();
        int changes = 0;
        Data.CoinsController.OnCoinsChanged += () => changes++;
        // Each assignment raises OnCoinsChanged once. Adding 30 and then taking 12 gives two
        // events and 18 coins.
        Data.CoinsController.coins += 30;
        Data.CoinsController.coins -= 12;
        Assert.Equal(2, changes);

        Game.Start(path);
        Assert.Equal(18, Data.CoinsController.coins);
    }

    [Fact]
    public void ABrokenCoinsFileLeavesTheGameGoingAndIsWrittenAnewAtTheNextChange()
    {
        string path = Game.Start();
        // The XML is cut short. The restart below must still come up, with 0 coins, and must leave
        // the other stores (energy 5) as they are.
        File.WriteAllText(Path.Combine(path, "Coins.xml"), "<coins><count>");
        Game.Start(path);
        Assert.Equal(0, Data.CoinsController.coins);
        Assert.Equal(5, Data.EnergyController.energy);

        // The change rewrites Coins.xml whole, so the restart reads 10, not the broken text.
        Data.CoinsController.coins += 10;
        Game.Start(path);
        Assert.Equal(10, Data.CoinsController.coins);
    }

    [Fact]
    public void BoostersAreReadAtOnceAndKept()
    {
        string path = Game.Start();
        BoosterClass read = null;
        // Read answers through a callback. The asserts right after it prove that the callback ran
        // before Read returned; otherwise read would still be null. Booster 3 starts with a count
        // of 1.
        Data.BoostersController.Read(3, b => read = b);
        Assert.Equal(3, read.numBooster);
        Assert.Equal(1, read.count);

        // A fixed date whole to the second, so the exact value must survive the write and the
        // read.
        DateTime used = new DateTime(2030, 5, 6, 7, 8, 9);
        Data.BoostersController.Write(new BoosterClass(3, 0, used));
        Game.Start(path);
        Data.BoostersController.Read(3, b => read = b);
        Assert.Equal(0, read.count);
        Assert.Equal(used, read.date);
    }

    [Fact]
    public void ALifeLostIsKeptWithTheTimeOfTheFirstLoss()
    {
        string path = Game.Start();
        // Four lives, the first loss 20 minutes ago. After one more loss the count is 3, and the
        // timer is near 30 − 20 = 10 minutes, not a fresh 30. This shows that the first loss's
        // time is kept.
        WriteEnergy(path, 4, TimeSpan.FromMinutes(20));
        Game.Start(path);
        Data.EnergyController.energy -= 1;

        Game.Start(path);
        Assert.Equal(3, Data.EnergyController.energy);
        Assert.InRange(Data.EnergyController.timer.TotalMinutes, 9, 11);
    }

    [Fact]
    public void ALifeComesBackAfterThirtyMinutes()
    {
        string path = Game.Start();
        // Three lives, the loss 35 minutes ago, so more than the 30 minutes has passed. Within 3
        // seconds of engine time one life comes back (4), and the timer event fires at least
        // twice. The restart then reads 4.
        WriteEnergy(path, 3, TimeSpan.FromMinutes(35));
        Game.Start(path);
        int ticks = 0;
        Data.EnergyController.OnEnergyTimerChanged += () => ticks++;
        EngineHost.RunSeconds(3);
        Assert.Equal(4, Data.EnergyController.energy);
        Assert.True(ticks >= 2);

        Game.Start(path);
        Assert.Equal(4, Data.EnergyController.energy);
    }

    [Fact]
    public void BestScoresAreKeptPerLevel()
    {
        string path = Game.Start();
        // 900 is below 1200, so level 1 keeps 1200. Level 4 is stored although level 3 has no
        // score.
        Data.ScoresController.Add(1, 1200);
        Data.ScoresController.Add(1, 900);
        Data.ScoresController.Add(2, 500);
        Data.ScoresController.Add(4, 700);

        Game.Start(path);
        Assert.Equal(1200, Data.ScoresController.GetScore(1));
        Assert.Equal(500, Data.ScoresController.GetScore(2));
        Assert.Equal(700, Data.ScoresController.GetScore(4));
    }

    [Fact]
    public void ASyncKeepsTheBestScoreOfEachLevel()
    {
        Game.Start();
        // what Sync merges: the local scores with the server's, which leaves out the levels scored 0
        MethodInfo merge = typeof(ScoreData).GetMethod("Compare", BindingFlags.NonPublic | BindingFlags.Instance);
        var local = new List<Score> { new Score(1, 100), new Score(3, 300) };
        var server = new List<Score> { new Score(2, 200), new Score(3, 250) };
        var merged = (List<Score>)merge.Invoke(Data.ScoresController, new object[] { local, server });
        Assert.Equal(new[] { "1:100", "2:200", "3:300" }, merged.Select(s => s.level + ":" + s.score).OrderBy(s => s));
    }

    [Fact]
    public void LocationsAreKept()
    {
        string path = Game.Start();
        // Parsing the text of now drops the fraction of a second. The date read back from the file
        // can then equal it exactly.
        DateTime started = DateTime.Parse(DateTime.Now.ToString());
        Data.LocationsController.AddOrModify(2, "true", started.ToString(), "-1", "0", "0");

        Game.Start(path);
        LocationVar location = null;
        Data.LocationsController.GetLocationInList(2, l => location = l);
        Assert.Equal(LocationStates.Started, location.state._locationState);
        Assert.Equal(started, location.date);
        Assert.Equal("-1", location._key1);
    }

    [Fact]
    public void ANewLocationIsClosedUntil2099OnADeviceOfAnotherCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // th-TH uses the Thai Buddhist calendar, whose years run 543 ahead. The default date must
        // still be 1 January 2099, 13:00 in the Gregorian calendar.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        try
        {
            Assert.Equal(new DateTime(2099, 1, 1, 13, 0, 0), new LocationVar(3).date);
        }
        finally
        {
            // CurrentCulture stays with the running thread, so it is put back even when the assert
            // fails.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ASyncAfterALoginEndsEvenOffline()
    {
        Game.Start();
        // Sync is private and is reached by reflection. The servers do not answer here, yet Coins
        // and Boosters count as synchronised right after the call.
        Assert.NotEqual(StagesOfSynchronization.Sync, Data._stageOfSynchronization);
        // what InterfaceController.OnFBLogin calls after a login (no sign-in is available here)
        MethodInfo login = typeof(DataController).GetMethod("Sync", BindingFlags.NonPublic | BindingFlags.Instance);
        login.Invoke(Data, null);
        Assert.Equal(StagesOfSynchronization.Sync, Data._stageOfSynchronization);
        Assert.True(Data.WhoIsSynchronized.Get("Coins").isSynchronized);
        Assert.True(Data.WhoIsSynchronized.Get("Boosters").isSynchronized);

        // After SecondsToSync plus one second of engine time, the stage is back to LocalData. A
        // second call starts a new sync.
        EngineHost.RunSeconds(Data.SecondsToSync + 1);
        Assert.Equal(StagesOfSynchronization.LocalData, Data._stageOfSynchronization);
        login.Invoke(Data, null);
        Assert.Equal(StagesOfSynchronization.Sync, Data._stageOfSynchronization);
    }
}
