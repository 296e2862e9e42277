// The "Menu" scene: the map with its rounds, locations, chests and HUD (shared/GAPS.md §5, §4 "Map").
// The map is 6.4 units wide (CameraControllerMap.widthMap 640: orthographicSize 5.69 at 720x1280) and
// runs upwards from "map_begin"; the rounds wind up it, a door before each location's first round.
using System;
using System.Linq;
using UnityEngine;
using B = Build; // the builders (MapScene.Build is the scene's own)

public static class MapScene
{
    const float Half = 5.69f, FirstY = -4.3f, Step = 1.35f, DoorGap = 1.2f;
    static readonly float[] Xs = { -1.4f, 0f, 1.4f, 0f };

    // GameController.locations: locked parts of the map, each behind a door before its startRound (three keys: a search
    // timer of hoursUnlock:minutesUnlock, coins or friends). Rounds 1-3 are open from the start: a location at round 1
    // would put the sun and the portrait on its door and open the location menu without a number (MapLocation.cs:92).
    public static Location[] Locations()
    {
        return new[] { new Location { number = 1, startRound = 4, minutesUnlock = 1 }, new Location { number = 2, startRound = 8, hoursUnlock = 1 } };
    }

    // GameController.rounds: the example's levels (RoundScene.Fill), then plain copies of level 1 up to the round after the
    // last door, so that each location has its rounds; a level without pre-level boosters gets the three of the level
    // details (BoosterLev: a tap opens its buy menu, "bb_done" marks it bought)
    public static void Levels(GameController gc)
    {
        while (gc.rounds.Length <= Locations().Max(l => l.startRound)) gc.rounds = gc.rounds.Concat(new[] { gc.rounds[0] }).ToArray();
        GameObject[] boosters = new GameObject[3];
        for (int i = 0; i < boosters.Length; i++)
            boosters[i] = B.Prefab("booster_lev_" + (i + 1), p =>
            {
                B.Add<SpriteRenderer>(p, s => s.sprite = new Sprite(p.name));
                B.Add<BoxCollider>(p, c => c.size = new Vector3(1, 1, 0.2f));
                B.Add<BoosterLev>(p).numbooster = i + 1;
                B.Sprite("bb_done", p, 0.3f, -0.3f, -0.05f).GetComponent<SpriteRenderer>().enabled = false;
            });
        foreach (GameObject r in gc.rounds)
            if (r.GetComponent<Round>().boosters_lev.Length == 0) r.GetComponent<Round>().boosters_lev = boosters;
    }

    // GameController.chests: opened on the way to startRound, then the chest menu chestBoosterMenu[number - 1]
    public static Chest[] Chests() { return new[] { new Chest { number = 1, startRound = 3 } }; }

    // the sprites that the code picks from atlases by name, and the round backgrounds
    public static void Atlases()
    {
        Atlas("atlas_menu02", "map_round_on", "map_round_off", "map_round_active", "map_door", "fb_heart_off", "bb_done", "bb_plus");
        Atlas("atlas_menu03", "map_round_on_boss", "map_round_off_boss", "map_round_active_boss", "hud_cloud_boss", "great", "awesome", "fb_frame_gold");
        Atlas("atlas_animations", "chest_open", "button_middle_off");
        for (int i = 1; i <= 3; i++) Resources.Register("level" + i, new Sprite("level" + i));
    }
    static void Atlas(string path, params string[] names) { Resources.Register(path, names.Select(n => new Sprite(n)).ToArray()); }

    // the default clip of a star or a key: it grows from the scale 0 that the code sets before playing it
    static AnimationClip Show(string name)
    {
        AnimationClip clip = B.Clip(name, 0.6f);
        foreach (string axis in new[] { "x", "y", "z" }) clip.SetCurve("", typeof(Transform), "localScale." + axis, AnimationCurve.Linear(0, 0, 0.6f, 1));
        return clip;
    }

