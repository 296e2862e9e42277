using System.Collections.Generic;
using UnityEngine;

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

public class Round : MonoBehaviour
{
    public RoundType typround;
    public int moves;
    public Grid grid;
    public Tasks[] tasks = new Tasks[0];
    public Wall[] walls = new Wall[0];
    public GameObject[] chips = new GameObject[0];
    public GameObject[] boosters = new GameObject[0];
    public GameObject[] boosters_lev = new GameObject[0];
    public BossThrow[] bossThrowsSet = new BossThrow[0];
    public BossThrow[] bossThrowsRand = new BossThrow[0];

    [System.NonSerialized]
    public Cell[] cells = new Cell[0];
    [System.NonSerialized]
    public List<GameObject> animdelay = new List<GameObject>();
    [System.NonSerialized]
    public List<int> cellsconnect = new List<int>();
    [System.NonSerialized]
    public List<GameObject> hint = new List<GameObject>();
    [System.NonSerialized]
    public bool breakStone = false;

    public int CellXY(Vector3 position)
    {
        return -1;
    }

    public float CellX(int cell)
    {
        return 0f;
    }

    public float CellY(int cell)
    {
        return 0f;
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
        return -1;
    }

    public void SetChipMoveAfter(GameObject chip, GameObject after)
    {
    }

    public bool CombosCellContains(int cell)
    {
        return false;
    }

    public void BombDamage(int cell, bool isDouble, int subtype)
    {
    }

    public bool ExistFreeCellBonus()
    {
        return false;
    }

    public int RandomCellBonus()
    {
        return -1;
    }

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
