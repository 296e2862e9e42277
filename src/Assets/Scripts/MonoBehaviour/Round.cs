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
    MenuEarned = 60
}

public enum PhasesTouch
{
    Began = 0,
    Ended = 1,
    Moved = 2
}

[System.Serializable]
public enum RoundType
{
    Simple = 0,
    Boss = 1,
    Scores = 2,
    Sand = 3,
    Crystal = 4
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
    InternetAndLocalData = 3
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
    None = 21
}

public enum UseMenuAnimation
{
    SwipeFromLeftToRight = 0,
    FadeInOut = 1,
    FromTopToBottom = 2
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
