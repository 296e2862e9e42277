/*
 * Declares the game's shared enums and serializable structs, and the Round component that builds a
 * chip board and runs chain play on it. Round.Update reads the global Base.GamePhase every frame
 * and acts on it. In WaitUser it tracks a dragged chain and shows hints. In Combinations it
 * collects the chain, then refills once animdelay is empty. In ChipMove, Nomatches and SwapCells
 * it waits for the field to settle, and in BeforeWaitUser it decides between win, loss, reshuffle
 * and the next turn. Every method shares the row-major cells array, whose curObjLayers hold a
 * bonus tile in slot 0, the chip in slot 1 and an object that pins the chip in slot 2. Every
 * method also shares chipsmove, the chips whose travel the phases wait on. Mania time and the
 * boosters move the phase themselves, so Update stays idle while they drive the board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of chip prefabs; Round keeps fixed and random lists of these groups.
/// </summary>
[System.Serializable]
public struct BossThrow
{
    public GameObject[] chips;
}

public enum CellDirect
{
    CellUp = 0,
    CellDown = 1,
    CellLeft = 2,
    CellRight = 3,
    CellUpLeft = 4,
    CellUpRight = 5,
    CellDownLeft = 6,
    CellDownRight = 7
}

/// <summary>
/// A preset object: a prefab for one cell and layer. CreateField places these before the random
/// fill, so one in layer 1 takes the cell instead of the layout's chip.
/// </summary>
[System.Serializable]
public struct CellObject
{
    public int cell;
    public int layer;
    public GameObject chip;
}

public enum ConfirmWindow
{
    ShowAD = 0,
    DoubleCoins = 1
}

[System.Serializable]
public enum EnertionDirection
{
    Vertical = 0,
    Horisontal = 1,
    TwoDimensions = 2
}

[System.Serializable]
public enum GameOrient
{
    Portrait = 0,
    Landscape = 1
}

[System.Serializable]
public struct Grid
{
    public int star1;
    public int star2;
    public int star3;
}

public enum IfScoreWasntBeated
{
    Override = 0,
    DontOverride = 1
}

[System.Serializable]
public enum LocationStates
{
    Closed = 0,
    Started = 1,
    Opened = 2
}

public enum MatchMode
{
    Exists = 0,
    Search = 1,
    Separate = 2
}

[System.Serializable]
public struct MenuAnimationIn
{
    public string _nameAnim;
    public AnimationClip _anim;
}

[System.Serializable]
public struct MenuAnimationOut
{
    public string _nameAnim;
    public AnimationClip _anim;
}

[System.Serializable]
public struct MenuAnimationStruct
{
    public UseMenuAnimation _EnumAnim;
    public MenuAnimationIn _animIn;
    public MenuAnimationOut _animOut;
}

[System.Serializable]
public enum OneOrMany
{
    One = 0,
    Many = 1
}

/// <summary>
/// Update and BoosterTouch rely on Booster1 to Booster6 being consecutive (39 to 44), so
/// subtracting Booster1 gives the booster number. Booster2_step2 (59) lies outside that range and
/// is tested on its own.
/// </summary>
public enum Phases
{
    None = 0,
    InitRound = 1,
    FillField = 2,
    ChipMove = 3,
    WaitUser = 4,
    SwapCells = 5,
    Combinations = 6,
    Complete = 7,
    Failed = 8,
    ManiaTimeStart = 9,
    ManiaTimeActivatePlus = 10,
    ManiaTimeActivateRainbow = 11,
    ManiaTimeActivateCross = 12,
    ManiaTimeActivateMovesStart = 13,
    ManiaTimeActivateMovesEnd = 14,
    ManiaTimeCombination = 15,
    ManiaTimeFillField = 16,
    ManiaTimeChipMove = 17,
    Nomatches = 18,
    BeforeWaitUser = 19,
    MoveMap = 20,
    LevelDetails = 21,
    Pause = 22,
    Replay = 23,
    NextLevel = 24,
    Store = 25,
    AdsDoubleCoins = 26,
    AdsOur = 27,
    FBAskFriends = 28,
    FBConnected = 29,
    FBDisconnected = 30,
    FBInviteFriends = 31,
    FBMail = 32,
    FBSendLives = 33,
    Energy = 34,
    EnergyAdded = 35,
    Settings = 36,
    OutOfMoves = 37,
    BoosterMenu = 38,
    Booster1 = 39,
    Booster2 = 40,
    Booster3 = 41,
    Booster4 = 42,
    Booster5 = 43,
    Booster6 = 44,
    Booster7 = 45,
    Booster8 = 46,
    MenuFailed = 47,
    MenuComplete = 48,
    MenuRateus = 49,
    OpenNewLevel = 50,
    OpenExistLevel = 51,
    OpenInviteOn = 52,
    OpenRateUsOn = 53,
    OpenSendLivesOn = 54,
    MenuLocation = 55,
    OpenNewLocation = 56,
    OpenFirstLevelLocation = 57,
    OpenChestBooster = 58,
    Booster2_step2 = 59,
    MenuEarned = 60,
    Loading = 61
}

public enum PhasesTouch
{
    Began = 0,
    Ended = 1,
    Moved = 2
}

/// <summary>
/// Holds the level data set in the editor and the live board state, and steps the board through the
/// phases named in Phases.
/// </summary>
public class Round : MonoBehaviour
{
    public RoundType typround;
    /// <summary>
    /// The move count as last seen. EndMove compares it with the HUD count to tell that a move was
    /// spent, then copies the HUD count back.
    /// </summary>
    public int moves;
    public Grid grid;
    /// <summary>
    /// These arrays start empty rather than null, so loops over them, as in CreateField and IsWall,
    /// simply run zero times on a round without such data.
    /// </summary>
    public Tasks[] tasks = new Tasks[0];
    public Wall[] walls = new Wall[0];
    public GameObject[] chips = new GameObject[0];
    public GameObject[] boosters = new GameObject[0];
    public GameObject[] boosters_lev = new GameObject[0];
    public BossThrow[] bossThrowsSet = new BossThrow[0];
    public BossThrow[] bossThrowsRand = new BossThrow[0];
    // the board: rows from the top, a char a column: ' ' no cell, '.' a random chip, '1'..'9' chips[n-1], 'v' a crystal exit
    public int columns = 8;
    public int rows = 8;
    /// <summary>
    /// Rows shorter than columns, and missing rows, read as '.' through LayoutChar.
    /// </summary>
    public string[] layout = new string[0];
    public CellObject[] objects = new CellObject[0];

    /// <summary>
    /// Row-major: index = row * columns + column, so on an 8-wide board cell 10 is row 1, column 2.
    /// </summary>
    [System.NonSerialized]
    public Cell[] cells = new Cell[0];
    /// <summary>
    /// Round only reads the count of this list and never adds to it. Update, IsFieldStill and
    /// ManiaTime all wait for it to be empty before refilling.
    /// </summary>
    [System.NonSerialized]
    public List<GameObject> animdelay = new List<GameObject>();
    /// <summary>
    /// The current chain in drag order; its last entry is where the arrow sits and where a special
    /// chip may appear.
    /// </summary>
    [System.NonSerialized]
    public List<int> cellsconnect = new List<int>();
    /// <summary>
    /// The chips now hinting. HintUser fills the list once and replays it until ClearHint empties
    /// it.
    /// </summary>
    [System.NonSerialized]
    public List<GameObject> hint = new List<GameObject>();
    [System.NonSerialized]
    public bool breakStone = false;

    /// <summary>
    /// The world size of one cell. CellX, CellY and CellXY all scale by it, and new chips spawn
    /// pitch apart above their column.
    /// </summary>
    private const float pitch = 0.8f;
    private GameController gamecontroller;
    /// <summary>
    /// True where the layout has a cell. FillField treats a missing cell like the top edge, so
    /// holes below it are filled with new chips rather than with chips from above it.
    /// </summary>
    private bool[] cellon = new bool[0];
    /// <summary>
    /// The chips given a move by the last FillField, swap or shuffle. IsFieldStill waits on them,
    /// and Update ends the move when a refill adds none.
    /// </summary>
    private List<GameObject> chipsmove = new List<GameObject>();
    /// <summary>
    /// One line per step of the chain, so it always holds one entry fewer than cellsconnect.
    /// </summary>
    private List<GameObject> chainlines = new List<GameObject>();
    /// <summary>
    /// ShowChain creates the arrow and the counter only when they are missing, and ClearChain
    /// destroys them.
    /// </summary>
    private GameObject arrowcur;
    private GameObject combocount;
    private float hinttime;
    /// <summary>
    /// The first cell picked by booster 2; the highlight for it is kept in backlightcur until
    /// UseBooster destroys it.
    /// </summary>
    private int boostercell = -1;
    private GameObject backlightcur;

    /// <summary>
    /// As a coroutine, Start builds the field in the first frame and waits one frame before the
    /// HUDs read tasks, moves and boosters. Update matches no branch in InitRound, so it does
    /// nothing meanwhile. The phase ends at BeforeWaitUser, so the next Update runs EndMove.
    /// </summary>
    private IEnumerator Start()
    {
        Base.GamePhase = Phases.InitRound;
        CreateField();
        yield return null;
        Base.hudTarget().SetTasks();
        Base.hudMoves().SetMoves();
        Base.hudBosters().SetBoosters();
        AddBoostersLev();
        Base.GamePhase = Phases.BeforeWaitUser;
    }

    /// <summary>
    /// The checks run in order, so a phase set by one branch can be acted on by a later branch in
    /// the same frame. For example, ChainTouch can set Combinations and FillField then runs at once
    /// if animdelay is empty, and EndMove runs as soon as BeforeWaitUser is set just above it.
    /// </summary>
    private void Update()
    {
        if (Base.GamePhase == Phases.WaitUser)
        {
            ChainTouch();
            HintUser();
        }
        if ((Base.GamePhase >= Phases.Booster1 && Base.GamePhase <= Phases.Booster6) || Base.GamePhase == Phases.Booster2_step2)
        {
            BoosterTouch();
        }
        // Collecting the chain waits until no delaying animation is left.
        if (Base.GamePhase == Phases.Combinations && animdelay.Count == 0)
        {
            FillField();
        }
        // a still field is filled again (a crystal that left); the move ends when nothing falls
        if ((Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.Nomatches || Base.GamePhase == Phases.SwapCells) && IsFieldStill())
        {
            FillField();
            // FillField clears chipsmove and adds only what it moved, so an empty list means
            // nothing fell and the move is over. Otherwise FillField has set ChipMove, and this
            // check repeats once those chips stop.
            if (chipsmove.Count == 0)
                Base.GamePhase = Phases.BeforeWaitUser;
        }
        if (Base.GamePhase == Phases.BeforeWaitUser)
        {
            EndMove();
        }
    }

    // InitRound: cell backs, the first chips and obstacles, walls, the chips mask
    private void CreateField()
    {
        gamecontroller = Base.gameController();
        cells = new Cell[columns * rows];
        cellon = new bool[cells.Length];
        // Pass one gives each cell its row, its column, whether it exists and whether it is a
        // crystal exit. Existing cells get a back chosen by (row + column) modulo the number of
        // backs, so with two backs they alternate like a checkerboard.
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i] = new Cell();
            cells[i].row = i / columns;
            cells[i].column = i % columns;
            char c = LayoutChar(i);
            cellon[i] = c != ' ';
            cells[i].cellOut = c == 'v';
            if (cellon[i])
                NewObj(gamecontroller.cellbacks[(cells[i].row + cells[i].column) % gamecontroller.cellbacks.Length], i, -1);
        }
        // obj.cell must be inside the board and obj.layer a valid slot of curObjLayers.
        foreach (CellObject obj in objects)
            cells[obj.cell].curObjLayers[obj.layer] = NewObj(obj.chip, obj.cell, obj.layer);
        // Pass two fills existing empty cells: a digit n picks chips[n-1], so '3' gives chips[2],
        // and any other character, '.' or 'v', gives a random chip. Digits must not exceed
        // chips.Length.
        for (int i = 0; i < cells.Length; i++)
        {
            char c = LayoutChar(i);
            if (cellon[i] && cells[i].curObjLayers[1] == null)
                cells[i].curObjLayers[1] = NewObj(c >= '1' && c <= '9' ? chips[c - '1'] : RandomChip(), i, 1);
        }
        for (int i = 0; i < walls.Length; i++)
        {
            GameObject wall = walls[i].wall;
            // A wall with no prefab of its own gets wallV_full when both cells share a row and
            // wallH_full otherwise. Either way it is placed midway between the two cell centres.
            if (wall == null)
                wall = cells[walls[i].cell1].row == cells[walls[i].cell2].row ? gamecontroller.wallV_full : gamecontroller.wallH_full;
            Vector3 pos = new Vector3((CellX(walls[i].cell1) + CellX(walls[i].cell2)) / 2f, (CellY(walls[i].cell1) + CellY(walls[i].cell2)) / 2f, Base.zLayer(3));
            // IsWall skips walls whose wallcur is null, so a destroyed wall instance no longer
            // blocks chaining or falling.
            walls[i].wallcur = Instantiate(wall, pos, Quaternion.identity);
            walls[i].wallcur.transform.parent = transform;
        }
        // The mask goes half a cell above the top row's centre, which is the field's top edge.
        GameObject mask = Instantiate(gamecontroller.chipsMask, new Vector3(transform.position.x, CellY(0) + pitch / 2f, Base.zLayer(5)), Quaternion.identity);
        mask.transform.parent = transform;
    }

    /// <summary>
    /// Cells beyond the layout strings read as '.'. For example, layout {"  1"} on 8 columns gives
    /// row 0 with cells 0 and 1 missing, cell 2 holding chips[0] and the rest random, and every
    /// other row fully random.
    /// </summary>
    private char LayoutChar(int cell)
    {
        int row = cell / columns;
        int column = cell % columns;
        if (row < layout.Length && column < layout[row].Length)
            return layout[row][column];
        return '.';
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so each prefab in chips is equally
    /// likely.
    /// </summary>
    private GameObject RandomChip()
    {
        return chips[Random.Range(0, chips.Length)];
    }

    /// <summary>
    /// Places the prefab at the cell centre with z from Base.zLayer(layer + 1), so backs (layer -1)
    /// use zLayer(0) and chips zLayer(2). The new object is parented to the round.
    /// </summary>
    private GameObject NewObj(GameObject prefab, int cell, int layer)
    {
        GameObject obj = Instantiate(prefab, new Vector3(CellX(cell), CellY(cell), Base.zLayer(layer + 1)), Quaternion.identity);
        obj.transform.parent = transform;
        return obj;
    }

    // the pre-level boosters bought on the level details: 1 a rocket, 2 a bomb, 3 a sandwich on a random chip
    private void AddBoostersLev()
    {
        foreach (int num in Base.boosterlev)
        {
            // With no free simple cell left, the loop stops; the list is cleared below all the
            // same, so the boosters not placed are dropped.
            int cell = RandomCellBonus();
            if (cell < 0)
                break;
            GameObject chip = cells[cell].curObjLayers[1];
            int colour = Colour(chip.GetComponent<ChipBehaviour>().SubtypeChip);
            Destroy(chip);
            // The new chip keeps the replaced chip's colour. Booster 1 passes count 4, a rocket in
            // a random direction, booster 2 passes 5, a bomb, and any other number passes 8, a
            // sandwich.
            NewSpecial(num == 1 ? 4 : num == 2 ? 5 : 8, cell, colour, Random.Range(0, 2) == 0, null);
        }
        Base.boosterlev.Clear();
    }

    // WaitUser: press on a chip, drag over neighbours of its colour (back a step undoes), release
    private void ChainTouch()
    {
        // CellXY returns -1 off the board. A press there starts no chain through IsChipConnect,
        // and a drag there is skipped.
        int cell = CellXY(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        if (BaseController.touchEvent(PhasesTouch.Began))
        {
            ClearHint();
            ClearChain();
            if (IsChipConnect(cell))
                AddChain(cell);
        }
        else if (BaseController.touchEvent(PhasesTouch.Ended))
        {
            // Releasing a chain of fewer than three chips discards it without costing a move.
            if (cellsconnect.Count >= 3)
                Combinations();
            else
                ClearChain();
        }
        else if (BaseController.touchEvent(PhasesTouch.Moved) && cellsconnect.Count > 0 && cell >= 0)
        {
            int last = cellsconnect[cellsconnect.Count - 1];
            // Moving back onto the previous cell undoes the last step, so a chain 10, 11, 12 with
            // the pointer back on 11 becomes 10, 11.
            if (cellsconnect.Count > 1 && cell == cellsconnect[cellsconnect.Count - 2])
                RemoveChain();
            else if (!cellsconnect.Contains(cell) && IsNear(last, cell) && IsChipConnect(cell)
                && Colour(ChipSubtype(cell)) == Colour(ChipSubtype(last)))
                AddChain(cell);
        }
    }

    /// <summary>
    /// Enlarges the added chip. From the second cell on, it also lays a line in the new chip's
    /// colour midway between the previous cell and this one, turned to face it;
    /// gamecontroller.lines is indexed by colour - 1.
    /// </summary>
    private void AddChain(int cell)
    {
        cellsconnect.Add(cell);
        cells[cell].curObjLayers[1].GetComponent<ChipBehaviour>().SetScale(1.2f);
        if (cellsconnect.Count > 1)
        {
            int prev = cellsconnect[cellsconnect.Count - 2];
            GameObject line = Instantiate(gamecontroller.lines[Colour(ChipSubtype(cell)) - 1], new Vector3((CellX(prev) + CellX(cell)) / 2f, (CellY(prev) + CellY(cell)) / 2f, Base.zLayer(3)), ChainRotation(prev, cell));
            line.GetComponent<ChipLine>().subtypeChip = ChipSubtype(cell);
            line.GetComponent<ChipLine>().cellcur = cell;
            line.transform.parent = transform;
            chainlines.Add(line);
        }
        ShowChain();
    }

    /// <summary>
    /// Undoes the last AddChain. It needs at least two cells, since a one-cell chain has no line to
    /// remove; ChainTouch only calls it in that case.
    /// </summary>
    private void RemoveChain()
    {
        int last = cellsconnect[cellsconnect.Count - 1];
        cells[last].curObjLayers[1].GetComponent<ChipBehaviour>().ResetScale();
        cellsconnect.RemoveAt(cellsconnect.Count - 1);
        Destroy(chainlines[chainlines.Count - 1]);
        chainlines.RemoveAt(chainlines.Count - 1);
        ShowChain();
    }

    // the arrow on the last chip and the count of chips the chain collects
    private void ShowChain()
    {
        int last = cellsconnect[cellsconnect.Count - 1];
        // For a single chip prev equals last, so Atan2(0, 0) gives 0 and the arrow points right.
        int prev = cellsconnect.Count > 1 ? cellsconnect[cellsconnect.Count - 2] : last;
        if (arrowcur == null)
            arrowcur = Instantiate(gamecontroller.arrow, transform);
        arrowcur.transform.position = new Vector3(CellX(last), CellY(last), Base.zLayer(4));
        arrowcur.transform.rotation = ChainRotation(prev, last);
        if (combocount == null)
            combocount = Instantiate(gamecontroller.combo_count_chip_text, transform);
        combocount.transform.position = new Vector3(CellX(last), CellY(last) + pitch, Base.zLayer(5));
        // The counter sums GetCountChip over the chain's chips, so it can differ from the number
        // of cells.
        int count = 0;
        foreach (int c in cellsconnect)
            count += cells[c].curObjLayers[1].GetComponent<ChipBehaviour>().GetCountChip();
        combocount.GetComponent<ComboCountChips>().SetCountComboChips(count);
    }

    /// <summary>
    /// Returns the angle in degrees of the step between the two cells. Rows go down the screen, so
    /// a step one cell down gives -90 and a step one cell right gives 0.
    /// </summary>
    private Quaternion ChainRotation(int from, int to)
    {
        return Quaternion.Euler(0f, 0f, Mathf.Atan2(CellY(to) - CellY(from), CellX(to) - CellX(from)) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// Restores chip scales, removes the lines, arrow and counter, and empties the chain.
    /// ChainTouch calls it on every press before a new chain starts.
    /// </summary>
    private void ClearChain()
    {
        foreach (int c in cellsconnect)
            cells[c].curObjLayers[1].GetComponent<ChipBehaviour>().ResetScale();
        foreach (GameObject line in chainlines)
            Destroy(line);
        chainlines.Clear();
        Destroy(arrowcur);
        Destroy(combocount);
        cellsconnect.Clear();
    }

    // Combinations: the chain is one combination, costs a move and is collected
    private void Combinations()
    {
        Base.GamePhase = Phases.Combinations;
        // One Combination object is shared by every chip of the chain and by any special chip made
        // from it. BombDamage uses that shared object to spare the chain's own chips.
        Combination combo = new Combination();
        combo.countcombochipsSimple = cellsconnect.Count;
        List<int> near = new List<int>();
        // near collects the cells beside the chain across a side only (same row or column),
        // outside the chain, each listed once. Diagonal neighbours count for chaining but not
        // here.
        foreach (int c in cellsconnect)
        {
            cells[c].curObjLayers[1].GetComponent<ChipBehaviour>().combo = combo;
            for (int n = 0; n < cells.Length; n++)
            {
                if (IsNear(c, n) && (cells[n].row == cells[c].row || cells[n].column == cells[c].column) && !cellsconnect.Contains(n) && !near.Contains(n))
                    near.Add(n);
            }
        }
        Base.hudMoves().AddMoves(-1);
        ShowComboText(cellsconnect.Count);
        List<int> chain = new List<int>(cellsconnect);
        // The chain's last cell sets the colour used for pair combos, sandwiches and the new
        // special chip.
        int last = chain[chain.Count - 1];
        int colour = Colour(ChipSubtype(last));
        // PairCombo runs first so that its two chips are skipped below; they go through its own
        // combo instead.
        List<GameObject> paired = PairCombo(chain, colour);
        foreach (int c in chain)
        {
            GameObject chip = cells[c].curObjLayers[1];
            // A chip already gone (a destroyed object compares equal to null) or one that belongs
            // to a pair is skipped.
            if (chip == null || paired.Contains(chip))
                continue;
            chip.GetComponent<ChipBehaviour>().ResetScale();
            if (chip.GetComponent<ChipBehaviour>().typeChip == TypeChip.ChipSandwich)
                chip.GetComponent<ChipSandwich>().ComboSandwich("simple", colour);
            else
                chip.GetComponent<ChipBehaviour>().DeleteChip(null);
            // A bonus tile under the cell is set off by the chip that leaves it.
            GameObject bonus = cells[c].curObjLayers[0];
            if (bonus != null)
                bonus.GetComponent<ChipBehaviour>().ActivateBonusChip(chip);
        }
        // A special chip appears on the last cell only when that cell ended up empty and the chain
        // had four or more chips. The direction flag is true when the last step ran along a row:
        // on an 8-wide board a chain ending 9 then 10 gives a horizontal rocket.
        if (cells[last].curObjLayers[1] == null && chain.Count >= 4)
            NewSpecial(chain.Count, last, colour, cells[last].row == cells[chain[chain.Count - 2]].row, combo);
        // Wraps among the side neighbours are gathered; every other neighbouring chip gets
        // AddNearActionChip.
        List<ChipWrap> wraps = new List<ChipWrap>();
        foreach (int n in near)
        {
            GameObject chip = cells[n].curObjLayers[1];
            if (chip != null && chip.GetComponent<ChipBehaviour>().typeChip == TypeChip.ChipWrap)
                wraps.Add(chip.GetComponent<ChipWrap>());
            else if (chip != null)
                chip.GetComponent<ChipBehaviour>().AddNearActionChip();
        }
        // a wrap beside the chain opens; several beside it wrap up into one
        for (int i = 1; i < wraps.Count; i++)
            wraps[0].AddChipWrap(CellXY(wraps[i].transform.position));
        if (wraps.Count == 1)
            wraps[0].ChipNext();
        else if (wraps.Count > 1)
            wraps[0].DoWrap();
        // cellsconnect is emptied before ClearChain, so ClearChain resets no scales (that was done
        // above) and only removes the lines, arrow and counter.
        cellsconnect.Clear();
        ClearChain();
        Base.hudMoves().CheckStateDragon();
    }

    // a special chip where the chain ends: 4 chips a rocket along the last step, 5 to 7 a bomb, 8 and more a sandwich
    private void NewSpecial(int count, int cell, int colour, bool horizontal, Combination combo)
    {
        // Any count below 8 other than 4 takes the bomb, such as the 5 passed by AddBoostersLev. A
        // count of 8 or more keeps the sandwich, whose subtype colour + 6 maps back through
        // Colour: colour 2 gives subtype 8. The prefab arrays are indexed by colour - 1.
        GameObject prefab = gamecontroller.sandwich;
        if (count == 4)
            prefab = horizontal ? gamecontroller.hdin[colour - 1] : gamecontroller.vdin[colour - 1];
        else if (count < 8)
            prefab = gamecontroller.bomb[colour - 1];
        GameObject chip = NewObj(prefab, cell, 1);
        if (prefab == gamecontroller.sandwich)
            chip.GetComponent<ChipSandwich>().subtypeChip = colour + 6;
        // AddBoostersLev passes a null combo, so a bomb placed that way spares no chain in
        // BombDamage.
        chip.GetComponent<ChipBehaviour>().combo = combo;
        cells[cell].curObjLayers[1] = chip;
    }

    // two special chips in one chain: sandwich with sandwich, bomb or rocket, or two bombs; they go as one
    private List<GameObject> PairCombo(List<int> chain, int colour)
    {
        List<GameObject> sandwiches = new List<GameObject>();
        List<GameObject> bombs = new List<GameObject>();
        List<GameObject> dins = new List<GameObject>();
        // It runs before any deletion, so every cell of the chain still holds a chip here.
        foreach (int c in chain)
        {
            GameObject chip = cells[c].curObjLayers[1];
            TypeChip type = chip.GetComponent<ChipBehaviour>().typeChip;
            if (type == TypeChip.ChipSandwich)
                sandwiches.Add(chip);
            if (type == TypeChip.ChipBomb)
                bombs.Add(chip);
            if (type == TypeChip.ChipHDin || type == TypeChip.ChipVDin)
                dins.Add(chip);
        }
        List<GameObject> pair = new List<GameObject>();
        // Two sandwiches take precedence over a bomb, and a bomb over a rocket; mode is only used
        // in the sandwich branch.
        string mode = sandwiches.Count > 1 ? "sandwich_sandwich" : bombs.Count > 0 ? "sandwich_bomb" : "sandwich_din";
        // This branch needs a sandwich plus at least one other special chip: a sandwich with two
        // rockets pairs the sandwich with the first rocket. The partner is removed silently, and
        // the sandwich plays the pair's effect.
        if (sandwiches.Count > 0 && sandwiches.Count + bombs.Count + dins.Count > 1)
        {
            pair.Add(sandwiches[0]);
            pair.Add(sandwiches.Count > 1 ? sandwiches[1] : bombs.Count > 0 ? bombs[0] : dins[0]);
            pair[1].GetComponent<ChipBehaviour>().SilentDeleteChip(null);
            pair[0].GetComponent<ChipSandwich>().ComboSandwich(mode, colour);
        }
        else if (bombs.Count > 1)
        {
            pair.Add(bombs[0]);
            pair.Add(bombs[1]);
            BombDamage(CellXY(bombs[0].transform.position), true, colour);
            bombs[0].GetComponent<ChipBehaviour>().SilentDeleteChip(null);
            bombs[1].GetComponent<ChipBehaviour>().SilentDeleteChip(null);
        }
        return pair;
    }

    /// <summary>
    /// Chains of fewer than 5 show nothing; 5 to 7 set "Great" and 8 or 9 set "Awesome". The text
    /// object is destroyed after 1.5 s.
    /// </summary>
    private void ShowComboText(int count)
    {
        if (count < 5)
            return;
        GameObject text = Instantiate(gamecontroller.combo_text, new Vector3(transform.position.x, transform.position.y, Base.zLayer(5)), Quaternion.identity);
        if (count < 8)
            text.GetComponent<ComboText>().SetComboText("Great");
        else if (count < 10)
            text.GetComponent<ComboText>().SetComboText("Awesome");
        Destroy(text, 1.5f);
    }

    // FillField: chips fall into the holes of their column, new chips drop in from above it
    private void FillField()
    {
        chipsmove.Clear();
        int order = 0;
        // For example, a column of rows 0 to 3 holding hole, B, A, hole from the top: A falls to
        // row 3, B to row 2, and at row -1 two new chips fill rows 1 and 0.
        for (int column = 0; column < columns; column++)
        {
            // Holds the column's holes found so far, lowest first.
            List<int> empty = new List<int>();
            // Row -1 stands for the space above the board, where any holes still open get new
            // chips.
            for (int row = rows - 1; row >= -1; row--)
            {
                int cell = row * columns + column;
                // A missing cell, or a wall under this cell, acts like the top edge for the holes
                // below it. After filling those holes, a walled cell is still processed as usual.
                if (row < 0 || !cellon[cell] || IsWall(cell, cell + columns))
                {
                    int top = cell + columns;
                    for (int i = 0; i < empty.Count; i++)
                    {
                        // Chip i starts (i + 1) pitches above top, the cell just below the source,
                        // so the chip for the lowest hole starts nearest and every chip falls
                        // through the cells from top down to its hole.
                        GameObject chip = Instantiate(RandomChip(), new Vector3(CellX(top), CellY(top) + pitch * (i + 1), Base.zLayer(2)), Quaternion.identity);
                        chip.transform.parent = transform;
                        MoveChip(chip, top, empty[i], order++);
                    }
                    empty.Clear();
                    if (row < 0 || !cellon[cell])
                        continue;
                }
                if (cells[cell].curObjLayers[1] == null)
                {
                    empty.Add(cell);
                }
                else if (!IsMovable(cell))
                {
                    // A chip that can't fall, or one pinned by layer 2, blocks the column; the
                    // holes below it are left to the diagonal pass.
                    empty.Clear();
                }
                else if (empty.Count > 0)
                {
                    // The chip drops into the lowest hole with a path starting at the cell below
                    // it, and its own cell becomes the newest and highest hole.
                    MoveChip(cells[cell].curObjLayers[1], cell + columns, empty[0], order++);
                    cells[cell].curObjLayers[1] = null;
                    empty.RemoveAt(0);
                    empty.Add(cell);
                }
            }
        }
        // a hole under a chip that can't fall takes a chip sliding in from the row above it in a neighbouring column
        for (int cell = cells.Length - 1; cell >= columns && chipsmove.Count == 0; cell--)
            foreach (int from in new int[] { cell - columns - 1, cell - columns + 1 })
                if (cellon[cell] && cells[cell].curObjLayers[1] == null && from >= 0 && from / columns == cell / columns - 1 && cellon[from] && cells[from].curObjLayers[1] != null && IsMovable(from))
                {
                    MoveChip(cells[from].curObjLayers[1], cell, cell, order++);
                    cells[from].curObjLayers[1] = null;
                }
        // The phase is ChipMove even when nothing moved, so Update's ChipMove branch then finds an
        // empty chipsmove and ends the move.
        Base.GamePhase = Phases.ChipMove;
    }

    /// <summary>
    /// Gives the chip every cell from 'from' to 'to' in steps of columns, both ends included, so
    /// 'from' must be in the same column at or above 'to': from 2 to 18 on 8 columns adds 2, 10 and
    /// 18. The target slot is assigned at once, before the chip arrives.
    /// </summary>
    private void MoveChip(GameObject chip, int from, int to, int order)
    {
        ChipBehaviour cb = chip.GetComponent<ChipBehaviour>();
        for (int c = from; c <= to; c += columns)
        {
            cb.AddCellMove(c);
            cb.AddCellMoveFull(c);
        }
        cb.MoveOrder = order;
        cells[to].curObjLayers[1] = chip;
        chipsmove.Add(chip);
    }

    /// <summary>
    /// Needs a chip in the cell. The chip must say it can move, and nothing may sit in layer 2
    /// above it.
    /// </summary>
    private bool IsMovable(int cell)
    {
        return cells[cell].curObjLayers[1].GetComponent<ChipBehaviour>().IsMovableChip && cells[cell].curObjLayers[2] == null;
    }

    /// <summary>
    /// The field is still when no delaying animation is left and no chip in chipsmove has cells to
    /// travel or reports moving. Destroyed chips compare equal to null and are skipped. A chip with
    /// no cells left is also checked through its ChipSimple component.
    /// </summary>
    private bool IsFieldStill()
    {
        if (animdelay.Count > 0)
            return false;
        foreach (GameObject chip in chipsmove)
        {
            if (chip != null && (chip.GetComponent<ChipBehaviour>().MoveCount > 0 || chip.GetComponent<ChipSimple>().isMoving > 0))
                return false;
        }
        return true;
    }

    // BeforeWaitUser: won, out of moves, no chain left (reshuffle) or the player's turn
    private void EndMove()
    {
        // A HUD count below the stored moves means a move was spent since the last check, so
        // cannons fire once. Adding moves, as booster 6 does, fires nothing.
        if (Base.hudMoves().GetCountMoves() < moves)
            ShotCannons();
        moves = Base.hudMoves().GetCountMoves();
        if (Base.hudTarget().IsTasksDone())
        {
            Base.GamePhase = Phases.Complete;
            if (moves > 0)
                StartCoroutine(ManiaTime());
            else
                Base.sendMessageToObject("InterfaceController", "OpenCatWin");
        }
        else if (Base.hudMoves().IsMovesDone())
        {
            Base.GamePhase = Phases.Failed;
            Base.sendMessageToObject("InterfaceController", "OpenOutOfMoves");
        }
        else if (FindChain(Subtypes()) == null)
        {
            Nomatches();
        }
        else
        {
            Base.GamePhase = Phases.WaitUser;
            hinttime = Time.time + 5f;
        }
    }

    // each cannon shoots once a move
    private void ShotCannons()
    {
        foreach (Cell cell in cells)
        {
            if (cell.curObjLayers[1] != null && cell.curObjLayers[1].GetComponent<ChipBehaviour>().typeChip == TypeChip.ChipCannon)
                cell.curObjLayers[1].GetComponent<ChipCannon>().Shot();
        }
    }

    // Mania time: each move left flies to a cell and leaves a bonus tile, then the plus, rainbow and cross tiles go off
    private IEnumerator ManiaTime()
    {
        // Update matches no ManiaTime phase, so this coroutine drives the board alone.
        // ManiaTimeStart is replaced in the same frame.
        Base.GamePhase = Phases.ManiaTimeStart;
        GameObject text = Instantiate(gamecontroller.maniatime_text, new Vector3(transform.position.x, transform.position.y, Base.zLayer(5)), Quaternion.identity);
        text.GetComponent<TextFade>().FadeTextInOut();
        Destroy(text, 2f);
        Base.GamePhase = Phases.ManiaTimeActivateMovesStart;
        List<int> taken = new List<int>();
        // One particle is sent per move, 0.2 s apart, each to a different random free simple cell.
        // Up to 20 redraws avoid cells already taken; if none is found, or no cell is free, the
        // loop ends with the remaining moves unspent.
        while (Base.hudMoves().GetCountMoves() > 0)
        {
            int cell = RandomCellBonus();
            for (int t = 0; t < 20 && taken.Contains(cell); t++)
                cell = RandomCellBonus();
            if (cell < 0 || taken.Contains(cell))
                break;
            taken.Add(cell);
            // The particle starts at the HUD's moves text and is given its target cell and a
            // random bonusLayer prefab.
            GameObject particle = Instantiate(gamecontroller.movesparticle, Base.hudMoves().GetPositionTextMoves(), Quaternion.identity);
            particle.GetComponent<ChipMovesParticle>().cellmove = cell;
            particle.GetComponent<ChipMovesParticle>().bonus = gamecontroller.bonusLayer[Random.Range(0, gamecontroller.bonusLayer.Length)];
            Base.hudMoves().AddMoves(-1);
            yield return new WaitForSeconds(0.2f);
        }
        while (animdelay.Count > 0)
            yield return null;
        Base.GamePhase = Phases.ManiaTimeActivateMovesEnd;
        // The kinds go off in this fixed order: plus, rainbow, cross. Each kind repeats while any
        // tile of it sits under a chip, with a refill and settle between rounds.
        TypeChip[] kinds = { TypeChip.ChipPlus, TypeChip.ChipRainbow, TypeChip.ChipCross };
        Phases[] steps = { Phases.ManiaTimeActivatePlus, Phases.ManiaTimeActivateRainbow, Phases.ManiaTimeActivateCross };
        for (int k = 0; k < kinds.Length; k++)
        {
            Base.GamePhase = steps[k];
            while (ActivateBonus(kinds[k]))
            {
                while (animdelay.Count > 0)
                    yield return null;
                Base.GamePhase = Phases.ManiaTimeFillField;
                // FillField sets ChipMove, which is overwritten on the next line so Update stays
                // out of the mania loop.
                FillField();
                Base.GamePhase = Phases.ManiaTimeChipMove;
                while (!IsFieldStill())
                    yield return null;
                Base.GamePhase = steps[k];
            }
        }
        Base.GamePhase = Phases.Complete;
        Base.sendMessageToObject("InterfaceController", "OpenCatWin");
    }

    // the tiles of a kind under a chip go off with it; false when none is left
    private bool ActivateBonus(TypeChip kind)
    {
        // Both the tile and a chip above it must be present. A tile under an empty cell waits for
        // the refill, which is why ManiaTime loops.
        bool any = false;
        for (int i = 0; i < cells.Length; i++)
        {
            GameObject bonus = cells[i].curObjLayers[0];
            GameObject chip = cells[i].curObjLayers[1];
            if (bonus != null && chip != null && bonus.GetComponent<ChipBehaviour>().typeChip == kind)
            {
                chip.GetComponent<ChipBehaviour>().DeleteChip(null);
                bonus.GetComponent<ChipBehaviour>().ActivateBonusChip(chip);
                any = true;
            }
        }
        return any;
    }

    // Booster1..6 after a booster's tap: 1 breaks the tapped chip, 2 swaps two chips (two taps), 3 clears the
    // tapped row and column, 4 breaks the marked obstacle, 5 shuffles the chips, 6 gives five moves at once;
    // a tap elsewhere leaves the booster unused
    private void BoosterTouch()
    {
        // Booster2_step2 counts as 2; the others are numbered by their offset from Booster1, so
        // Booster4 (42) gives 42 - 39 + 1 = 4.
        int num = Base.GamePhase == Phases.Booster2_step2 ? 2 : Base.GamePhase - Phases.Booster1 + 1;
        // Booster 6 needs no tap and acts on the first frame of its phase.
        if (num == 6)
        {
            Base.hudMoves().AddMoves(5);
            UseBooster(6, Phases.BeforeWaitUser);
            return;
        }
        // Only a press made in this frame does anything; other frames return here.
        if (!BaseController.touchEvent(PhasesTouch.Began))
            return;
        int cell = CellXY(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        // A tap off the board gives no chip and type None.
        GameObject chip = cell >= 0 ? cells[cell].curObjLayers[1] : null;
        TypeChip type = chip != null ? chip.GetComponent<ChipBehaviour>().typeChip : TypeChip.None;
        if (num == 1 && chip != null)
        {
            chip.GetComponent<ChipBehaviour>().ActivateBooster(1);
            UseBooster(1, Phases.Combinations);
        }
        else if (Base.GamePhase == Phases.Booster2 && chip != null && IsMovable(cell))
        {
            boostercell = cell;
            backlightcur = Instantiate(gamecontroller.backlight, new Vector3(CellX(cell), CellY(cell), Base.zLayer(3)), Quaternion.identity);
            Base.GamePhase = Phases.Booster2_step2;
        }
        else if (Base.GamePhase == Phases.Booster2_step2 && chip != null && cell != boostercell && IsMovable(cell))
        {
            chipsmove.Clear();
            foreach (int c in new[] { boostercell, cell })
            {
                GameObject other = cells[c == cell ? boostercell : cell].curObjLayers[1];
                other.GetComponent<ChipBehaviour>().AddCellMove(c);
                chipsmove.Add(other);
            }
            cells[cell].curObjLayers[1] = cells[boostercell].curObjLayers[1];
            cells[boostercell].curObjLayers[1] = chip;
            UseBooster(2, Phases.SwapCells);
        }
        else if (num == 3 && chip != null)
        {
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i].curObjLayers[1] != null && (cells[i].row == cells[cell].row || cells[i].column == cells[cell].column))
                {
                    cells[i].curObjLayers[1].GetComponent<ChipBehaviour>().ActivateBooster(3);
                    if (IsChipConnect(i))
                        cells[i].curObjLayers[1].GetComponent<ChipBehaviour>().DeleteChip(null);
                }
            }
            UseBooster(3, Phases.Combinations);
        }
        else if (num == 4 && (type == TypeChip.ChipStone || type == TypeChip.ChipHard || type == TypeChip.ChipBottle || (type == TypeChip.ChipCandy && cells[cell].curObjLayers[2] != null)))
        {
            if (type == TypeChip.ChipHard)
                chip.GetComponent<ChipBehaviour>().ActivateBooster(4);
            else if (type == TypeChip.ChipCandy)
                cells[cell].curObjLayers[2].GetComponent<ChipBehaviour>().DeleteChip(null);
            else
                chip.GetComponent<ChipBehaviour>().DeleteChip(null);
            UseBooster(4, Phases.Combinations);
        }
        else if (num == 5 && cell >= 0)
        {
            Shuffle();
            UseBooster(5, Phases.Nomatches);
        }
        else
        {
            UseBooster(0, Phases.WaitUser);
        }
    }

    /// <summary>
    /// num 0 spends nothing. Every call clears the booster touch state, destroys the backlight and
    /// sets the next phase.
    /// </summary>
    private void UseBooster(int num, Phases phase)
    {
        if (num > 0)
            Base.hudBosters().UseBooster(num);
        Base.hudBosters().ClearBoosterTouch();
        Destroy(backlightcur);
        Base.GamePhase = phase;
    }

    // Nomatches: the text, and the chips change places until a chain is possible
    private void Nomatches()
    {
        Base.GamePhase = Phases.Nomatches;
        GameObject text = Instantiate(gamecontroller.nomatches_text, new Vector3(transform.position.x, transform.position.y, Base.zLayer(5)), Quaternion.identity);
        text.GetComponent<TextFade>().FadeTextInOut();
        Destroy(text, 2f);
        Shuffle();
    }

    /// <summary>
    /// Only movable chips that can chain are shuffled, and they keep the same set of cells. A
    /// Fisher–Yates shuffle is tried up to 100 times until FindChain finds a chain on the trial
    /// colours; if none is found, the last order stays. Each chip gets its new cell as one move and
    /// joins chipsmove.
    /// </summary>
    private void Shuffle()
    {
        int[] sub = Subtypes();
        List<int> place = new List<int>();
        List<GameObject> mix = new List<GameObject>();
        for (int i = 0; i < cells.Length; i++)
        {
            if (sub[i] > 0 && IsMovable(i))
            {
                place.Add(i);
                mix.Add(cells[i].curObjLayers[1]);
            }
        }
        for (int t = 0; t < 100; t++)
        {
            for (int i = mix.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                GameObject chip = mix[i];
                mix[i] = mix[j];
                mix[j] = chip;
            }
            // Only the shuffled cells change in sub; every other cell keeps its colour or 0.
            for (int i = 0; i < place.Count; i++)
                sub[place[i]] = Colour(mix[i].GetComponent<ChipBehaviour>().SubtypeChip);
            if (FindChain(sub) != null)
                break;
        }
        chipsmove.Clear();
        for (int i = 0; i < place.Count; i++)
        {
            cells[place[i]].curObjLayers[1] = mix[i];
            mix[i].GetComponent<ChipBehaviour>().AddCellMove(place[i]);
            chipsmove.Add(mix[i]);
        }
    }

    // a hint after idle time: three chips of a possible chain
    private void HintUser()
    {
        // Replays every 3 s. The chain is found once and kept until ClearHint, which each press
        // calls. If no chain exists nothing plays, and the next try comes 3 s later.
        if (Time.time < hinttime)
            return;
        hinttime = Time.time + 3f;
        if (hint.Count == 0)
        {
            List<int> chain = FindChain(Subtypes());
            if (chain == null)
                return;
            foreach (int c in chain)
                hint.Add(cells[c].curObjLayers[1]);
        }
        foreach (GameObject chip in hint)
            chip.GetComponent<ChipBehaviour>().PlayHint();
    }

    /// <summary>
    /// Stops the hint and pushes the next one 5 s into the future.
    /// </summary>
    private void ClearHint()
    {
        foreach (GameObject chip in hint)
            chip.GetComponent<ChipBehaviour>().StopHint();
        hint.Clear();
        hinttime = Time.time + 5f;
    }

    // colours of the chips a chain takes, 0 elsewhere
    private int[] Subtypes()
    {
        int[] sub = new int[cells.Length];
        for (int i = 0; i < cells.Length; i++)
        {
            if (IsChipConnect(i))
                sub[i] = Colour(ChipSubtype(i));
        }
        return sub;
    }

    /// <summary>
    /// Returns the first three-cell chain found while scanning cells in order. That is either a
    /// cell with two same-colour neighbours, placed in the middle, or a path a, b, c through a
    /// neighbour b. It returns null when there is none.
    /// </summary>
    private List<int> FindChain(int[] sub)
    {
        for (int a = 0; a < sub.Length; a++)
        {
            List<int> near = NearSame(a, sub);
            if (near.Count >= 2)
                return new List<int> { near[0], a, near[1] };
            foreach (int b in near)
            {
                foreach (int c in NearSame(b, sub))
                {
                    if (c != a)
                        return new List<int> { a, b, c };
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Lists the neighbours with the same non-zero colour, diagonals included and walls respected.
    /// A cell with 0 has none.
    /// </summary>
    private List<int> NearSame(int cell, int[] sub)
    {
        List<int> near = new List<int>();
        for (int n = 0; sub[cell] > 0 && n < sub.Length; n++)
        {
            if (sub[n] == sub[cell] && IsNear(cell, n))
                near.Add(n);
        }
        return near;
    }

    /// <summary>
    /// A cell can join a chain when it exists and holds a chip with a positive subtype that is a
    /// simple chip, bomb, rocket or sandwich.
    /// </summary>
    private bool IsChipConnect(int cell)
    {
        if (cell < 0 || !cellon[cell] || cells[cell].curObjLayers[1] == null)
            return false;
        TypeChip type = cells[cell].curObjLayers[1].GetComponent<ChipBehaviour>().typeChip;
        return ChipSubtype(cell) > 0 && (type == TypeChip.ChipSimple || type == TypeChip.ChipBomb
            || type == TypeChip.ChipHDin || type == TypeChip.ChipVDin || type == TypeChip.ChipSandwich);
    }

    private int ChipSubtype(int cell)
    {
        return cells[cell].curObjLayers[1].GetComponent<ChipBehaviour>().SubtypeChip;
    }

    /// <summary>
    /// Subtypes above 6 map back by subtracting 6, so a sandwich's 9 gives 3; 1 to 6 are kept as
    /// they are.
    /// </summary>
    private int Colour(int subtype)
    {
        return subtype > 6 ? subtype - 6 : subtype;
    }

    // neighbours across a side or a corner, no wall between
    private bool IsNear(int cell1, int cell2)
    {
        // Comparing rows and columns avoids wrap-around: on 8 columns, cell 8's neighbours are 0,
        // 1, 9, 16 and 17 but not 7.
        if (cell1 == cell2 || Mathf.Abs(cells[cell1].row - cells[cell2].row) > 1 || Mathf.Abs(cells[cell1].column - cells[cell2].column) > 1)
            return false;
        return !IsWall(cell1, cell2);
    }

    // a wall stands between the cells: no chain and no fall across it
    private bool IsWall(int cell1, int cell2)
    {
        for (int i = 0; i < walls.Length; i++)
        {
            // The two cells may be given in either order.
            if (walls[i].wallcur != null && ((walls[i].cell1 == cell1 && walls[i].cell2 == cell2) || (walls[i].cell1 == cell2 && walls[i].cell2 == cell1)))
                return true;
        }
        return false;
    }

    /// <summary>
    /// The inverse of CellX and CellY: the board is centred on the transform, with columns growing
    /// right and rows growing down. With 8x8 cells, pitch 0.8 and the origin as centre, the point
    /// (0.1, -0.1) gives column floor(0.125 + 4) = 4, row 4, cell 36. Points off the board give -1.
    /// </summary>
    public int CellXY(Vector3 position)
    {
        int column = Mathf.FloorToInt((position.x - transform.position.x) / pitch + columns / 2f);
        int row = Mathf.FloorToInt((transform.position.y - position.y) / pitch + rows / 2f);
        if (column < 0 || column >= columns || row < 0 || row >= rows)
            return -1;
        return row * columns + column;
    }

    /// <summary>
    /// The column centre. Column 0 of 8 at the origin gives (0 + 0.5 - 4) * 0.8 = -2.8.
    /// </summary>
    public float CellX(int cell)
    {
        return transform.position.x + (cell % columns + 0.5f - columns / 2f) * pitch;
    }

    /// <summary>
    /// The row centre, with row 0 highest: row 0 of 8 at the origin gives 2.8.
    /// </summary>
    public float CellY(int cell)
    {
        return transform.position.y - (cell / columns + 0.5f - rows / 2f) * pitch;
    }

    public float CellWorldPosX(int cell)
    {
        return CellX(cell);
    }

    public float CellWorldPosY(int cell)
    {
        return CellY(cell);
    }

    public int CellDown(int cell)
    {
        // Returns -1 for a negative cell or the bottom row; whether the cell exists is not
        // checked.
        if (cell < 0 || cell / columns >= rows - 1)
            return -1;
        return cell + columns;
    }

    // a falling chip follows the nearest chip falling below it in its column
    public void SetChipMoveAfter(GameObject chip, GameObject after)
    {
        // Without a given chip, it picks among the chips in chipsmove that are still moving, lie
        // within half a cell in x and sit lower than this chip, taking the highest of them. When
        // none is found, MoveAfter is left unchanged.
        if (after == null)
        {
            foreach (GameObject other in chipsmove)
            {
                if (other != null && other != chip && other.GetComponent<ChipBehaviour>().MoveCount > 0
                    && Mathf.Abs(other.transform.position.x - chip.transform.position.x) < pitch / 2f
                    && other.transform.position.y < chip.transform.position.y
                    && (after == null || other.transform.position.y > after.transform.position.y))
                    after = other;
            }
        }
        if (after != null)
            chip.GetComponent<ChipBehaviour>().MoveAfter = after;
    }

    /// <summary>
    /// Tells whether the cell is in the chain being dragged.
    /// </summary>
    public bool CombosCellContains(int cell)
    {
        return cellsconnect.Contains(cell);
    }

    // the chips around a bomb (two cells round for two bombs) go, but not those of its own chain
    public void BombDamage(int cell, bool isDouble, int subtype)
    {
        GameObject bomb = cells[cell].curObjLayers[1];
        Combination combo = bomb.GetComponent<ChipBehaviour>().combo;
        // The blast is a square of radius 1 (3x3) or 2 (5x5) by row and column distance, and walls
        // don't stop it. Crystals are spared, and so are chips that share the bomb's combo when it
        // has one.
        int range = isDouble ? 2 : 1;
        if (isDouble)
            Instantiate(gamecontroller.splashbombdouble, bomb.transform.position, Quaternion.identity).transform.parent = bomb.transform;
        for (int i = 0; i < cells.Length; i++)
        {
            GameObject chip = cells[i].curObjLayers[1];
            if (i != cell && chip != null && Mathf.Abs(cells[i].row - cells[cell].row) <= range && Mathf.Abs(cells[i].column - cells[cell].column) <= range
                && chip.GetComponent<ChipBehaviour>().typeChip != TypeChip.ChipCrystal && (combo == null || chip.GetComponent<ChipBehaviour>().combo != combo))
                chip.GetComponent<ChipBehaviour>().DeleteChip(bomb);
        }
    }

    // a cell fit for a thrown chip or a bonus: a simple chip, nothing under or over it, not taken already
    public bool ExistFreeCellBonus(List<int> taken = null)
    {
        return RandomCellBonus(taken) >= 0;
    }

    /// <summary>
    /// Returns a uniformly chosen free cell, or -1 when none is left.
    /// </summary>
    public int RandomCellBonus(List<int> taken = null)
    {
        List<int> free = new List<int>();
        for (int i = 0; i < cells.Length; i++)
        {
            GameObject chip = cells[i].curObjLayers[1];
            if (chip != null && chip.GetComponent<ChipBehaviour>().typeChip == TypeChip.ChipSimple && cells[i].curObjLayers[0] == null && cells[i].curObjLayers[2] == null && (taken == null || !taken.Contains(i)))
                free.Add(i);
        }
        if (free.Count == 0)
            return -1;
        return free[Random.Range(0, free.Count)];
    }

    /// <summary>
    /// Returns the index of the wall entry whose live instance is this object, or -1 for a null
    /// wall or no match.
    /// </summary>
    public int GetNumWall(GameObject wall)
    {
        if (walls == null || wall == null)
            return -1;
        for (int i = 0; i < walls.Length; i++)
        {
            if (walls[i].wallcur == wall)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Returns the first task whose ChipTask matches both type and subtype, or -1. Tasks with no
    /// object are skipped.
    /// </summary>
    public int ChipInTasks(TypeChip type, int subtype)
    {
        if (tasks == null)
            return -1;
        for (int i = 0; i < tasks.Length; i++)
        {
            ChipTask task = TaskChip(i);
            if (task != null && task.typeChip == type && task.subtypeChip == subtype)
                return i;
        }
        return -1;
    }

    public bool ExistSimpleInTasks()
    {
        if (tasks == null)
            return false;
        for (int i = 0; i < tasks.Length; i++)
        {
            ChipTask task = TaskChip(i);
            if (task != null && task.typeChip == TypeChip.ChipSimple)
                return true;
        }
        return false;
    }

    public bool SubtypeInTasks(int subtype)
    {
        return ChipInTasks(TypeChip.ChipSimple, subtype) >= 0;
    }

    private ChipTask TaskChip(int i)
    {
        if (tasks[i].task == null)
            return null;
        return tasks[i].task.GetComponent<ChipTask>();
    }
}

/// <summary>
/// Moves, Standart and Default share the value of Simple, so they compare equal and can't be told
/// apart at run time.
/// </summary>
[System.Serializable]
public enum RoundType
{
    Simple = 0,
    Boss = 1,
    Scores = 2,
    Sand = 3,
    Crystal = 4,
    Moves = Simple,
    Standart = Simple,
    Default = Simple
}

public enum SocialNetwork
{
    Facebook = 0,
    VK = 1,
    OK = 2
}

/// <summary>
/// Starting is another name for NoData.
/// </summary>
public enum StagesOfSynchronization
{
    NoData = 0,
    LocalData = 1,
    Sync = 2,
    InternetAndLocalData = 3,
    Starting = NoData
}

public enum SubPhases
{
    None = 0,
    Start = 1,
    Step1 = 2,
    Step2 = 3,
    Step3 = 4,
    End = 5
}

/// <summary>
/// A task prefab and its required count. TasksOnRoundStart shows each task, and ChipInTasks matches
/// against its ChipTask.
/// </summary>
[System.Serializable]
public struct Tasks
{
    public GameObject task;
    public int count;
}

public enum TouchButtonTrigger
{
    Began = 0,
    Ended = 1,
    EndedByCollider = 2
}

/// <summary>
/// ChipCandy shares ChipSimple's value, so any test for one also matches the other. None marks a
/// tap with no chip in BoosterTouch.
/// </summary>
[System.Serializable]
public enum TypeChip
{
    ChipSimple = 0,
    ChipHard = 1,
    ChipCannon = 2,
    ChipIce = 3,
    ChipWrap = 4,
    ChipBullet = 5,
    ChipWall = 6,
    ChipCross = 7,
    ChipPlus = 8,
    ChipRainbow = 9,
    ChipScores = 10,
    ChipWood = 11,
    ChipCrystal = 12,
    ChipBomb = 13,
    ChipVDin = 14,
    ChipHDin = 15,
    ChipSplashDin = 16,
    ChipSandwich = 17,
    ChipBamboo = 18,
    ChipStone = 19,
    ChipBottle = 20,
    None = 21,
    ChipCandy = ChipSimple
}

public enum UseMenuAnimation
{
    SwipeFromLeftToRight = 0,
    FadeInOut = 1,
    FromTopToBottom = 2,
    SelfWindowY = 3
}

/// <summary>
/// wallcur is not serialized; CreateField sets it, and IsWall and GetNumWall read it.
/// </summary>
[System.Serializable]
public struct Wall
{
    public int cell1;
    public int cell2;
    public GameObject wall;
    [System.NonSerialized]
    public GameObject wallcur;
}

[System.Serializable]
public enum mapDirect
{
    Vertical = 0,
    Horisontal = 1,
    TwoDimensions = 2
}

public enum isSubscribedToLocation
{
    OnStartSubscribe = 0,
    OnEnableSubscribe = 1
}
