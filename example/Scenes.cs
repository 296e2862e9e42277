// The scenes and prefabs that were made in Unity's editor, built in code with the objects, names,
// tags, colliders and components that the game looks up (shared/GAPS.md §5).
using System;
using UnityEngine;

public static class Scenes
{
    // a setting of the scene: the game server's folder, pointed at this machine (no server runs here)
    public static string ServerFolder = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:9/PHPforAPP/";

    public static void Register()
    {
        EngineHost.RegisterScene("Load", Load);
        EngineHost.RegisterScene("Menu", Menu);
        EngineHost.RegisterScene("Round", Round);
    }

    static void Load()
    {
        Camera("Main Camera");
        Kept();
    }
    static void Menu() { Camera("Main Camera"); }
    static void Round() { Camera("Main Camera"); }

    // the objects kept across scenes (DontDestroyOnLoad): made in "Load", a second copy destroys itself
    static void Kept()
    {
        GameObject data = Build.Obj("DataController");
        Build.Add<DataController>(data, d => d.PHPFolderOnServer = ServerFolder);
    }

    static GameObject Camera(string name)
    {
        GameObject go = Build.Obj(name, null, 0, 0, -10);
        go.tag = "MainCamera";
        Build.Add<Camera>(go, cam => { cam.orthographic = true; cam.orthographicSize = 6.4f; });
        return go;
    }
}
