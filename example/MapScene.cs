// The "Menu" scene: the map with its rounds, locations, chests and HUD.
using System;
using UnityEngine;

public static class MapScene
{
    public static Location[] Locations() { return new Location[0]; }

    public static void Build(GameObject camera) { }
}
