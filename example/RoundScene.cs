// The Round scene's part of Unity's editor (shared/GAPS.md §5): the levels (Round prefabs with their
// plain layout data), the chip and effect prefabs that GameController hands to the round, and the
// Round scene's own HUD objects. Blank placeholder art: a chip shows as a sprite named by its colour.
using System;
using UnityEngine;
using B = Build;

public static class RoundScene
{
    /// <summary>
    /// A colour's index i maps to chip subtype i + 1, so red is subtype 1 and orange is subtype 6.
    /// </summary>
    static readonly string[] Colours = { "red", "yellow", "green", "blue", "violet", "orange" };

    // every round-related prefab field of GameController (Menu reads rounds[], roundsun, booster_lock too)
    public static void Fill(GameController gc)
    {
        // A single particle prefab is shared as the particle, crack, exit, blast or destination
        // object of many chips and obstacles below.
        GameObject particle = B.Prefab("particle", null);
        GameObject[] simple = new GameObject[6];
        GameObject[] tasks = new GameObject[6];
        // Each colour gets a chip and a collect-task of the same subtype. The tasks array is
        // indexed like Colours, so tasks[2] is green.
        for (int i = 0; i < 6; i++)
        {
            simple[i] = Chip<ChipSimple>("chip_" + Colours[i], i + 1, TypeChip.ChipSimple, c => c.particle = particle);
            tasks[i] = Task("task_" + Colours[i], TypeChip.ChipSimple, i + 1);
        }
        gc.cellbacks = new[] { Sprite("cellback_light"), Sprite("cellback_dark") };
        gc.chipsMask = Sprite("chips_mask");
        gc.movesparticle = B.Prefab("movesparticle", go => B.Add<ChipMovesParticle>(go));
        // The bomb splashes are square triggers of side 2.4 and, for the double bomb, 4.
        gc.splashbomb = Splash("splashbomb", 2.4f);
        gc.splashbombdouble = Splash("splashbombdouble", 4f);
        // the cross's splash reaches the walls of its row and column only (below the chips' depth)
        GameObject crossSplash = B.Prefab("cross_splash", go =>
        {
            // Two thin triggers, 13 long and 0.3 thick, one horizontal and one vertical, crossing
            // at the prefab's origin.
            foreach (Vector3 size in new[] { new Vector3(13f, 0.3f, 0.05f), new Vector3(0.3f, 13f, 0.05f) })
            {
                GameObject s = B.Obj("cross_splash", go, 0, 0, -0.25f);
                B.Add<BoxCollider>(s, b => { b.isTrigger = true; b.size = size; });
                // Unity raises trigger messages only when one of the two colliders has a
                // Rigidbody, so each splash part gets one.
                B.Add<Rigidbody>(s);
            }
        });
        GameObject plusParticle = B.Prefab("plus_particle", p =>
        {
            // The plus particle moves at speed 0.4 with acceleration 0.9 and is given the shared
            // particle as its destination prefab.
            B.Add<ChipPlusParticle>(p, q => { q.chipSpeed = 0.4f; q.chipAcelerate = 0.9f; q.particleDestination = particle; });
            B.Sprite("sprite", p);
        });
        GameObject rainbowParticle = B.Prefab("rainbow_particle", p =>
        {
            B.Add<ChipRainbowParticle>(p, q => { q.chipSpeed = 0.4f; q.chipAcelerate = 0.9f; });
            B.Sprite("sprite", p);
        });
        // Order matters: the levels below refer to bonusLayer[0] as the cross, [1] as the plus and
        // [2] as the rainbow.
        gc.bonusLayer = new[]
        {
            Tile("bonus_cross", TypeChip.ChipCross, go => B.Add<ChipCross>(go, c => c.splash = crossSplash)),
            Tile("bonus_plus", TypeChip.ChipPlus, go => B.Add<ChipPlus>(go, c => c.particle = plusParticle)),
            Tile("bonus_rainbow", TypeChip.ChipRainbow, go => B.Add<ChipRainbow>(go, c => c.particle = rainbowParticle)),
        };
        // The cracked walls are made first with no next stage, so the full walls can name them as
        // chipnext. A hit full wall therefore has a cracked one to follow it. Horizontal walls are
        // 0.8 x 0.1; vertical walls are 0.1 x 0.8.
        gc.wallH_crack = Wall("wallH_crack", null, 0.8f, 0.1f);
        gc.wallV_crack = Wall("wallV_crack", null, 0.1f, 0.8f);
        gc.wallH_full = Wall("wallH_full", gc.wallH_crack, 0.8f, 0.1f);
        gc.wallV_full = Wall("wallV_full", gc.wallV_crack, 0.1f, 0.8f);
        gc.combo_count_chip_text = B.Prefab("combo_count_chip_text", go =>
        {
            B.Add<ComboCountChips>(go);
            GameObject fade = B.Obj("textFade", go);
            B.Add<TextFade>(fade);
            B.Text("text", fade, "");
        });
        gc.combo_text = B.Prefab("combo_text", go => { B.Add<ComboText>(go); B.Sprite("fantastic", go); });
        gc.nomatches_text = FadeText("nomatches_text", "No matches");
        gc.maniatime_text = FadeText("maniatime_text", "Mania time");
        gc.task_count_complete_text = B.Prefab("task_count_complete_text", go => B.Text("text", go, ""));
        gc.task_count_failed_text = B.Prefab("task_count_failed_text", go => B.Text("text", go, ""));
        // The lock carries a Booster component that starts disabled.
        gc.booster_lock = B.Prefab("booster_lock", go => { B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite(go.name)); B.Add<Booster>(go, b => b.enabled = false); });
        gc.roundsun = Sprite("roundsun");
        gc.transporter = B.Prefab("transporter", go => B.Add<Transporter>(go));
        gc.lines = new GameObject[6];
        gc.vdin = new GameObject[6];
        gc.hdin = new GameObject[6];
        gc.bomb = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // The counter is copied into n because the lambda captures the variable itself, and a
            // for loop's counter is one variable shared by all iterations.
            int n = i;
            gc.lines[i] = B.Prefab("line_" + Colours[i], go => { B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite(go.name)); B.Add<ChipLine>(go, l => l.subtypeChip = n + 1); });
            // a rocket flies down (v) or left (h) with its tail over the rest of its line
            gc.vdin[i] = Chip<ChipVDin>("vdin_" + Colours[i], i + 1, TypeChip.ChipVDin, c => { c.particle = particle; c.splash = Splash("tail_splash_v", 0.4f, 7f, 0, 3.5f); });
            // The horizontal tail is 7 x 0.4, centred at x 3.5, so it spans x 0 to 7.
            gc.hdin[i] = Chip<ChipHDin>("hdin_" + Colours[i], i + 1, TypeChip.ChipHDin, c => { c.particle = particle; c.splash = Splash("tail_splash_h", 7f, 0.4f, 3.5f, 0); });
            // Every bomb shares gc.splashbomb, which must already be assigned above.
            gc.bomb[i] = Chip<ChipBomb>("bomb_" + Colours[i], i + 1, TypeChip.ChipBomb, c => { c.particle = particle; c.splash = gc.splashbomb; });
        }
        // The sandwich's subtype 7 lies past the six colours. It uses the rainbow particle as its
        // special particle.
        gc.sandwich = Chip<ChipSandwich>("sandwich", 7, TypeChip.ChipSandwich, c => { c.particle = particle; c.particleSandwich = rainbowParticle; });
        // Crystals, like bottles, have subtype 0: they match no colour.
        gc.crystal = Chip<ChipCrystal>("crystal", 0, TypeChip.ChipCrystal, c => c.particle = particle);
        // The stone is built by hand instead of through Chip. It has a 0.7 trigger but no
        // Rigidbody, hint clips or isMovableChip.
        gc.stone = B.Prefab("stone", go =>
        {
            B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite("stone"));
            B.Add<ChipBehaviour>(go, b => b.typeChip = TypeChip.ChipStone);
            B.Add<ChipStone>(go);
            B.Add<BoxCollider>(go, b => { b.isTrigger = true; b.size = new Vector3(0.7f, 0.7f, 0.2f); });
            B.Sprite("in_stone", go);
            GameObject outStone = B.Obj("out_stone", go);
            B.Add<Animator>(outStone);
            // The piece's renderer starts hidden.
            B.Add<SpriteRenderer>(B.Obj("piece", outStone), s => s.enabled = false);
        });
        // The four target sprites are in the order stone, hard, bottle, ice.
        gc.targetbooster4 = new[] { Sprite("target_stone"), Sprite("target_hard"), Sprite("target_bottle"), Sprite("target_ice") };
        gc.backlight = Sprite("backlight");
        gc.arrow = Sprite("arrow");
        GameObject ice = B.Prefab("ice", go =>
        {
            B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite("ice"));
            B.Add<ChipBehaviour>(go, b => b.typeChip = TypeChip.ChipIce);
            B.Add<ChipIce>(go, c => c.crackparticle = particle);
        });
        // the obstacles: hard in two stages, wood and bamboo (two stages) under the chips, a bottle,
        // a wrapped red chip, a cannon shooting right, the crystal's task
        GameObject hard2 = Obstacle<ChipHard>("hard_2", TypeChip.ChipHard, c => c.subtypeChip = 2);
        // hard_2 is built first so the first stage can name it as chipnext. The hard obstacle goes
        // from subtype 1 to subtype 2.
        GameObject hard = Obstacle<ChipHard>("hard", TypeChip.ChipHard, c => { c.subtypeChip = 1; c.chipnext = hard2; c.crackparticle = particle; });
        GameObject wood = Obstacle<ChipWood>("wood", TypeChip.ChipWood, c => c.chipexit = particle);
        // The second bamboo stage has an empty set callback, so it keeps its defaults and names no
        // next stage.
        GameObject bamboo = Obstacle<ChipBamboo>("bamboo", TypeChip.ChipBamboo, c => c.chipnext = Obstacle<ChipBamboo>("bamboo_2", TypeChip.ChipBamboo, d => { }));
        // The bottle goes through Chip, so unlike the obstacles it is movable and has a Rigidbody.
        // c.gameObject is the prefab root, since set runs inside Build.Add on it.
        GameObject bottle = Chip<ChipBottle>("bottle", 0, TypeChip.ChipBottle, c =>
        {
            GameObject outBottle = B.Obj("out_bottle", c.gameObject);
            B.Add<Animator>(outBottle);
            B.Add<SpriteRenderer>(B.Obj("piece", outBottle), r => r.enabled = false);
        });
        // The red wrap turns into the plain red chip simple[0].
        GameObject wrap = Chip<ChipWrap>("wrap_red", 1, TypeChip.ChipWrap, c => { c.chipnext = simple[0]; c.particle = particle; });
        GameObject bullet = B.Prefab("bullet", go =>
        {
            B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite("bullet"));
            B.Add<BoxCollider>(go, b => { b.isTrigger = true; b.size = new Vector3(0.3f, 0.3f, 0.2f); });
            B.Add<Rigidbody>(go);
            B.Add<ChipBullet>(go, b => b.blastparticle = particle);
        });
        // The cannon fires the bullet prefab toward CellRight.
        GameObject cannon = Obstacle<ChipCannon>("cannon", TypeChip.ChipCannon, c => { c.bullet = bullet; c.direct = CellDirect.CellRight; });
        GameObject crystalTask = Task("task_crystal", TypeChip.ChipCrystal, 0);

        // n is copied per iteration for the same capture reason as above, so boosters 1 to 6 keep
        // their own numbers.
        GameObject[] boosters = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            int n = i + 1;
            boosters[i] = B.Prefab("booster_" + n, go =>
            {
                B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite(go.name));
                B.Add<BoxCollider>(go, b => b.size = new Vector3(0.8f, 0.8f, 0.2f));
                B.Add<Booster>(go, b => b.numbooster = n);
                B.Text("text", go, "", 0.3f, -0.3f);
                B.Clips(go, B.Clip("hint_loop_boosterPlusFive", 1f));
            });
        }

        // level 1: four colours, collect red and yellow; level 2: walls, a gap, ice and stones
        GameObject[] four = { simple[0], simple[1], simple[2], simple[3] };
        // This replaces gc.rounds with five levels. The arguments after the name are columns, rows
        // and moves: round1 has 7 columns, 8 rows and 10 moves.
        gc.rounds = new[]
        {
            Level("round1", 7, 8, 10, four, boosters, new[] { Goal(tasks[0], 8), Goal(tasks[1], 8) }, r => B.Add<FirstRound>(B.Sprite("first_round", r.gameObject, 0, -4.2f, -3))),
            Level("round2", 8, 8, 16, new[] { simple[0], simple[1], simple[2], simple[3], simple[4] }, boosters, new[] { Goal(tasks[2], 20), Goal(tasks[3], 20) }, r =>
            {
                r.layout = new[] { "........", "........", "........", "...  ...", "........", "........", "........", "........" };
                r.walls = new[] { new Wall { cell1 = 35, cell2 = 43 }, new Wall { cell1 = 36, cell2 = 44 } };
                r.objects = new[]
                {
                    new CellObject { cell = 49, layer = 1, chip = gc.stone }, new CellObject { cell = 54, layer = 1, chip = gc.stone },
                    new CellObject { cell = 58, layer = 2, chip = ice }, new CellObject { cell = 61, layer = 2, chip = ice },
                    new CellObject { cell = 9, layer = 0, chip = gc.bonusLayer[0] }, new CellObject { cell = 51, layer = 0, chip = gc.bonusLayer[0] },
                    new CellObject { cell = 16, layer = 1, chip = cannon },
                };
                // The row 6 string is replaced after the array literal, so the level holds
                // "..111..." there, not the plain dots written above.
                r.layout[6] = "..111...";
            }),
            // level 3: chains of 4, 5 and 8 (rows 1, 3, 5); a sandwich, a rocket and two bombs to collect; plus and rainbow tiles
            Level("round3", 8, 8, 30, four, boosters, new[] { Goal(tasks[2], 60), Goal(tasks[3], 60) }, r =>
            {
                r.layout = new[] { "11.43434", "11112222", "34343434", "11111343", "43434343", "22222222", "3..43434", "11.34343" };
                r.objects = new[]
                {
                    new CellObject { cell = 2, layer = 1, chip = gc.sandwich }, new CellObject { cell = 58, layer = 1, chip = gc.hdin[0] },
                    new CellObject { cell = 49, layer = 1, chip = gc.bomb[2] }, new CellObject { cell = 50, layer = 1, chip = gc.bomb[2] },
                    new CellObject { cell = 33, layer = 0, chip = gc.bonusLayer[1] }, new CellObject { cell = 34, layer = 0, chip = gc.bonusLayer[2] },
                };
            }),
            // level 4, crystals: one to bring down to the exit below it; a wrap, hard, wood, bamboo, a bottle
            Level("round4", 8, 8, 12, four, boosters, new[] { Goal(crystalTask, 1) }, r =>
            {
                // typround overrides the Simple type that Level sets before calling set.
                r.typround = RoundType.Crystal;
                r.layout = new[] { ".11.3222", "1.34.224", "34343434", "43434343", "34343434", "43434343", "343.3434", "344v4434" };
                r.objects = new[]
                {
                    new CellObject { cell = 0, layer = 1, chip = wrap }, new CellObject { cell = 7, layer = 1, chip = hard },
                    new CellObject { cell = 51, layer = 1, chip = gc.crystal }, new CellObject { cell = 47, layer = 1, chip = bottle },
                    new CellObject { cell = 60, layer = 0, chip = wood }, new CellObject { cell = 61, layer = 0, chip = wood },
                    new CellObject { cell = 62, layer = 0, chip = bamboo }, new CellObject { cell = 59, layer = 1, chip = simple[3] },
                };
            }),
            // level 5, the dragon: its life is the tasks; it throws ice first, then hard chips
            Level("round5", 7, 8, 25, four, boosters, new[] { Goal(tasks[0], 6), Goal(tasks[1], 6) }, r =>
            {
                r.typround = RoundType.Boss;
                // bossThrowsSet holds one throw of two ice prefabs. bossThrowsRand holds one throw
                // of a single hard chip.
                r.bossThrowsSet = new[] { new BossThrow { chips = new[] { ice, ice } } };
                r.bossThrowsRand = new[] { new BossThrow { chips = new[] { hard } } };
            }),
        };
    }

    // the Round scene's own HUD objects (the lead's Scenes.Round adds the camera and the common objects)
    public static void Build()
    {
        // A single sparkles prefab fills both private HudMoves fields. Build.Serialized throws if
        // either field name is missing.
        GameObject sparkles = Sprite("sparkles");
        GameObject moves = B.Obj("Hud_moves", null, 0, 0, -1);
        HudMoves hudMoves = B.Add<HudMoves>(moves);
        B.Serialized(hudMoves, "sparklesOnMoves", sparkles);
        B.Serialized(hudMoves, "sparklesOnBooster", sparkles);
        GameObject portrait = B.Obj("hud_moves_portrait", moves, -3.6f, 6.4f);
        GameObject pivot = B.Obj("textPivot", portrait, 0.8f, -0.8f);
        B.Clips(pivot, B.Clip("hint_loop", 1f));
        B.Text("text", pivot, "0");
        foreach (string orient in new[] { "portrait", "landscape" })
        {
            GameObject cloud = B.Obj("hud_cloud_character_" + orient, moves, 2.6f, 5.6f);
            // Only the landscape cloud parts are moved, 3.6 right of the cloud's origin.
            float x = orient == "landscape" ? 3.6f : 0; // landscape: right of the tasks
            B.Sprite("cloud", cloud, x);
            B.Sprite("boss_life", cloud, x);
            B.Text("boss_life_text", cloud, "", x);
        }
        // The cat gets a tappable sit prefab with a collider and its own script, plus plain sprite
        // prefabs for stomping and jumping.
        B.Add<CharacterCatCloud>(B.Obj("cat", moves), c => { c.cat_sit = B.Prefab("cat_sit", go => { B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite("cat_sit")); B.Add<BoxCollider>(go); B.Add<CharacterCatSit>(go); }); c.cat_stomp = Sprite("cat_stomp"); c.cat_jump = Sprite("cat_jump"); });
        B.Add<CharacterDragonCloud>(B.Obj("dragon", moves), d =>
        {
            d.dragon_idle = Dragon("dragon_idle", 1f); d.dragon_stomp = Dragon("dragon_stomp", 1f); d.dragon_stun = Dragon("dragon_stun", 1f);
            d.dragon_rage = Dragon("dragon_rage", 1f);
            // The hit clip fires DragonHit halfway through and DragonHitEnd at its end, 1 s in.
            d.dragon_hit = Dragon("dragon_hit", 1f, new AnimationEvent(0.5f, "DragonHit"), new AnimationEvent(1f, "DragonHitEnd"));
            d.dragon_surprise = Dragon("dragon_surprise", 0.6f, new AnimationEvent(0.6f, "DragonSurpriseEnd"));
        });
        GameObject scores = B.Obj("ScoresPivot", moves, -2.8f, 4.8f);
        B.Text("scorestext", scores, "0");
        // The stars sit at x -2.6, -2.0 and -1.4, each with a starmask child.
        for (int i = 1; i <= 3; i++)
            B.Sprite("starmask", B.Sprite("star" + i, moves, -3.2f + 0.6f * i, 4.3f));

        GameObject target = B.Obj("Hud_target", null, 0, 0, -1);
        // HudTarget starts with an empty task array instead of null.
        B.Add<HudTarget>(target, h => { h.tasks = new GameObject[0]; h.starparticle = Sprite("starparticle"); });
        foreach (string orient in new[] { "portrait", "landscape" })
        {
            GameObject hud = B.Obj("hud_target_" + orient, target, 0, 6.4f);
            GameObject pivots = B.Obj("tasks_" + orient, hud);
            // Portrait task pivots run along a row at y -0.9 with x = (i - (n - 1) / 2) * 1.2.
            // Landscape pivots stack downward at x 1.2; for n = 3 their y values are 1.2, 0 and
            // -1.2.
            for (int n = 1; n <= 4; n++)
                for (int i = 0; i < n; i++)
                    if (orient == "portrait") B.Obj("task" + n + "_" + i, pivots, (i - (n - 1) / 2f) * 1.2f, -0.9f);
                    else B.Obj("task" + n + "_" + i, pivots, 1.2f, ((n - 1) / 2f - i) * 1.2f); // a column by the left edge
        }

        GameObject boosters = B.Obj("Hud_boosters", null, 0, 0, -1);
        B.Add<HudBosters>(boosters, h => { h.taptosetPortrait = Sprite("taptoset"); h.taptosetLandscape = Sprite("taptoset"); });
        foreach (string orient in new[] { "portrait", "landscape" })
        {
            GameObject hud = B.Obj("hud_boosters_" + orient, boosters, 0, -6.4f);
            bool landscape = orient == "landscape"; // landscape: a column by the right edge, hidden to the right
            // The hidden copy is offset 2 to the right in landscape and 2 down in portrait.
            GameObject hide = B.Obj("hud_boosters_" + orient + "_hide", hud, landscape ? 2f : 0, landscape ? 0 : -2f);
            // The same pivots are made under both the shown and the hidden object, so each pivot
            // has a twin at the hidden offset.
            foreach (GameObject g in new[] { hud, hide })
            {
                B.Obj("pivot_pause", g, landscape ? -0.9f : -3.1f, landscape ? -3.6f : 0.6f);
                for (int i = 1; i <= 6; i++)
                    B.Obj("pivot_booster_" + i, g, landscape ? -0.9f : -2.9f + 0.9f * i, landscape ? 3.6f - 0.9f * i : 0.6f);
                B.Obj("pivot_taptoset", g, landscape ? -2.4f : 0, landscape ? 0 : 1.6f);
            }
        }
        B.Button("b_pause", boosters, -3.1f, -5.8f, 0, 0.8f, 0.8f);
        B.Sprite("round_hud_cloud", boosters);

        GameObject coins = B.Obj("HudRoundEnergyAndCoins", null, 0, 0, -1);
        B.Add<HudRoundEnergyAndCoins>(coins);
        GameObject panel = B.Obj("hud_coins", coins);
        // The show clip moves the panel from y 0 to -1.2 in 0.3 s, and the hide clip moves it
        // back. coinsShow is listed first, so Build.Clips makes it the default.
        AnimationClip coinsShow = B.Clip("HudCoinsShow", 0.3f), coinsHide = B.Clip("HudCoinsHide", 0.3f);
        coinsShow.SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, 0, 0.3f, -1.2f)); // down from above the view
        coinsHide.SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, -1.2f, 0.3f, 0));
        B.Clips(panel, coinsShow, coinsHide);
        B.Add<HudMapCoins>(panel);
        B.Text("textCoins", panel, "0");
        B.Button("b_map_plus", panel, 1f, 0, 0, 0.6f, 0.6f);

        // the background hangs from the top of the camera, behind the board
        GameObject background = B.Obj("RoundBackground", null, 0, 0, 10);
        B.Add<RoundBackground>(background);
        // The background sprite hangs 5.68 below its parent, at z 10 behind the board.
        B.Sprite("sprite", background, 0, -5.68f);

        // the banner of the level's tasks: its clip takes it in, holds it and takes it out again
        GameObject banner = B.Obj("TasksOnRoundStart", null, 0, 1, -5);
        B.Add<TasksOnRoundStart>(banner);
        GameObject parrent = B.Sprite("parrent", banner);
        // The scale holds at 1 until 2.7 s, then shrinks to 0 at 3 s.
        AnimationClip inAndOut = B.Clip("tasks_in_out", 3f);
        foreach (string axis in new[] { "x", "y", "z" })
            inAndOut.SetCurve("", typeof(Transform), "localScale." + axis, new AnimationCurve(new Keyframe(0, 1), new Keyframe(2.7f, 1), new Keyframe(3f, 0)));
        // This turns playAutomatically back on after Build.Clips switched it off, so the banner's
        // default clip starts without being called.
        B.Clips(parrent, inAndOut).playAutomatically = true;
        for (int n = 1; n <= 4; n++)
        {
            GameObject tasks = B.Obj("tasks" + n, parrent);
            for (int i = 0; i < n; i++)
                B.Obj("tasks" + n + "_" + i, tasks, (i - (n - 1) / 2f) * 1.5f, 0);
        }
    }

    /// <summary>
    /// Every level gets the "round" tag, the Simple type, stars at 600, 1200 and 2000 points, and
    /// an empty boosters_lev array before set runs. MapScene.Levels gives the three pre-level
    /// boosters only to rounds whose boosters_lev is empty.
    /// </summary>
    static GameObject Level(string name, int columns, int rows, int moves, GameObject[] chips, GameObject[] boosters, Tasks[] tasks, Action<Round> set)
    {
        return B.Prefab(name, go =>
        {
            go.tag = "round";
            B.Add<Round>(go, r =>
            {
                r.typround = RoundType.Simple;
                r.columns = columns;
                r.rows = rows;
                r.moves = moves;
                r.grid = new Grid { star1 = 600, star2 = 1200, star3 = 2000 };
                r.chips = chips;
                r.boosters = boosters;
                r.boosters_lev = new GameObject[0];
                r.tasks = tasks;
                set(r);
            });
        });
    }

    static Tasks Goal(GameObject task, int count) { return new Tasks { task = task, count = count }; }

    // a chip: the visible sprite on the root; "sprite" holds the Animator, "textPivot" → "text" its count
    static GameObject Chip<T>(string name, int subtype, TypeChip type, Action<T> set) where T : ChipSimple
    {
        // Each chip shows a blank sprite on its root, with a 0.6 trigger and a Rigidbody.
        // isMovableChip is set before the caller's set, so a set callback can change it.
        return B.Prefab(name, go =>
        {
            B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite(name));
            B.Add<ChipBehaviour>(go, b => b.typeChip = type);
            B.Add<T>(go, c => { c.subtypeChip = subtype; c.isMovableChip = true; set(c); });
            B.Add<BoxCollider>(go, b => { b.isTrigger = true; b.size = new Vector3(0.6f, 0.6f, 0.2f); });
            B.Add<Rigidbody>(go);
            // "hint" is first, so it becomes the root's default clip; neither clip plays on its
            // own.
            B.Clips(go, B.Clip("hint", 0.5f), B.Clip("delete_scale", 0.5f));
            GameObject sprite = B.Obj("sprite", go);
            // The "sprite" child's renderer starts hidden, while the root's renderer shows the
            // chip.
            B.Add<SpriteRenderer>(sprite, s => { s.sprite = new Sprite(name); s.enabled = false; });
            B.Add<ChipsAnimCallback>(sprite);
            Animator animator = B.Add<Animator>(sprite);
            // States 2 and 3 end with a resetState event at the clip's end. State 11 has no event.
            animator.AddState("StateChip", 2, B.Clip("wiggle", 0.5f, "resetState"));
            animator.AddState("StateChip", 3, B.Clip("landed", 0.3f, "resetState"));
            animator.AddState("StateChip", 11, B.Clip("explode", 0.5f));
            // The count text sits bottom-right of the chip, just in front of it.
            GameObject pivot = B.Obj("textPivot", go, 0.25f, -0.25f, -0.01f);
            B.Clips(pivot, B.Clip("number", 0.3f));
            B.Text("text", pivot, "");
        });
    }

    // the dragon in one of its states: the state's clip plays from the start, with its events
    static GameObject Dragon(string name, float length, params AnimationEvent[] events)
    {
        return B.Prefab(name, go =>
        {
            B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite(name));
            B.Add<CharacterDragon>(go);
            // Each dragon state is its own prefab. Its clip, with the given events, goes in state
            // 0.
            B.Add<Animator>(go).AddState("State", 0, new AnimationClip(name, length, events));
        });
    }

    // an obstacle that is not a chip: its sprite on the root and in "sprite", a trigger for rockets and splashes
    static GameObject Obstacle<T>(string name, TypeChip type, Action<T> set) where T : MonoBehaviour
    {
        // Obstacles get a 0.7 trigger but no Rigidbody. Their trigger events therefore come from
        // the bodies on the chips, rockets and splashes that reach them.
        return B.Prefab(name, go =>
        {
            B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite(name));
            B.Add<ChipBehaviour>(go, b => b.typeChip = type);
            B.Add<T>(go, set);
            B.Add<BoxCollider>(go, b => { b.isTrigger = true; b.size = new Vector3(0.7f, 0.7f, 0.2f); });
            B.Sprite("sprite", go);
        });
    }

    static GameObject Task(string name, TypeChip type, int subtype)
    {
        return B.Prefab(name, go =>
        {
            B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite(name));
            // Each task builds its own "task_done" sprite prefab.
            B.Add<ChipTask>(go, t => { t.typeChip = type; t.subtypeChip = subtype; t.done = Sprite("task_done"); });
            B.Obj("textPivot", go, 0, -0.4f);
            B.Text("text", go, "");
            B.Text("textVisible", go, "", 0, -0.4f);
        });
    }

    static GameObject Tile(string name, TypeChip type, Action<GameObject> add)
    {
        return B.Prefab(name, go =>
        {
            B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite(name));
            B.Add<ChipBehaviour>(go, b => b.typeChip = type);
            add(go);
        });
    }

    static GameObject Wall(string name, GameObject next, float w, float h)
    {
        return B.Prefab(name, go =>
        {
            B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite(name));
            B.Add<BoxCollider>(go, b => { b.isTrigger = true; b.size = new Vector3(w, h, 0.2f); });
            // A null next means the wall has no further stage.
            B.Add<ChipWall>(go, c => c.chipnext = next);
        });
    }

    // a splash: a trigger with a body that hits the chips it overlaps
    static GameObject Splash(string name, float size, float h = 0, float x = 0, float y = 0)
    {
        return B.Prefab(name, go =>
        {
            GameObject s = B.Obj(name, go);
            // With h left at 0 the trigger is a square of side size. x and y shift its centre away
            // from the prefab origin.
            B.Add<BoxCollider>(s, b => { b.isTrigger = true; b.size = new Vector3(size, h > 0 ? h : size, 0.2f); b.center = new Vector3(x, y, 0); });
            B.Add<Rigidbody>(s);
        });
    }

    static GameObject FadeText(string name, string text)
    {
        return B.Prefab(name, go => { B.Add<TextFade>(go); B.Text("text", go, text); });
    }

    /// <summary>
    /// Unlike Build.Sprite, which places an object in the scene, this helper returns a prefab
    /// holding only a sprite named after it.
    /// </summary>
    static GameObject Sprite(string name)
    {
        return B.Prefab(name, go => B.Add<SpriteRenderer>(go, s => s.sprite = new Sprite(name)));
    }
}