    public static void Build(GameObject camera)
    {
        Atlases();
        GameController gc = GameObject.Find("GameController").GetComponent<GameController>();
        Location[] locations = gc.locations ?? new Location[0];
        Chest[] chests = gc.chests ?? new Chest[0];
        int rounds = gc.rounds == null ? 0 : gc.rounds.Length;
        Func<int, float> y = i => FirstY + (i - 1) * Step + DoorGap * locations.Count(l => l.startRound > 1 && l.startRound <= i);
        Func<int, float> x = i => Xs[(i + 3) % Xs.Length];
        int last = Math.Max(rounds, Math.Max(locations.Select(l => l.startRound).DefaultIfEmpty(0).Max(), chests.Select(c => c.startRound).DefaultIfEmpty(0).Max()));
        float top = Math.Max(y(last) + 1.6f, Half);

        B.Add<CameraControllerMap>(camera, c => { c.direct = mapDirect.Vertical; c.widthMap = 640; });
        GameObject map = B.Obj("Map");
        B.Add<Map>(map);
        B.Obj("map_begin", map, 0, -Half);
        B.Obj("map_end", map, 0, top);
        for (int k = 0; -Half + k * 2 * Half < top; k++) B.Sprite("map_back" + (k + 1), map, 0, k * 2 * Half, 5);

        GameObject list = B.Obj("Rounds", map);
        for (int i = 1; i <= rounds; i++)
        {
            GameObject round = B.Button("round" + i, list, x(i), y(i), 0, 1, 1);
            B.Add<MapRound>(round).numRound = i;
            B.Text("num", round, i.ToString(), 0, -0.1f, -0.05f);
            for (int s = 1; s <= 3; s++)
                B.Clips(B.Sprite("round_star" + s, round, (s - 2) * 0.35f, s == 2 ? 0.55f : 0.45f, -0.05f), Show("round_star_show"));
        }

        foreach (Location l in locations)
        {
            float dy = (y(l.startRound - 1) + y(l.startRound)) / 2, dx = (x(l.startRound - 1) + x(l.startRound)) / 2;
            GameObject loc = l.mapObject = B.Obj("location" + l.number, map, dx, dy, -0.2f);
            loc.AddComponent<BoxCollider>().size = new Vector3(1.6f, 0.9f, 0.2f);
            // Unity's serializer leaves MapLocation.location a blank Location (number 0): it is found by mapObject
            B.Serialized(B.Add<MapLocation>(loc), "location", new Location());
            B.Sprite("door", loc);
            B.Sprite("arc", loc, 0, 0.3f, -0.05f);
            B.Obj("door_pivot", loc, 0, -0.45f);
            for (int k = 1; k <= 3; k++)
            {
                B.Clips(B.Sprite("key_place" + k, loc, (k - 2) * 0.5f, -0.2f, -0.1f), Show("key_place_show"));
                B.Clips(B.Sprite("key" + k, loc, (k - 2) * 0.5f, -0.2f, -0.15f), Show("key_show"));
            }
            GameObject clouds = B.Obj("clouds", loc, 0, 0, -0.6f);
            for (int k = 1; k <= 3; k++)
            {
                GameObject sprite = B.Sprite("sprite", B.Obj("cloud" + k, clouds, x(l.startRound + k - 1) - dx + 0.2f, y(l.startRound + k - 1) - dy));
                B.Add<Animator>(sprite).AddState("State", 1, B.Clip("cloud_out", 0.8f, "CloudOutEnd"));
                B.Add<MapCloud>(sprite);
            }
        }

        foreach (Chest c in chests)
        {
            c.mapObject = B.Obj("chest" + c.number, map, x(c.startRound) > 0 ? -1.6f : 1.6f, (y(c.startRound - 1) + y(c.startRound)) / 2, -0.1f);
            B.Add<MapChest>(c.mapObject);
            B.Add<Animator>(B.Sprite("sprite", c.mapObject));
        }

        // the HUD rides with the camera, in the top row and down the right edge: clear of the rounds' path (|x| < 1.9)
        // and of the menus' buttons (|x| < 1.7, and b_close at 2.6, 4.4); hud_top_right places itself (HudMap posX/posY,
        // % of the view)
        GameObject hud = B.Obj("hud_top_right", camera, 3.2f, Half, 9);
        B.Add<HudMap>(hud, h => { h.posX = 100; h.posY = 100; });
        B.Button("b_settings", hud, -0.45f, -0.4f, 0, 0.6f, 0.6f);
        string[] buttons = { "b_mail", "b_sendlives", "b_invitefriends", "b_watchvideo" };
        for (int k = 0; k < buttons.Length; k++) B.Button(buttons[k], hud, -0.45f, -2.3f - k * 0.8f, 0, 0.7f, 0.7f);
        B.Sprite("mail_num", hud, -0.2f, -2.05f, -0.05f).GetComponent<SpriteRenderer>().enabled = false;
        B.Text("mail_text", hud, "", -0.2f, -2.05f, -0.1f);

        // energy and coins in the top left corner (HudMap at 0%, 100% of the view)
        GameObject left = B.Obj("hud_top_left", camera, -3.2f, Half, 9);
        B.Add<HudMap>(left, h => { h.posX = 0; h.posY = 100; });
        GameObject energy = B.Obj("HudMapEnergy", left, 0.45f, -0.49f);
        B.Add<HudMapEnergy>(energy);
        B.Sprite("hud_energy", energy);
        B.Text("textEnergy", energy, "5", 0, 0, -0.05f);
        B.Text("textTimerEnergy", energy, "Full", 0.6f, 0, -0.05f);
        B.Button("b_map_plus", energy, 1.05f, 0, -0.05f, 0.45f, 0.45f);

        GameObject coins = B.Obj("HudMapCoins", left, 2.2f, -0.49f);
        B.Add<HudMapCoins>(coins);
        B.Sprite("hud_coins", coins);
        B.Text("textCoins", coins, "0", 0.5f, 0, -0.05f);
        B.Button("b_map_plus", coins, 1f, 0, -0.05f, 0.45f, 0.45f);
    }
}
