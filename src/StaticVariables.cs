/// <summary>
/// What the selection scenes and the game's other scripts share with GameController. Reset puts
/// every per-level value back and keeps the chosen level, character and car, and ReStarted.
/// </summary>
public static class StaticVariables
{
    /// <summary>
    /// CharacterTrigger indexes AnimationWaits with levelId - 1, so it must stay within 1 to 10.
    /// </summary>
    public static int levelId = 1;
    public static int CharachterId;
    public static int CarId;
    public static bool ReStarted;

    //PlayerPrefs Keys
    public static string Cash = "Cash";
    public static string LevelPrefs = "LevelPrefs";

    /// <summary>
    /// From here on is per-level state; Reset returns each field to its starting value, 100 for
    /// PlayerHealth and zero, empty or false for the rest.
    /// </summary>
    public static float PlayerHealth = 100;
    public static string AmmoText = "";
    /// <summary>
    /// Show prints these as killed/total pairs; the tests end a level by setting a killed count
    /// equal to its total.
    /// </summary>
    public static int TotalEnemyGuards;
    public static int KilledEnemyGuards;
    public static int TotalSquadMembers;
    public static int KilledSquadMembers;
    public static int ParkingCounter;

    public static bool AnimationON;
    /// <summary>
    /// CharacterTrigger clears this at the start of each animation; once it is set before the wait
    /// ends, the coroutine leaves the animation objects and objective panel as they are.
    /// </summary>
    public static bool CoRoutineStopped;
    public static bool GaurdsEliminated;
    public static bool CarStolen;
    public static bool AllSquadMembersDied;
    public static bool ShotFired;
    public static bool Paused;
    public static bool PlayerDead;
    public static bool LevelFailed;
    public static bool LevelComplete;
    public static bool LevelCompleteInFPSMode;
    public static bool InFPSModeTimeOver;
    public static bool ToiletAnimON;
    public static bool OneTime;
    public static bool OneTime2;

    /// <summary>
    /// Static initialisers run once per process, so a restart within one run relies on this method;
    /// a field added above and left out here keeps its value across restarts.
    /// </summary>
    public static void Reset()
    {
        PlayerHealth = 100;
        AmmoText = "";
        TotalEnemyGuards = 0;
        KilledEnemyGuards = 0;
        TotalSquadMembers = 0;
        KilledSquadMembers = 0;
        ParkingCounter = 0;

        AnimationON = false;
        CoRoutineStopped = false;
        GaurdsEliminated = false;
        CarStolen = false;
        AllSquadMembersDied = false;
        ShotFired = false;
        Paused = false;
        PlayerDead = false;
        LevelFailed = false;
        LevelComplete = false;
        LevelCompleteInFPSMode = false;
        InFPSModeTimeOver = false;
        ToiletAnimON = false;
        OneTime = false;
        OneTime2 = false;
    }
}
