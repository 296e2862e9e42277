// The host's part (Unity's own part, not the game's): the scenes and prefabs made in the editor are
// built in code (Scenes.cs), the player loop runs on the game clock, and standard input is the device.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Device.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Device.Command(line)) break;
    }
}
