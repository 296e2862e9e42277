/*
 * Plays levels 2 to 5 by dragging through fixed cell indices and checks special chips, obstacles,
 * boosters, mania time and the dragon. Cells are indexed row by row on an 8×8 board, so row 3 is
 * cells 24 to 31. Start loads a level, and Drag runs frames after a drag until play waits again or
 * mania time begins. ChainFrom builds a three-chip chain from a cell through Near, and Find
 * locates the first chip of a type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Levels 2 to 5 of the example: special chips, obstacles, boosters, mania time and the dragon.
public class SpecialTests
{
    static Round Start(int level)
    {
        Game.Start();
        Base.curRound = level;
        SceneManager.LoadScene("Round");
        EngineHost.RunSeconds(2);
        return Base.currentRound();
    }

    static GameObject Chip(Round r, int cell) { return r.cells[cell].curObjLayers[1]; }

    static TypeChip Type(Round r, int cell) { return Chip(r, cell) == null ? TypeChip.None : Chip(r, cell).GetComponent<ChipBehaviour>().typeChip; }

    static int Colour(Round r, int cell)
    {
        int s = Chip(r, cell) == null ? 0 : Chip(r, cell).GetComponent<ChipBehaviour>().SubtypeChip;
        // Subtypes above 6 are mapped down by 6, so a sandwich of subtype 8 counts as colour 2 and
        // chains with plain chips of that colour.
        return s > 6 ? s - 6 : s;
    }

    static Vector2 Point(Round r, int cell) { return Camera.main.WorldToScreenPoint(new Vector3(r.CellX(cell), r.CellY(cell), 0)); }

    static void Drag(Round r, params int[] cells)
    {
        Device.Drag(cells.Select(c => Point(r, c)).ToArray());
        // Stops at WaitUser or at any phase ordered at or after ManiaTimeStart, within at most 500
        // frames, so a drag that finishes the level does not run out the frame limit.
        for (int i = 0; i < 500 && Base.GamePhase != Phases.WaitUser && Base.GamePhase < Phases.ManiaTimeStart; i++)
            EngineHost.RunFrame();
    }

    // three chips of one colour in a row of neighbours, the first at the cell
    static int[] ChainFrom(Round r, int cell)
    {
        // Takes the first same-coloured neighbour b of the cell, then the first neighbour c of b
        // other than the cell; returns null when there is none.
        foreach (int b in Near(r, cell, cell))
            foreach (int c in Near(r, b, cell))
                if (c != cell) return new[] { cell, b, c };
        return null;
    }

    static IEnumerable<int> Near(Round r, int cell, int start)
    {
        return Enumerable.Range(0, r.cells.Length).Where(n => n != cell && Colour(r, n) == Colour(r, start) && Type(r, n) != TypeChip.ChipWrap
            && Mathf.Abs(r.cells[n].row - r.cells[cell].row) <= 1 && Mathf.Abs(r.cells[n].column - r.cells[cell].column) <= 1);
    }

    static int Find(Round r, TypeChip type) { return Enumerable.Range(0, r.cells.Length).First(c => Type(r, c) == type); }

    [Fact]
    public void ChainsOfFourFiveAndEightLeaveARocketABombAndASandwich()
    {
        Round r = Start(3);
        // Four chips leave a rocket at the last cell, five leave a bomb and eight leave a
        // sandwich; the three drags take three moves, leaving 27.
        Drag(r, 8, 9, 10, 11);
        Assert.Equal(TypeChip.ChipHDin, Type(r, 11));
        Drag(r, 24, 25, 26, 27, 28);
        Assert.Equal(TypeChip.ChipBomb, Type(r, 28));
        Drag(r, 40, 41, 42, 43, 44, 45, 46, 47);
        Assert.Equal(TypeChip.ChipSandwich, Type(r, 47));
        Assert.Equal(2 + 6, Chip(r, 47).GetComponent<ChipBehaviour>().SubtypeChip);
        Assert.Equal(27, Base.hudMoves().GetCountMoves());
    }

    [Fact]
    public void ARocketMadeEarlierSweepsItsRowWhenALaterChainTakesIt()
    {
        Round r = Start(3);
        Drag(r, 24, 25, 26, 27);
        // Row 3 is captured after the rocket is made at 27; a chain through 17, 18 and 27 then
        // sets the rocket off, clearing every chip of the row.
        GameObject[] row3 = Enumerable.Range(24, 8).Select(c => Chip(r, c)).ToArray();
        Drag(r, 17, 18, 27);
        Assert.All(row3, c => Assert.True(c == null));
        Assert.All(Enumerable.Range(0, 64), c => Assert.Equal(c, r.CellXY(Chip(r, c).transform.position)));
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    [Fact]
    public void AHoleUnderAChipThatCantFallTakesAChipSlidingInFromTheSide()
    {
        Round r = Start(2);
        Device.Command("tap booster_1(Clone)");
        // With booster 1 active, a one-point drag taps cell 24; the cannon above it at 16 stays
        // put, yet 24 is filled by a chip standing at its position.
        Drag(r, 24);
        Assert.Equal(TypeChip.ChipCannon, Type(r, 16));
        Assert.Equal(24, r.CellXY(Chip(r, 24).transform.position));
    }

    [Fact]
    public void SpecialChipsSweepTheirLineTheirAreaAndTheirColourAndPairUp()
    {
        Round r = Start(3);
        GameObject[] row7 = Enumerable.Range(56, 8).Select(c => Chip(r, c)).ToArray();
        Drag(r, 56, 57, 58);
        Assert.All(row7, c => Assert.True(c == null));

        int sandwich = Find(r, TypeChip.ChipSandwich);
        // The colour 1 chips are captured before the sandwich's chain, which must remove them all.
        GameObject[] reds = Enumerable.Range(0, 64).Where(c => Colour(r, c) == 1).Select(c => Chip(r, c)).ToArray();
        Drag(r, ChainFrom(r, sandwich));
        Assert.All(reds, c => Assert.True(c == null));

        int bomb = Find(r, TypeChip.ChipBomb);
        // The bomb's area is the 5×5 square within two rows and two columns of it, clipped at the
        // board's edges.
        GameObject[] area = Enumerable.Range(0, 64).Where(c => Mathf.Abs(r.cells[c].row - r.cells[bomb].row) <= 2 && Mathf.Abs(r.cells[c].column - r.cells[bomb].column) <= 2).Select(c => Chip(r, c)).ToArray();
        Drag(r, bomb - 1, bomb, bomb + 1);
        Assert.All(area, c => Assert.True(c == null));
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    [Fact]
    public void ObstaclesBreakOpenAndFallAsTheChipsSay()
    {
        Round r = Start(2);
        GameObject above = Chip(r, 36), below = Chip(r, 44);
        Drag(r, 50, 51, 52);
        Assert.Contains("crack", r.walls[0].wallcur.name);
        Assert.True(r.breakStone && Type(r, 49) != TypeChip.ChipStone);
        // The chip from 44 has fallen to 52, the one at 36 has not moved, and 44 is filled again.
        Assert.True(Chip(r, 36) == above && Chip(r, 52) == below && Chip(r, 44) != null);
        EngineHost.RunSeconds(1.5f);
        Assert.Contains(Enumerable.Range(17, 7), c => Chip(r, c).GetComponentInChildren<TextMesh>().text == "2");

        r = Start(4);
        Drag(r, 8, 1, 2);
        Assert.DoesNotContain(Enumerable.Range(0, 64), c => Type(r, c) == TypeChip.ChipWrap);
        Drag(r, 6, 14, 13);
        Assert.Equal("hard_2(Clone)", Chip(r, 7).name);
        int score = Base.hudTarget().GetScore();
        Drag(r, 60, 61, 53);
        // The wood layers at 60 and 61 are gone, and the score rises by 3 × 20 for the chips plus
        // 2 × 50 for the woods, 160 in all.
        Assert.True(r.cells[60].curObjLayers[0] == null && r.cells[61].curObjLayers[0] == null);
        Assert.Equal(score + 3 * 20 + 2 * 50, Base.hudTarget().GetScore()); // a wood not in the tasks: 50
        Drag(r, 62, 54, 45);
        Assert.Equal("bamboo_2(Clone)", r.cells[62].curObjLayers[0].name);
        Drag(r, 57, 58, 59);
        Assert.Equal("1/1", Base.getChildObjectByName(Base.hudTarget().tasks[0], "textVisible").GetComponent<TextMesh>().text);
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    [Fact]
    public void AHardChipSweptByTwoRocketsAtOnceCracksOnce()
    {
        Round r = Start(4);
        // Rockets replace the chips at 4 and 5 by hand, with layer 1 pointing at the new objects;
        // Destroy takes effect only at the end of the frame.
        foreach (int c in new[] { 4, 5 })
        {
            GameObject rocket = Object.Instantiate(Base.gameController().hdin[1], Chip(r, c).transform.position, Quaternion.identity, r.transform);
            Object.Destroy(Chip(r, c));
            r.cells[c].curObjLayers[1] = rocket;
        }
        Drag(r, 13, 5, 4);
        // A single ChipHard remains, at its first crack: both rockets together crack it once.
        Assert.Equal("hard_2(Clone)", Assert.Single(r.GetComponentsInChildren<ChipHard>()).name);
    }

    [Fact]
    public void BoostersAreUsedByTapsAndBoughtWhenNoneIsLeft()
    {
        Round r = Start(4);
        GameObject chip = Chip(r, 20);
        Device.Command("tap booster_1(Clone)");
        Assert.Equal(Phases.Booster1, Base.GamePhase);
        Drag(r, 20);
        // Booster 1 removes the tapped chip and the cell is refilled; booster 2 swaps the two
        // chips tapped next.
        Assert.True(chip == null && Chip(r, 20) != null);

        GameObject a = Chip(r, 16), b = Chip(r, 17);
        Device.Command("tap booster_2(Clone)");
        Drag(r, 16);
        Drag(r, 17);
        Assert.True(Chip(r, 16) == b && Chip(r, 17) == a);

        Device.Command("tap booster_4(Clone)");
        Drag(r, 47);
        Assert.NotEqual(TypeChip.ChipBottle, Type(r, 47));

        Device.Command("tap booster_6(Clone)");
        EngineHost.RunSeconds(0.5f);
        // Booster 6's counter shows 0 after one use, and booster 1, already used once, now opens
        // the buying menu.
        Assert.Equal(17, Base.hudMoves().GetCountMoves());
        Assert.Equal("0", Base.getChildObjectByName(GameObject.Find("booster_6(Clone)"), "text").GetComponent<TextMesh>().text);

        Device.Command("tap booster_1(Clone)");
        Assert.NotNull(GameObject.FindObjectOfType<MenuBooster>());
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    [Fact]
    public void ManiaTimeTurnsTheMovesLeftIntoBonusTilesThenTheCatWins()
    {
        Round r = Start(4);
        Drag(r, 6, 14, 13);
        Drag(r, 6, 14, 13);
        Drag(r, 57, 58, 59);
        EngineHost.RunSeconds(0.3f);
        Assert.Contains("\"Mania time\"", Device.Look());
        Assert.True(Base.GamePhase >= Phases.ManiaTimeStart && Base.GamePhase <= Phases.ManiaTimeChipMove);
        Assert.Equal(9, ScenesCommutator.instance.howManyMovesLeftFromRound);

        for (int i = 0; i < 40 && GameObject.FindObjectOfType<CharacterCatWin>() == null; i++)
            EngineHost.RunSeconds(0.5f);
        // Mania time spends every move and clears every cell's layer 0 before the cat wins.
        Assert.Equal(0, Base.hudMoves().GetCountMoves());
        Assert.All(r.cells, c => Assert.True(c.curObjLayers[0] == null));
        Assert.NotNull(GameObject.FindObjectOfType<CharacterCatWin>());
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    [Fact]
    public void TheDragonLosesLifeThrowsAndIsBeaten()
    {
        Round r = Start(5);
        Assert.Contains("dragon_idle", Device.Look());
        for (int move = 0; move < 8 && r.cells.All(c => c.curObjLayers[2] == null); move++)
            Drag(r, Enumerable.Range(0, r.cells.Length).OrderBy(c => Colour(r, c) > 2 ? 0 : 1).Select(c => ChainFrom(r, c)).First(c => c != null));
        Assert.Equal(2, r.cells.Count(c => c.curObjLayers[2] != null));

        for (int move = 0; move < 16 && Base.GamePhase == Phases.WaitUser; move++)
            Drag(r, Enumerable.Range(0, r.cells.Length).OrderBy(c => Colour(r, c) == (Base.hudTarget().tasks[0].GetComponent<ChipTask>().IsDone() ? 2 : 1) ? 0 : 1).Select(c => ChainFrom(r, c)).First(c => c != null));
        Assert.Contains("\"0%\"", Device.Look());
        Assert.True(Base.hudTarget().IsTasksDone() && Base.GamePhase >= Phases.ManiaTimeStart);
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }

    [Fact]
    public void TheDragonThrowsNoMoreChipsThanThereAreFreeCells()
    {
        Round r = Start(5);
        GameObject cover = new GameObject("cover");
        for (int c = 1; c < r.cells.Length; c++)
            r.cells[c].curObjLayers[0] = cover; // only cell 0 is free for the throw of two ices
        // DragonHit runs on another thread with a 5-second limit, so a throw that never stops
        // looking for free cells fails the test instead of hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(() => GameObject.FindObjectOfType<CharacterDragonCloud>().DragonHit()).Wait(5000));
        for (int c = 1; c < r.cells.Length; c++)
            r.cells[c].curObjLayers[0] = null;
        EngineHost.RunSeconds(2);
        Assert.Equal("ice(Clone)", r.cells[0].curObjLayers[2].name);
        Assert.DoesNotContain("Exception", Game.Output.ToString());
    }
}
