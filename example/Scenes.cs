// The scenes and prefabs that were made in Unity's editor, built in code with the objects, names,
// tags, colliders and components that the game looks up (shared/GAPS.md §5).
using System;
using System.Collections.Generic;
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
        MapScene.Atlases();
    }

    static void Load()
    {
        Build.Add<CameraControllerLoad>(Camera(5.62f));
        Kept();
        Common();
        Build.Sprite("LoadScene", null, 0, 0, 1);
        Build.Sprite("logo_landscape", null, 0, 2.5f, 0.5f);
        Build.Sprite("logo_portrait", null, 0, 2.5f, 0.5f);
        GameObject hud = Build.Obj("HudLoad", null, 0, -3, -1);
        Build.Add<HudLoad>(hud);
        PivotButton(hud, "b_play", 0, 0);
        GameObject connect = PivotButton(hud, "b_connect", 0, 1.5f);
        Build.Text("text", connect, "Connect", 0.3f, 0);
        Build.Sprite("b_facebook", connect);
        Build.Sprite("bb_fblogo", connect, -0.8f, 0);
    }

    static void Menu()
    {
        GameObject cam = Camera(5.68f);
        Common();
        MapScene.Build(cam);
    }

    static void Round()
    {
        GameObject cam = Camera(6.4f);
        Build.Add<CameraControllerRound>(cam, c => { c.widthField = 720; c.heightField = 1280; });
        Common();
        RoundScene.Build();
    }

    // the objects kept across scenes (DontDestroyOnLoad): made in "Load", a second copy destroys itself
    static void Kept()
    {
        Build.Add<DataController>(Build.Obj("DataController"), d =>
        {
            d.PHPFolderOnServer = ServerFolder;
            d.SyncLogo = Build.Prefab("Sync", p =>
            {
                Build.Sprite("Logo", p); Build.Sprite("SyncOk", p).SetActive(false); Build.Sprite("SyncFail", p).SetActive(false);
                Build.Add<Animator>(Build.Sprite("Grabber", p));
                Build.Add<Sync>(p);
            });
        });
        Build.Add<ScenesCommutator>(Build.Obj("ScenesCommutator"));
        Build.Add<AnalyticsController>(Build.Obj("AnalyticsController"));
        Build.Add<AdsController>(Build.Obj("AdsController"), a => a.AdsUnity = true);
    }

    // in every scene: GameController with its sounds and prefabs, InterfaceController with its menus,
    // the input core and the store
    static void Common()
    {
        GameObject gameObj = Build.Obj("GameController");
        foreach (string sound in new[] { "music_map", "music_round", "music_round_boss", "sound_buttonPressed", "sound_buttonRelesed", "coinsDrop" })
            Build.Add<AudioSource>(Build.Obj(sound, gameObj), a => a.loop = sound.StartsWith("music"));
        GameController gc = Build.Add<GameController>(gameObj);
        gc.animOnButtonPressed = Build.Clip("button_pressed", 0.1f);
        gc.animOnButtonRelesed = Build.Clip("button_relesed", 0.1f);
        gc.ButtonAnimOnStart = Build.Clip("button_hint", 0.5f);
        gc.menuAnimationRefferences = MenuAnimations();
        gc.locations = MapScene.Locations();
        gc.chests = MapScene.Chests();
        RoundScene.Fill(gc);
        MapScene.Levels(gc);
        Menus.Fill(Build.Add<InterfaceController>(Build.Obj("InterfaceController")));
        Build.Add<BaseController>(Build.Obj("BaseController"));
        Build.Add<StoreController>(Build.Obj("StoreController"));
        foreach (string sound in new[] { "sound_chipfall", "sound_gunshot", "sound_cross", "sound_icecrack", "sound_plus", "sound_rainbow", "sound_hardcrack",
            "sound_wallcrack", "sound_bossrage", "sound_bosshit", "sound_bossstomp", "sound_bossbawl", "sound_catsit" })
            Build.Add<AudioSource>(Build.Obj(sound));
    }

    // the menus' in and out clips: the window comes from the left to its place in front of the scene
    static List<MenuAnimationStruct> MenuAnimations()
    {
        List<MenuAnimationStruct> list = new List<MenuAnimationStruct>();
        foreach (UseMenuAnimation kind in Enum.GetValues(typeof(UseMenuAnimation)))
        {
            AnimationClip inClip = Build.Clip("menu_in_" + kind, 0.3f), outClip = Build.Clip("menu_out_" + kind, 0.3f);
            inClip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, -8, 0.3f, 0));
            inClip.SetCurve("", typeof(Transform), "localPosition.z", AnimationCurve.Linear(0, -3, 0.3f, -3));
            outClip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, 0, 0.3f, 8));
            MenuAnimationStruct s = new MenuAnimationStruct { _EnumAnim = kind };
            s._animIn._anim = inClip; s._animIn._nameAnim = inClip.name;
            s._animOut._anim = outClip; s._animOut._nameAnim = outClip.name;
            list.Add(s);
        }
        return list;
    }

    // a button whose press plays the pivot's animation; its event ClickAnimEnd tells the parent
    public static GameObject PivotButton(GameObject parent, string name, float x, float y)
    {
        GameObject pivot = Build.Sprite(name + "_pivot", parent, x, y);
        AnimationClip click = Build.Clip(name + "_click", 0.3f, "ClickAnimEnd");
        Build.Add<Animator>(pivot).AddState("StateButton", 1, click);
        Build.Add<MenuButton>(pivot).parentMenu = parent;
        Build.Button(name, pivot, 0, 0, -0.1f, 2.5f, 1f);
        return pivot;
    }

    static GameObject Camera(float size)
    {
        GameObject go = Build.Obj("Main Camera", null, 0, 0, -10);
        go.tag = "MainCamera";
        Build.Add<Camera>(go, cam => { cam.orthographic = true; cam.orthographicSize = size; });
        return go;
    }
}
