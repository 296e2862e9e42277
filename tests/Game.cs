// Starts the example as the program does, on a fresh folder of player files, with the game's
// statics as a new process has them; keeps what the game prints.
using System;
using System.IO;
using UnityEngine;

public static class Game
{
    public static StringWriter Output;

    public static string Start(string dataPath = null)
    {
        // A fresh folder per call keeps tests from sharing saves. Passing an earlier path restarts
        // on those same files, like relaunching the game.
        dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "scm-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("RANDOM_SEED", "1");
        Output = new StringWriter();
        // Each start swaps Console to a new writer, so Output holds only what the game printed
        // since this start.
        Console.SetOut(Output);
        // Statics outlive a start within one test process. They are reset to what a new process
        // has, so one test's phases, rounds or touch handlers do not leak into the next.
        Base.GamePhase = Phases.None;
        Base.SubGamePhase = SubPhases.None;
        Base.PhasesStack.Clear();
        Base.TasksPhasesQueue.Clear();
        Base.boosterlev.Clear();
        Base.curRound = 0;
        BaseController._touchMethodList.Clear();
        BaseController.WindowHierarchy = new WindowHierarchy();
        Device.Start();
        return dataPath;
    }

    // starts the game and taps Play: the map of the Menu scene
    public static string StartOnMap(string dataPath = null)
    {
        // The two seconds let the Menu scene load before the caller looks at the map.
        dataPath = Start(dataPath);
        Device.Command("tap b_play");
        EngineHost.RunSeconds(2);
        return dataPath;
    }
}
