/*
 * Sound and music settings persist across a restart on the same save folder, and Settings.xml
 * holds the sound value; the assembly attribute runs all tests one at a time.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SettingsTests
{
    [Fact]
    public void SoundAndMusicAreKeptForTheNextStart()
    {
        string path = Game.Start();
        Assert.Equal(1, DataController.instance.GetSoundState());
        DataController.instance.SetSoundState(0);
        DataController.instance.SetMusicState(0);
        // Off, then on: the last write wins.
        DataController.instance.SetMusicState(1);

        Game.Start(path);
        Assert.Equal(0, DataController.instance.GetSoundState());
        Assert.Equal(1, DataController.instance.GetMusicState());
        Assert.Contains("<sound>0</sound>", File.ReadAllText(Path.Combine(path, "Settings.xml")));
    }
}
