/*
 * Plays level 1 by searching the board for chains and dragging through their cells, then checks
 * score, task counters, moves, refills, reshuffling, orientation and both endings. Chain tries
 * lengths from 8 down to the requested minimum and every start cell of an allowed colour, and Path
 * extends each start depth-first through same-coloured neighbours. Drag projects the cells to
 * screen points, and Settle then runs frames until the move's phases are over; RoundMenuTests
 * reuses these internal helpers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Level 1 of the example (four colours, collect 8 red and 8 yellow in 10 moves), played by dragging.
public class RoundTests
{
    /// <summary>
    /// Chip subtypes of the four colours; Colour gives 0 for an empty cell, which none of these
    /// match.
    /// </summary>
    internal const int Red = 1, Yellow = 2, Green = 3, Blue = 4;

    internal static Round StartLevel1()
    {
        Game.Start();
        // The level number is set before the Round scene loads; after two seconds WaitUser is
        // asserted, so each test starts from a waiting board.
        Base.curRound = 1;
        SceneManager.LoadScene("Round");
        EngineHost.RunSeconds(2);
        Assert.Equal(Phases.WaitUser, Base.GamePhase);
        return Base.currentRound();
    }

    static int Colour(Round r, int cell)
    {
        GameObject chip = r.cells[cell].curObjLayers[1];
        return chip == null ? 0 : chip.GetComponent<ChipBehaviour>().SubtypeChip;
    }

    // a path of neighbouring chips of one of the colours, the longest up to 8 chips
    internal static List<int> Chain(Round r, int length, params int[] colours)
    {
        // Longest first: with length 3 it tries 8, then 7, down to 3, so the first path found is
        // the longest one available.
        for (int len = 8; len >= length; len--)
            for (int c = 0; c < r.cells.Length; c++)
                if (colours.Contains(Colour(r, c)))
                {
                    List<int> path = Path(r, new List<int> { c }, len);
                    if (path != null) return path.Take(len).ToList();
                }
        return null;
    }

    static List<int> Path(Round r, List<int> path, int len)
    {
        // A neighbour counts when its row and column each differ by at most 1, diagonals included,
        // when it has last's colour and when it is not yet on the path; the result is null when no
        // extension reaches len.
        if (path.Count == len) return path;
        int last = path[path.Count - 1];
        for (int n = 0; n < r.cells.Length; n++)
            if (!path.Contains(n) && Colour(r, n) == Colour(r, last) && n != last
                && Mathf.Abs(r.cells[n].row - r.cells[last].row) <= 1 && Mathf.Abs(r.cells[n].column - r.cells[last].column) <= 1)
            {
                List<int> found = Path(r, path.Concat(new[] { n }).ToList(), len);
                if (found != null) return found;
            }
        return null;
    }

    internal static void Drag(Round r, List<int> cells)
    {
        // The cast to Vector2 drops the screen depth; one drag passes through every cell in order.
        Device.Drag(cells.Select(c => (Vector2)Camera.main.WorldToScreenPoint(new Vector3(r.CellX(c), r.CellY(c), 0))).ToArray());
        Settle();
    }

    // frames until the chips are still and the move has ended
    static void Settle()
    {
        // Runs while the phase is one of a move's stages, for at most 500 frames, and returns on
        // any other phase, such as WaitUser, OutOfMoves or mania time.
        for (int i = 0; i < 500 && new[] { Phases.Combinations, Phases.ChipMove, Phases.Nomatches, Phases.BeforeWaitUser }.Contains(Base.GamePhase); i++)
            EngineHost.RunFrame();
    }

    static string Text(string parent, string child)
    {
        return Base.getChildObjectByName(GameObject.Find(parent), child).GetComponent<TextMesh>().text;
    }

    [Fact]
    public void AChainIsCollectedScoringCountingItsTaskAndAMove()
    {
        Round r = StartLevel1();
        List<int> chain = Chain(r, 3, Red, Yellow).Take(3).ToList();
        // The task index is the colour minus 1: red is task 0 and yellow is task 1.
        int task = Colour(r, chain[0]) - 1;
        Drag(r, chain);

        // Three chips score 60, which is 20 each, count 3 of 8 on their task and take one of the
        // 10 moves.
        Assert.Equal("60", Text("ScoresPivot", "scorestext"));
        Assert.Equal("3/8", Base.getChildObjectByName(Base.hudTarget().tasks[task], "textVisible").GetComponent<TextMesh>().text);
        Assert.Equal(9, Base.hudMoves().GetCountMoves());
        Assert.Equal(Phases.WaitUser, Base.GamePhase);
    }

    [Fact]
    public void ABannerShowsTheTasksThenLeavesAndTheFirstLevelsHintGoesWithTheFirstMove()
    {
        Round r = StartLevel1();
        string screen = Device.Look();
        Assert.Contains("sprite @ 360,640 (level1)", screen);
        Assert.Contains("first_round @", screen);
        Assert.Contains("task_red(Clone) @ 275,640", screen);
        Assert.Contains("task_yellow(Clone) @ 445,640", screen);

        EngineHost.RunSeconds(1.5f);
        Assert.DoesNotContain("@ 275,640", Device.Look());
        Assert.Contains("first_round @", Device.Look());
        Drag(r, Chain(r, 3, Red, Yellow).Take(3).ToList());
        Assert.DoesNotContain("first_round", Device.Look());
    }

    [Fact]
    public void TurnedToLandscapeTheRoundKeepsItsHudOnTheScreenAndTakesAChain()
    {
        Round r = StartLevel1();
        Device.Command("rotate landscape");
        Assert.Equal(1280, Screen.width);
        EngineHost.RunSeconds(1); // the tasks banner has left
        // Eleven HUD parts must be listed, each with x in 0..1280 and y in 0..720, the landscape
        // screen.
        MatchCollection parts = Regex.Matches(Device.Look(), @"^(task_\w+|booster_\d|b_pause|cat_sit|scorestext)\S* @ (-?\d+),(-?\d+)", RegexOptions.Multiline);
        Assert.Equal(11, parts.Count);
        Assert.All(parts, m => { Assert.InRange(int.Parse(m.Groups[2].Value), 0, 1280); Assert.InRange(int.Parse(m.Groups[3].Value), 0, 720); });

        Drag(r, Chain(r, 3, Red, Yellow).Take(3).ToList());
        Assert.Equal(9, Base.hudMoves().GetCountMoves());
        Device.Command("rotate portrait");
        Assert.Contains("task_red(Clone) @ 300,1190", Device.Look());
    }

    [Fact]
    public void AShortChainCostsNothing()
    {
        Round r = StartLevel1();
        // Taking two chips from a chain of three guarantees that they touch, yet a chain under
        // three is not collected: the same chip objects remain, 10 moves are left and the score is
        // 0.
        List<int> two = Chain(r, 3, Red, Yellow, Green, Blue).Take(2).ToList();
        GameObject[] before = two.Select(c => r.cells[c].curObjLayers[1]).ToArray();
        Drag(r, two);

        Assert.Equal(before, two.Select(c => r.cells[c].curObjLayers[1]).ToArray());
        Assert.Equal(10, Base.hudMoves().GetCountMoves());
        Assert.Equal("0", Text("ScoresPivot", "scorestext"));
    }

    [Fact]
    public void EveryHoleIsRefilled()
    {
        Round r = StartLevel1();
        List<int> chain = Chain(r, 5, Red, Yellow, Green, Blue);
        GameObject[] collected = chain.Select(c => r.cells[c].curObjLayers[1]).ToArray();
        Drag(r, chain);

        // Collected chips compare equal to null once destroyed, through Unity's overloaded
        // equality.
        Assert.All(collected, chip => Assert.True(chip == null));
        for (int c = 0; c < r.cells.Length; c++)
        {
            GameObject chip = r.cells[c].curObjLayers[1];
            Assert.True(chip != null);
            // Each refill chip must lie at its own cell's position, and the count of ChipSimple
            // objects must equal the cell count, so no extra chip is left over.
            Assert.Equal(c, r.CellXY(chip.transform.position));
        }
        Assert.Equal(r.cells.Length, EngineHost.LiveGameObjects().Count(o => o.GetComponent<ChipSimple>() != null));
    }

    [Fact]
    public void AWonLevelOpensTheCatAndTheCompleteMenu()
    {
        Round r = StartLevel1();
        for (int move = 0; move < 10 && Base.GamePhase == Phases.WaitUser; move++)
        {
            int[] left = Base.hudTarget().tasks.Where(t => !t.GetComponent<ChipTask>().IsDone()).Select(t => t.GetComponent<ChipTask>().subtypeChip).ToArray();
            Drag(r, Chain(r, 3, left) ?? Chain(r, 3, Red, Yellow, Green, Blue));
        }
        Assert.True(Base.hudTarget().IsTasksDone());
        for (int i = 0; i < 40 && GameObject.FindObjectOfType<CharacterCatWin>() == null; i++)
            EngineHost.RunSeconds(0.5f); // mania time first, with the moves left
        Assert.NotNull(GameObject.FindObjectOfType<CharacterCatWin>());

        EngineHost.RunSeconds(3);
        Assert.NotNull(GameObject.FindObjectOfType<MenuComplete>());
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    // the cat on the moves cloud sits, stomps at 5 moves or fewer, and leaves with the out-of-moves menu
    static string Cat() { return GameObject.Find("cat").transform.childCount == 0 ? null : GameObject.Find("cat").transform.GetChild(0).name; }

    [Fact]
    public void RunningOutOfMovesOpensTheOutOfMovesMenu()
    {
        Round r = StartLevel1();
        Assert.Equal("cat_sit(Clone)", Cat());
        Device.Command("tap cat_sit(Clone)");
        Assert.True(GameObject.Find("sound_catsit").GetComponent<AudioSource>().isPlaying);
        // Green and blue first keep the tasks open; after the fifth move, with 5 moves left, the
        // cat stomps.
        for (int move = 0; move < 10; move++)
        {
            Drag(r, (Chain(r, 3, Green, Blue) ?? Chain(r, 3, Red, Yellow)).Take(3).ToList());
            if (move == 4) Assert.Equal("cat_stomp(Clone)", Cat());
        }

        Assert.Null(Cat());
        Assert.Equal(0, Base.hudMoves().GetCountMoves());
        Assert.False(Base.hudTarget().IsTasksDone());
        Assert.NotNull(GameObject.FindObjectOfType<MenuOutOfMoves>());
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    [Fact]
    public void ABoardWithNoChainIsReshuffled()
    {
        Round r = StartLevel1();
        // Checkerboard of 2×2 blocks: subtype = row%2*2 + column%2 + 1 gives 1 at (0,0), 2 at
        // (0,1), 3 at (1,0) and 4 at (1,1), so no two touching cells, diagonals included, share a
        // colour and no chain exists.
        foreach (Cell cell in r.cells)
            r.cells[cell.row * r.columns + cell.column].curObjLayers[1].GetComponent<ChipSimple>().subtypeChip = cell.row % 2 * 2 + cell.column % 2 + 1;
        Assert.Null(Chain(r, 3, Red, Yellow, Green, Blue));

        // Forcing the phase back to BeforeWaitUser brings on the no-chain check: two frames later
        // the "No matches" text is listed.
        Base.GamePhase = Phases.BeforeWaitUser;
        EngineHost.RunFrames(2);
        Assert.Contains("\"No matches\"", Device.Look());

        Settle();
        Assert.Equal(Phases.WaitUser, Base.GamePhase);
        Assert.NotNull(Chain(r, 3, Red, Yellow, Green, Blue));
        // After the reshuffle a chain exists and every chip sits at its cell's position.
        Assert.All(r.cells, cell => Assert.Equal(r.CellXY(cell.curObjLayers[1].transform.position), cell.row * r.columns + cell.column));
    }

    // a fade in-out or out-in ends once; the next fade then holds
    [Fact]
    public void AFadingTextFadesOnceThenTakesTheNextFade()
    {
        StartLevel1();
        TextFade fade = Object.Instantiate(GameController.instance.nomatches_text).GetComponent<TextFade>();
        TextMesh text = fade.GetComponentInChildren<TextMesh>();
        // Each pair of fades gets six seconds to finish; the single fade after it must then reach
        // full or zero alpha.
        fade.FadeTextInOut();
        EngineHost.RunSeconds(6);
        fade.FadeTextIn();
        EngineHost.RunSeconds(3);
        Assert.Equal(1f, text.color.a);
        fade.FadeTextOutIn();
        EngineHost.RunSeconds(6);
        fade.FadeTextOut();
        EngineHost.RunSeconds(3);
        Assert.Equal(0f, text.color.a);
    }
}
