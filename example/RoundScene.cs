// The "Round" scene's own objects and GameController's round prefabs (placeholder until the round lands).
using UnityEngine;

public static class RoundScene
{
    public static void Fill(GameController gc) { }
    public static void Build() { }
}
