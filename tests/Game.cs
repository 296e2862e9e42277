// Starts the example as the program does, on a fresh folder of player files.
using System;
using System.IO;
using UnityEngine;

public static class Game
{
    public static string Start(string dataPath = null)
    {
        dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "scm-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("RANDOM_SEED", "1");
        Device.Start();
        return dataPath;
    }
}
