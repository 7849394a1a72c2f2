/*
 * Runs one gameplay scene of a multi-level mission game, driven by the level, character and car
 * ids held in StaticVariables. Start uses levelId - 1 as a child or array index to activate the
 * level's scenery, enemies, squad, car and character, then opens the mission brief. Every frame,
 * Update switches the UI and controls between third-person, driving and first-person modes. It
 * picks the mode from which panels and player objects are active, counts the level timer down and
 * watches the shared kill counters and flags. Failure and completion each go through a one-time
 * guarded check that starts a coroutine, which fades, swaps the player back to third person and
 * shows the result dialog.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Indexed by StaticVariables.CharachterId starting at 0, in step with CharacterRaggDolls, so
    /// entry n and ragdoll n must be the same character.
    /// </summary>
    public GameObject[] Characters;
    public GameObject[] CharacterRaggDolls;
    public GameObject PlayerCar;
    public GameObject PlayerCarMesh;
    /// <summary>
    /// Spawn points indexed by levelId - 1. ActivatePlayer copies position and rotation from the
    /// entry for the current level, and ActivatePlayerCars reads CarPositions the same way.
    /// </summary>
    public GameObject[] PlayerPositions;
    public GameObject[] CarPositions;

    public GameObject[] FPSObjects;
    public GameObject[] FPSControls;
    public GameObject FPSPlayer;
    /// <summary>
    /// Whether this object is active in the hierarchy is the test used throughout for first-person
    /// mode. It picks the completion coroutine, hides the third-person panels in CommonControlsON
    /// and decides whether LevelFailSub tears down the first-person rig.
    /// </summary>
    public GameObject FPSPlayerForBackSwitch;
    public GameObject FPSCombinedObjects;
    public GameObject DrivingCombinedObjects;
    public GameObject ThirdPersonCombinedObjects;

    [HideInInspector]
    public GameObject Player;
    [HideInInspector]
    public GameObject PlayerRaggDoll;
    [HideInInspector]
    public GameObject DirectionArrow;
    [HideInInspector]
    public GameObject CarArrow;
    [HideInInspector]
    public GameObject CurrentLevelFailCharacter;
    [HideInInspector]
    public GameObject CurrentLevelCompleteCharacter;


    public Image Jump;
    public Image JoyStick;
    public Image JoyStickBackGround;
    public Image HealthBar;

    public GameObject JoyStickObject;
    public GameObject CarControls;
    /// <summary>
    /// Remaining seconds per level, indexed by levelId - 1. DisplayRightUI subtracts frame time
    /// from the current entry in place, so the array itself is the running clock, and a value of 0
    /// or less fails the level.
    /// </summary>
    public float[] TargetTime;
    public int[] LevelAwardCash;

    /// <summary>
    /// Containers whose children are ordered by level. Child levelId - 1 of each is the one
    /// ActivateLevel and SetAnimations pick, so the child order must match level numbering.
    /// </summary>
    public GameObject Levels;
    public GameObject LevelProps;
    public GameObject LevelStartAnimations;
    public GameObject LevelEndAnimations;
    public GameObject LevelWeapons;
    public GameObject LevelEnemies;
    public GameObject LevelSquads;

    [HideInInspector]
    public GameObject CurrentLevel;
    [HideInInspector]
    public GameObject CurrentLevelProp;
    [HideInInspector]
    public GameObject CurrentLevelStartAnimation;
    [HideInInspector]
    public GameObject CurrentLevelEndAnimation;
    [HideInInspector]
    public GameObject CurrentLevelWeapons;
    [HideInInspector]
    public GameObject CurrentLevelEnemies;
    [HideInInspector]
    public GameObject CurrentLevelSquad;

    public GameObject CityEnvironment;
    public GameObject LevelCompleteDialog;
    public GameObject LevelFailDialog;
    public GameObject MissionBriefPanel;
    public GameObject ObjectivePanel;
    public GameObject PauseScreen;
    public GameObject CutSceneBorder;
    public GameObject MainCamera;
    public GameObject RateUsDialog;

    public GameObject SwitchInst;
    public GameObject CutSceneInst;
    public GameObject PauseScreenFPS;
    public GameObject ObjectivePanelFPS;
    public GameObject RepaintCarInst;
    public GameObject RemainInConvoyInst;

    public GameObject PauseButton;
    public GameObject TimePanel;
    public GameObject CashPanel;

    public GameObject KillCounter;
    public GameObject HealthPanel;
    public GameObject AmmoPanel;
    public GameObject TimePanelFPS;
    public GameObject CashPanelFPS;
    public GameObject TimerSniperFPS;

    public Text TimeText;
    public Text ObjectiveText;
    public Text MissionBriefText;
    public Text CutSceneText;
    public Text LevelNo;
    public Text LevelNoMissionBriefText;
    //Dev Debug Logs
    public Text CarID;
    public Text CharacterID;
    public Text LevelID;
    public Text HealthText;
    public Text AmmoText;
    public Text ObjectiveTextFPS;
    public Text TimeTextFPS;
    public Text TimeTextSniperFPS;

    public Fading Fade;
    public string[] MissionBriefingTexts;
    public string[] FirstObjectives;
    public string[] CutSceneTexts;
    public string CurrentMissionBriefingText;


    /// <summary>
    /// Cache behind the Instance property.
    /// </summary>
    static private GameController instance;

    private bool EnemiesAlerted;

    public GameObject[] FPSGUIObjects;
    public GameObject[] FPSButtons;
    public GameObject FPSDirectionArrow;
    public GameObject[] LevelGuns;
    public GameObject Knife;
    public GameObject AnimationSkipButton;

    public AudioClip[] MissionStartingBriefings;
    public AudioClip CurrentMissionStartingBriefing;

    public float[] AnimationWaits;
    //Vehcile Enemies
    public GameObject[] L2VehicleEnemyAndSquad;
    public GameObject[] L3VehicleEnemyGuards;
    public GameObject[] L5VehicleEnemyAndSquad;
    /// <summary>
    /// Element 9 is the convoy vehicle that OkButton tags "Target" in level 5 and
    /// ParkingCounterIncrement untags, so the array needs at least ten entries. OkButton enables a
    /// splineMove on every entry.
    /// </summary>
    public GameObject[] L5ConvoyVehicles;
    public GameObject[] L7VehicleEnemyAndSquad;
    public GameObject[] L9VehicleEnemyAndSquad;
    //Level 5
    public GameObject L5EnemyVehicleA;
    public GameObject Level5EnemyVehicleB;
    public GameObject L5PosIndicator;
    /// <summary>
    /// Extra enemies per level, indexed by levelId - 1. ActivateLevel adds them to the counted
    /// children of the enemy group to get TotalEnemyGuards, and on every level except 3 to the
    /// squad total too.
    /// </summary>
    public int[] VehicleEnemyGuards;

    public Camera PlayerCam;
    public Camera DrivingCam;


    public static GameController Instance
    {
        get
        {
            // Unity's overloaded null check treats a destroyed component as null, so after the
            // scene holding the cached controller unloads, the next access searches again. That
            // search needs an object named GameController that carries this component.
            if (instance == null)
            {

                instance = GameObject.Find("GameController").GetComponent<GameController>();
            }

            return instance;
        }
    }
    /// <summary>
    /// levelId is 1-based, so level 3 reads element 2 of each per-level array here and in the
    /// methods below.
    /// </summary>
    private void Start()
    {
        CurrentMissionStartingBriefing = MissionStartingBriefings[StaticVariables.levelId - 1];
        CurrentMissionBriefingText = MissionBriefingTexts[StaticVariables.levelId - 1];

       
            StaticVariables.Reset();
        


      
            // Setup order matters for the first Update. ActivatePlayer sets Player, which
            // DetermineDirectionArrow reads, and SetAnimations sets the start and end animation
            // objects whose active state DisplayRightUI tests every frame.
            ActivateLevel();
            ActivatePlayerCars();
            ActivatePlayer();

            SetAnimations();

            SetAndDisplayStartingObjectiveText();
        


    }
    /// <summary>
    /// Marks the skip in StaticVariables.CoRoutineStopped and stops every coroutine on this
    /// controller and on the player's CharacterTrigger, so pending ones, including this class's
    /// fail or completion coroutines, do not resume. The skip coroutine is started afterwards so
    /// StopAllCoroutines does not cancel it.
    /// </summary>
    public void AnimationSkipButtonPressed()
    {
        StaticVariables.CoRoutineStopped = true;
        StopAllCoroutines();
        Player.GetComponent<CharacterTrigger>().StopAllCoroutines();
        StartCoroutine(AnimationSkipCoRoutine());
    }
    IEnumerator AnimationSkipCoRoutine()
    {

        // The fade starts first, and the 1.5 second wait gives it time to run before the cutscene
        // objects are hidden, so the swap happens under the fade. BeginFade(-1) then reverses it.
        Fade.BeginFade(1);

        
        yield return new WaitForSeconds(1.5f);
        CurrentLevelStartAnimation.SetActive(false);
        CutSceneInst.SetActive(false);

        // Clearing AnimationON hides the skip button and restores the far clip plane in the next
        // Update. Showing ObjectivePanel keeps play paused in DisplayRightUI until the player
        // confirms.
        StaticVariables.AnimationON = false;
        ObjectivePanel.SetActive(true);
        Fade.BeginFade(-1);

    }
    // Update is called once per frame
    void Update()
    {
        // The skip button mirrors AnimationON each frame.
        if (StaticVariables.AnimationON)
        {
            AnimationSkipButton.SetActive(true);

        }
        else
            AnimationSkipButton.SetActive(false);

        DetermineDirectionArrow();



       

        HealthBar.fillAmount = StaticVariables.PlayerHealth / 100;
        HealthText.text = StaticVariables.PlayerHealth.ToString();
        AmmoText.text = StaticVariables.AmmoText;


        // DisplayRightUI runs before LevelFailCheck and LevelSuccessCheck, so any controls those
        // checks switch off stay off at the end of the frame, even if DisplayRightUI enabled them
        // earlier in it.
        DisplayRightUI();


        if (StaticVariables.AnimationON)
        {
            // During a cutscene only objects within 1 unit of the main camera are drawn; 400 is
            // the normal draw distance.
            MainCamera.GetComponent<Camera>().farClipPlane = 1f;
        }
        else
            MainCamera.GetComponent<Camera>().farClipPlane = 400f;

        // All three timer labels show the same entry of TargetTime, the one DisplayRightUI counts
        // down.
        TimeText.text = ToTimerText(TargetTime[StaticVariables.levelId - 1]);
        TimeTextFPS.text = ToTimerText(TargetTime[StaticVariables.levelId - 1]);
        TimeTextSniperFPS.text = ToTimerText(TargetTime[StaticVariables.levelId - 1]);


        LevelFailCheck();
        LevelSuccessCheck();

        // ToDualDigit pads the ids to two digits, for example CarId 3 shows "03".
        CarID.text = ToDualDigit(StaticVariables.CarId);
        CharacterID.text = ToDualDigit(StaticVariables.CharachterId);
        LevelID.text = ToDualDigit(StaticVariables.levelId);


        // First-person buttons and panels are hidden while the first-person pause screen or
        // objective panel is open. The else-if is the exact opposite of the if, so one branch runs
        // every frame and the buttons come back as soon as both panels close.
        if (PauseScreenFPS.activeInHierarchy || ObjectivePanelFPS.activeInHierarchy)
        {
            for (int i = 0; i < FPSButtons.Length; i++)
            {
                FPSButtons[i].SetActive(false);
            }
            CommonControlsFPSOFF();
        }
        else if (!PauseScreenFPS.activeInHierarchy && !ObjectivePanelFPS.activeInHierarchy)
        {
            for (int i = 0; i < FPSButtons.Length; i++)
            {
                FPSButtons[i].SetActive(true);
            }
            CommonControlsFPSON();
        }
        
        //Ads Functioning through Plugins
        if ((!PauseScreen.activeInHierarchy)
            &&
            (!MissionBriefPanel.activeInHierarchy)
            &&
            (!LevelCompleteDialog.activeInHierarchy)
            &&
            (!LevelFailDialog.activeInHierarchy)
            &&
            (!RateUsDialog.activeInHierarchy)

            &&
            (!StaticVariables.AnimationON)
            &&
            (!PauseScreenFPS.activeInHierarchy)
            )
        {
            // The banner shows only when no dialog, pause screen or cutscene is up. The else-if is
            // the complement, so each frame either shows it or stops it.
            AdNetwork.showAdMob();
        }

        else if (PauseScreen.activeInHierarchy
            ||
            MissionBriefPanel.activeInHierarchy
            ||
             LevelCompleteDialog.activeInHierarchy
             ||
             LevelFailDialog.activeInHierarchy
             ||
             RateUsDialog.activeInHierarchy

             ||
             StaticVariables.AnimationON
             ||
             PauseScreenFPS.activeInHierarchy
            )
        {
            AdNetwork.stopAdMob();
        }

        // TotalEnemyGuards is set in ActivateLevel from the level's enemies plus vehicle guards.
        // This test repeats every frame while the counts match, starting a new FPSLevelCompleteSub
        // each time, and LevelSuccessCheck's OneTime flag keeps completion handling to a single
        // run.
        if (StaticVariables.TotalEnemyGuards == StaticVariables.KilledEnemyGuards)
        {
            StaticVariables.GaurdsEliminated = true;
            StaticVariables.CarStolen = true;
            // Making the first-person body kinematic stops physics from moving it after the last
            // guard falls.
            FPSPlayerForBackSwitch.GetComponent<Rigidbody>().isKinematic = true;
            if (!StaticVariables.LevelFailed)
            {
                StartCoroutine(FPSLevelCompleteSub());
            }

        }
        // Losing the whole squad fails the level. LevelFailCheck already ran in this frame, so it
        // acts on LevelFailed in the next one.
        if (StaticVariables.TotalSquadMembers == StaticVariables.KilledSquadMembers)
        {
            StaticVariables.LevelFailed = true;
            StaticVariables.AllSquadMembersDied = true;
        }
        // Level 4 only: the first shot fired makes every enemy stop patrolling. EnemiesAlerted is an
        // instance field, so this happens once per scene load.
        if (StaticVariables.ShotFired && StaticVariables.levelId == 4 && !EnemiesAlerted)
        {
            EnemiesAlerted = true;
            Debug.Log("Inside Alert Condition..");

            // Children are copied out first, and each must carry an AI component, or GetComponent
            // returns null and the assignment throws.
            GameObject[] Enemies = new GameObject[CurrentLevelEnemies.transform.childCount];

            for (int i = 0; i < CurrentLevelEnemies.transform.childCount; i++)
            {
                Enemies[i] = CurrentLevelEnemies.transform.GetChild(i).gameObject;
            }
            for (int i = 0; i < CurrentLevelEnemies.transform.childCount; i++)
            {

                Enemies[i].GetComponent<AI>().walkOnPatrol = false;

            }
        }
        // The convoy instruction shows only in level 5 while driving and not paused; Paused is
        // maintained by DisplayRightUI.
        if (StaticVariables.levelId == 5 && PlayerCar.activeInHierarchy)
        {
            if (StaticVariables.Paused)
            {
                RemainInConvoyInst.SetActive(false);
            }
            else
                RemainInConvoyInst.SetActive(true);

        }
        else
            RemainInConvoyInst.SetActive(false);

    }
    /// <summary>
    /// Counts a parking event for level 5's convoy, removes the "Target" tag that OkButton gave
    /// convoy vehicle 9, then shows the direction arrow again.
    /// </summary>
    public void ParkingCounterIncrement()
    {
        StaticVariables.ParkingCounter++;
        L5ConvoyVehicles[9].tag = "Untagged";
        DirectionArrow.SetActive(true);
    }
    IEnumerator FPSLevelCompleteSub()
    {
        // The 2 second delay and the second LevelFailed test let a failure in that window, such as
        // the squad dying, win over completion.
        yield return new WaitForSeconds(2f);
        if (!StaticVariables.LevelFailed)
        {
            StaticVariables.LevelComplete = true;
        }
    }
    /// <summary>
    /// Waits 1.5 seconds, fades, and after another 1.5 seconds writes a per-level message for
    /// levels 1 to 10 into the first-person objective panel. It then shows the panel and fades
    /// back; any other level id leaves the previous text.
    /// </summary>
    IEnumerator SwitchtoThirdPersonObjectiveCoRolutine()
    {
        yield return new WaitForSeconds(1.5f);
        Fade.BeginFade(1);
        yield return new WaitForSeconds(1.5f);
        if (StaticVariables.levelId == 1)
        {
            ObjectiveTextFPS.text = "Well Done ... Gaurde Eliminated! Now Walk Towards the Blue Mark..";
        }
        else if (StaticVariables.levelId == 2)
        {
            ObjectiveTextFPS.text = "That Was Tough.. Now Enter in Blue Mark...";

        }
        else if (StaticVariables.levelId == 3)
        {
            ObjectiveTextFPS.text = "Nice Shooting.. Now Enter in Blue Mark...";

        }
        else if (StaticVariables.levelId == 4)
        {
            ObjectiveTextFPS.text = "That Was Tricky... Now Walk Into the Blue Mark...";

        }
        else if (StaticVariables.levelId == 5)
        {
            ObjectiveTextFPS.text = "That Would Tell Them a Lesson... Now Walk Into the Blue Mark...";

        }
        else if (StaticVariables.levelId == 6)
        {
            ObjectiveTextFPS.text = "Good Job... Now Walk Into The Blue Mark...";

        }
        else if (StaticVariables.levelId == 7)
        {
            ObjectiveTextFPS.text = "Nice & Clean... Now Walk Into The Blue Mark...";

        }
        else if (StaticVariables.levelId == 8)
        {
            ObjectiveTextFPS.text = "That Was Close!! Now Walk Into The Blue Mark...";

        }
        else if (StaticVariables.levelId == 9)
        {
            ObjectiveTextFPS.text = "That's All of Them!! Now Walk Into The Blue Mark...";

        }
        else if (StaticVariables.levelId == 10)
        {
            ObjectiveTextFPS.text = "That Took Extrordinary Skill!! Now Walk Into The Blue Mark...";

        }
        ObjectivePanelFPS.SetActive(true);
        Fade.BeginFade(-1);
    }
    public void SwitchWeapon()
    {
    }
    /// <summary>
    /// Hiding ObjectivePanelFPS lets Update re-enable the first-person buttons and panels on the
    /// next frame.
    /// </summary>
    public void OkButtonFPSObjectivePanel()
    {
        FPSDirectionArrow.SetActive(true);
        ObjectivePanelFPS.SetActive(false);

    }

    public void FPSPlayerON()
    {
        FPSCombinedObjects.SetActive(true);
        FPSPlayer.SetActive(true);
    }
    /// <summary>
    /// This is not the mirror of FPSPlayerON: it deactivates every entry of FPSObjects and the
    /// combined parent, rather than FPSPlayer by name.
    /// </summary>
    public void FPSPlayerOFF()
    {

        for (int i = 0; i < FPSObjects.Length; i++)
        {
            FPSObjects[i].SetActive(false);
        }
        FPSCombinedObjects.SetActive(false);

    }
    public void FPSControlsON()
     {

        for (int i = 0; i < FPSControls.Length; i++)
        {
            FPSControls[i].SetActive(true);

        }

    }
    public void FPSControlsOFF()
    {

        for (int i = 0; i < FPSControls.Length; i++)
        {
            FPSControls[i].SetActive(false);

        }

    }
    /// <summary>
    /// Cycles levelId through 1 to 10: 10 becomes 0 and is then incremented to 1, 4 becomes 5, and
    /// any value above 10 is left unchanged.
    /// </summary>
    public void ChangeLevelID()
    {
        if (StaticVariables.levelId ==10)
        {
            StaticVariables.levelId=0;
        }
        if (StaticVariables.levelId <10)
        {
            StaticVariables.levelId++;
        }
    }
    /// <summary>
    /// Cycles CharachterId through 1 to 4 the same way, with 4 wrapping to 1.
    /// </summary>
    public void ChangeCharacterID()
    {
        if (StaticVariables.CharachterId == 4)
        {
            StaticVariables.CharachterId = 0;
        }
        if (StaticVariables.CharachterId < 4)
        {
            StaticVariables.CharachterId++;
        }
    }
    /// <summary>
    /// Same 1 to 4 cycle for CarId, with 4 wrapping to 1 and values above 4 left unchanged.
    /// </summary>
    public void ChangeCarID()
    {
        if (StaticVariables.CarId == 4)
        {
            StaticVariables.CarId = 0;
        }
        if (StaticVariables.CarId < 4)
        {
            StaticVariables.CarId++;
        }
    }
    /// <summary>
    /// Runs each frame. Once the current level's time reaches 0 or LevelFailed is set, and unless
    /// the level is already complete, controls are kept off and ToiletAnimON makes DisplayRightUI
    /// show the cutscene border. OneTime2 ensures LevelFailSub starts only once.
    /// </summary>
    public void LevelFailCheck()
    {
        if (TargetTime[StaticVariables.levelId - 1] <= 0 || StaticVariables.LevelFailed)
        {
            if (!StaticVariables.LevelComplete)
            {
                WalkingControlsOFF();
                CommonControlsOFF();
                CarControls.SetActive(false);
                StaticVariables.ToiletAnimON = true;
                if (!StaticVariables.OneTime2)
                {
                    StartCoroutine(LevelFailSub());
                    StaticVariables.OneTime2 = true;
                }
            }
        }
    }
    IEnumerator LevelFailSub()

    {
        // Fade out and wait, so the switch from the first-person rig back to the third-person
        // objects happens behind the fade.
        Fade.BeginFade(1);
        yield return new WaitForSeconds(1.5f);
        if (FPSPlayerForBackSwitch.activeInHierarchy)
        {

            // Objects tagged GUIClone are looked up by tag at this moment and hidden before the
            // first-person rig is shut down.
            FPSGUIObjects = GameObject.FindGameObjectsWithTag("GUIClone");
            for (int i = 0; i < FPSGUIObjects.Length; i++)
            {
                FPSGUIObjects[i].SetActive(false);
            }

            
            // The ragdoll takes the first-person body's pose, so a death in first person shows
            // where the player stood.
            PlayerRaggDoll.transform.position = FPSPlayerForBackSwitch.transform.position;
            PlayerRaggDoll.transform.rotation = FPSPlayerForBackSwitch.transform.rotation;

            // If the player is still alive here, the failure came from the timer or the
            // LevelFailed flag rather than death, and InFPSModeTimeOver records that for the
            // branch below.
            if (!StaticVariables.PlayerDead)
            {
                StaticVariables.InFPSModeTimeOver = true;
            }
            FPSPlayerOFF();
            FPSControlsOFF();

        }
        // A dead player gets the third-person objects plus the ragdoll; a first-person timeout
        // gets the third-person objects only. In both branches DrivingCombinedObjects ends
        // inactive.
        if (StaticVariables.PlayerDead)
        {
            
                DrivingCombinedObjects.SetActive(true);
                DrivingCombinedObjects.SetActive(false);
                ThirdPersonCombinedObjects.SetActive(true);
                PlayerRaggDoll.SetActive(true);
           
           
        }
        if (StaticVariables.InFPSModeTimeOver)
        {
            
                DrivingCombinedObjects.SetActive(true);
                DrivingCombinedObjects.SetActive(false);
                ThirdPersonCombinedObjects.SetActive(true);
            
        }
            yield return new WaitForSeconds(0.5f);
        

            DirectionArrow.SetActive(false);
        if (PlayerCar.activeInHierarchy)
        {
            PlayerCar.GetComponent<Rigidbody>().isKinematic = true;

        }
        // Setting LevelFailed here also covers the timer-only path, where it was not yet set.
        StaticVariables.LevelFailed = true;       
        Fade.BeginFade(-1);
        if (StaticVariables.PlayerDead)
        {
            // A dead player's ragdoll stays on screen 4 more seconds before the fail dialog. Other
            // failures show the dialog at once, hiding level 5's position indicator first.
            yield return new WaitForSeconds(4f);
            LevelFailDialog.SetActive(true);
        }
        else
        {

            if (StaticVariables.levelId == 5)
            {
                L5PosIndicator.SetActive(false);
            }
            LevelFailDialog.SetActive(true);
        }
    }
    /// <summary>
    /// Runs each frame but acts once, guarded by OneTime. Cash and unlock are saved immediately,
    /// controls switch off, and the dialog coroutine is chosen by whether the first-person body is
    /// active.
    /// </summary>
    public void LevelSuccessCheck()
    {
        if (StaticVariables.LevelComplete && !StaticVariables.OneTime)
        {
            
            AwardCash();
            LevelUnlock();
            WalkingControlsOFF();
            CommonControlsOFF();
            CarControls.SetActive(false);
            if (FPSPlayerForBackSwitch.activeInHierarchy)
            {
                StartCoroutine(LevelCompleteSubFPS());
            }
            else
                StartCoroutine(LevelCompleteSub());

            StaticVariables.OneTime = true;
        }
    }
    IEnumerator LevelCompleteSub()

    {
        // Third-person completion only needs a 2 second pause before the dialogs.
        yield return new WaitForSeconds(2f);
        LevelCompleteDialog.SetActive(true);
        RateUsDialog.SetActive(true);
    }
    IEnumerator LevelCompleteSubFPS()

    {
        Fade.BeginFade(1);
        yield return new WaitForSeconds(1.5f);

        // Player is moved to the first-person body's pose before being activated below, so the
        // third-person character appears where the first-person one stood.
        Player.transform.position = FPSPlayerForBackSwitch.transform.position;
        Player.transform.rotation = FPSPlayerForBackSwitch.transform.rotation;

        // The test is repeated after the 1.5 second wait. When it holds, GUIClone objects are
        // hidden and the rig is shut down as in LevelFailSub.
        if (FPSPlayerForBackSwitch.activeInHierarchy)
        {

            FPSGUIObjects = GameObject.FindGameObjectsWithTag("GUIClone");
            for (int i = 0; i < FPSGUIObjects.Length; i++)
            {
                FPSGUIObjects[i].SetActive(false);
            }

            StaticVariables.LevelCompleteInFPSMode = true;
            FPSPlayerOFF();
            FPSControlsOFF();

        }
       
            DrivingCombinedObjects.SetActive(true);
            DrivingCombinedObjects.SetActive(false);
            ThirdPersonCombinedObjects.SetActive(true);
            Player.SetActive(true);
       

        yield return new WaitForSeconds(0.5f);
        DirectionArrow.SetActive(false);
        Fade.BeginFade(-1);
        yield return new WaitForSeconds(2f);
        LevelCompleteDialog.SetActive(true);
        RateUsDialog.SetActive(true);
    }
    /// <summary>
    /// Unlocks the next level only when the finished level is the highest one unlocked. With 3
    /// stored, finishing level 3 stores 4, replaying level 2 leaves 3, and level 10 unlocks
    /// nothing. PlayerPrefs.GetInt returns 0 for a missing key, so nothing unlocks until the key
    /// holds a level id.
    /// </summary>
    public void LevelUnlock()
    {
        if (StaticVariables.levelId == PlayerPrefs.GetInt(StaticVariables.LevelPrefs))
        {
            if (StaticVariables.levelId < 10)
            {
                PlayerPrefs.SetInt(StaticVariables.LevelPrefs, PlayerPrefs.GetInt(StaticVariables.LevelPrefs) + 1);
            }
        }
    }
    /// <summary>
    /// Returns minutes:seconds. For example, 125.7 gives "02:05".
    /// </summary>
    string ToTimerText(float seconds)
    {

        // The cast truncates toward zero, so 59.9 seconds reads "00:59".
        float secondsPart = seconds % 60;
        int minutes = (int)seconds / 60;
        return ToDualDigit(minutes)+":" + ToDualDigit((int)secondsPart);
    }
    /// <summary>
    /// Worded duration: 90 gives "01Min, 30Sec", while 120, whose seconds part pads to "00", gives
    /// "02Minutes".
    /// </summary>
    string ToMinutesSeconds(float seconds)
    {
        //Check of one digit to show proper timing intervals
        
        float secondsPart = seconds % 60;
        int minutes = (int)seconds / 60;
        if ((!ToDualDigit((int)secondsPart).Equals("00")))
        {
            return ToDualDigit(minutes) + "Min, " + ToDualDigit((int)secondsPart) + "Sec";
        }
        return ToDualDigit(minutes) + "Minutes";
    }
    /// <summary>
    /// Pads values below 10 with a leading zero: 7 gives "07", 12 gives "12".
    /// </summary>
    string ToDualDigit(int value)
    {

        if (value < 10)
        {
            return "0" + value;
        }
        return string.Empty + value;
    }
    /// <summary>
    /// Start and end animations are chosen by child index levelId - 1. They must be set before the
    /// first DisplayRightUI call, which reads their active state.
    /// </summary>
    public void SetAnimations()
    {
        CurrentLevelStartAnimation = LevelStartAnimations.transform.GetChild(StaticVariables.levelId - 1).gameObject;
        CurrentLevelEndAnimation = LevelEndAnimations.transform.GetChild(StaticVariables.levelId - 1).gameObject;
    }
    /// <summary>
    /// Every frame this either runs the game or pauses it, depending on whether any overlay,
    /// cutscene or repaint instruction is open. The second condition is the complement of the
    /// first, so one branch always runs.
    /// </summary>
    public void DisplayRightUI()
    {
        //Third Person Ones
        if ((!PauseScreen.activeInHierarchy)
            &&
            (!ObjectivePanel.activeInHierarchy)
            &&
            (!MissionBriefPanel.activeInHierarchy)
            &&
            (!LevelCompleteDialog.activeInHierarchy)
            &&
            (!LevelFailDialog.activeInHierarchy)
            &&
            (!RateUsDialog.activeInHierarchy)
            &&
            (!CurrentLevelStartAnimation.activeInHierarchy)
            &&
            (!CurrentLevelEndAnimation.activeInHierarchy)
            &&
            (!RepaintCarInst.activeInHierarchy)
            )
        {
            if (!StaticVariables.AnimationON)
            {
                // The countdown uses scaled frame time, so with Time.timeScale at 0 the timer also
                // stops.
                TargetTime[StaticVariables.levelId - 1] -= Time.deltaTime;
            }
            
                StaticVariables.Paused = false;
                MainCamera.GetComponent<AudioListener>().enabled = true;
                MainCamera.GetComponent<AudioSource>().mute = false;
                MainCamera.GetComponent<Camera>().enabled = true;
            
            if (!StaticVariables.LevelComplete)
            {
                
                    CommonControlsON();
                    CutSceneBorder.SetActive(false);


                    // The control set follows the active body: car first, then the on-foot
                    // character, and the first-person controls when neither is active.
                    if (PlayerCar.activeInHierarchy)
                    {
                        CarControls.SetActive(true);
                    }
                    else if (Player.activeInHierarchy)
                    {
                        WalkingControlsON();
                    }
                    else
                    {
                        WalkingControlsOFF();
                        FPSControlsON();
                    }

                
            }

        }
        else if ((PauseScreen.activeInHierarchy)
                    ||
                    (ObjectivePanel.activeInHierarchy)
                    ||
                    (MissionBriefPanel.activeInHierarchy)
                    ||
                    (LevelCompleteDialog.activeInHierarchy)
                    ||
                    (LevelFailDialog.activeInHierarchy)
                    ||
                    (RateUsDialog.activeInHierarchy)
                    ||
                    (CurrentLevelStartAnimation.activeInHierarchy)
                    ||
                    (CurrentLevelEndAnimation.activeInHierarchy)
                    ||
                     (RepaintCarInst.activeInHierarchy)
                    )
        {

            // Any open overlay pauses play, turning off audio and all control sets. The cutscene
            // border shows for the start and end animations, the repaint instruction, or a failure
            // in progress through ToiletAnimON.
            StaticVariables.Paused = true;
            MainCamera.GetComponent<AudioListener>().enabled = false;
            MainCamera.GetComponent<AudioSource>().mute = true;
            WalkingControlsOFF();
            CommonControlsOFF();
            FPSControlsOFF();
            CarControls.SetActive(false);
            if ((CurrentLevelStartAnimation.activeInHierarchy)
                ||
                (CurrentLevelEndAnimation.activeInHierarchy)
                ||
                (RepaintCarInst.activeInHierarchy)
                ||
               (StaticVariables.ToiletAnimON)
                )
            {
                CutSceneBorder.SetActive(true);
            }
            else
                CutSceneBorder.SetActive(false);

        }


        
    }
    public void WalkingControlsON()
    {

        Jump.enabled = true;
        JoyStickBackGround.enabled = true;
        JoyStick.enabled = true;


    }
    public void WalkingControlsOFF()
    {
        Jump.enabled = false;

        JoyStick.enabled = false;
        JoyStickBackGround.enabled = false;


    }
    /// <summary>
    /// In first-person mode the third-person pause button, timer and cash panels stay hidden, and
    /// CommonControlsFPSON shows the first-person versions instead.
    /// </summary>
    public void CommonControlsON()
    {
        if (!FPSPlayerForBackSwitch.activeInHierarchy)
        {
            PauseButton.SetActive(true);

            TimePanel.SetActive(true);


            CashPanel.SetActive(true);
        }
        else
        {
            PauseButton.SetActive(false);

            TimePanel.SetActive(false);


            CashPanel.SetActive(false);
        }
    }
    public void CommonControlsOFF()
    {
        PauseButton.SetActive(false);
        TimePanel.SetActive(false);

        CashPanel.SetActive(false);


    }
    /// <summary>
    /// The sniper timer is shown only on levels 4 and 9, but CommonControlsFPSOFF hides it on every
    /// level.
    /// </summary>
    public void CommonControlsFPSON()
    {
        if (StaticVariables.levelId == 4 || StaticVariables.levelId == 9)
        {
            TimerSniperFPS.SetActive(true);
        }

        KillCounter.SetActive(true);
        HealthPanel.SetActive(true);
        AmmoPanel.SetActive(true);
        TimePanelFPS.SetActive(true);
        CashPanelFPS.SetActive(true);
    }
    public void CommonControlsFPSOFF()
    {
        TimerSniperFPS.SetActive(false);
        TimePanelFPS.SetActive(false);
        CashPanelFPS.SetActive(false);
        KillCounter.SetActive(false);
        HealthPanel.SetActive(false);
        AmmoPanel.SetActive(false);

    }
    /// <summary>
    /// Adds this level's reward to saved cash. A missing key counts as 0, so a first award of 500
    /// stores 500.
    /// </summary>
    public void AwardCash()
    {
        PlayerPrefs.SetInt(StaticVariables.Cash, PlayerPrefs.GetInt(StaticVariables.Cash) + LevelAwardCash[StaticVariables.levelId - 1]);
    }
    /// <summary>
    /// Activates child levelId - 1 of each container and sets the totals that Update compares with
    /// kills. For level 2 with 6 enemy children, 4 squad children and VehicleEnemyGuards[1] = 3,
    /// this gives 9 guards and 7 squad members; on level 3 the squad total is the child count
    /// alone.
    /// </summary>
    public void ActivateLevel()
    {
        CurrentLevel = Levels.transform.GetChild(StaticVariables.levelId - 1).gameObject;
        CurrentLevel.SetActive(true);

        CurrentLevelProp = LevelProps.transform.GetChild(StaticVariables.levelId - 1).gameObject;
        CurrentLevelProp.SetActive(true);
       

        CurrentLevelEnemies = LevelEnemies.transform.GetChild(StaticVariables.levelId - 1).gameObject;
        CurrentLevelEnemies.SetActive(true);

        CurrentLevelSquad = LevelSquads.transform.GetChild(StaticVariables.levelId - 1).gameObject;
        CurrentLevelSquad.SetActive(true);

        StaticVariables.TotalEnemyGuards = CurrentLevelEnemies.transform.GetChildCount();
        StaticVariables.TotalEnemyGuards += VehicleEnemyGuards[StaticVariables.levelId - 1];
        if (StaticVariables.levelId == 3)
        {
            StaticVariables.TotalSquadMembers = CurrentLevelSquad.transform.GetChildCount();
            
        }
        else
            StaticVariables.TotalSquadMembers = CurrentLevelSquad.transform.GetChildCount() + VehicleEnemyGuards[StaticVariables.levelId - 1];

        // The weapons group is only selected here, not activated.
        CurrentLevelWeapons = LevelWeapons.transform.GetChild(StaticVariables.levelId - 1).gameObject;
    }
    /// <summary>
    /// The character and its ragdoll come from the CharachterId slot, while the spawn pose comes
    /// from the levelId - 1 slot of PlayerPositions.
    /// </summary>
    public void ActivatePlayer()
    {
        Player = Characters[StaticVariables.CharachterId];
        PlayerRaggDoll = CharacterRaggDolls[StaticVariables.CharachterId];
        Player.transform.position = PlayerPositions[StaticVariables.levelId - 1].transform.position;
        Player.transform.rotation = PlayerPositions[StaticVariables.levelId-1].transform.rotation;
        Player.SetActive(true);

    }


   
    /// <summary>
    /// Car body and mesh are both placed on the level's car spawn, and only the mesh is activated
    /// here.
    /// </summary>
    public void ActivatePlayerCars()
    {

        PlayerCar.transform.position = CarPositions[StaticVariables.levelId - 1].transform.position;
        PlayerCar.transform.rotation = CarPositions[StaticVariables.levelId - 1].transform.rotation;

        PlayerCarMesh.transform.position = CarPositions[StaticVariables.levelId - 1].transform.position;
        PlayerCarMesh.transform.rotation = CarPositions[StaticVariables.levelId - 1].transform.rotation;
        
            PlayerCarMesh.SetActive(true);
        
    }
    
    /// <summary>
    /// Called every frame. The arrow is taken as the first child of the on-foot character or the
    /// car, checked in that order, and falls back to FPSDirectionArrow when neither is active.
    /// </summary>
    public void DetermineDirectionArrow()
    {

        if (Player.activeInHierarchy)
        {
            DirectionArrow = Player.transform.GetChild(0).gameObject;
        }
        else if (PlayerCar.activeInHierarchy)
        {
            DirectionArrow = PlayerCar.transform.GetChild(0).gameObject;
        }
        else
        {


            DirectionArrow = FPSDirectionArrow;

        }
    }

    /// <summary>
    /// Opening MissionBriefPanel pauses play through DisplayRightUI until MissionBriefPanelOkButton
    /// closes it. The briefing clip plays on the AudioSource attached to MissionBriefText.
    /// </summary>
    public void SetAndDisplayStartingObjectiveText()
    {
        ObjectiveText.text = FirstObjectives[StaticVariables.levelId - 1];
        MissionBriefText.text = CurrentMissionBriefingText;
        MissionBriefPanel.SetActive(true);
        CutSceneText.text = CutSceneTexts[StaticVariables.levelId - 1];
        LevelNo.text = ToDualDigit(StaticVariables.levelId);
        LevelNoMissionBriefText.text = ToDualDigit(StaticVariables.levelId);
        MissionBriefText.GetComponent<AudioSource>().PlayOneShot(CurrentMissionStartingBriefing);

    }
    IEnumerator BikeFreezeSub()
    {
        yield return new WaitForSeconds(0.6f);
    }
    /// <summary>
    /// Keeps the car's pitch, sets its yaw to -180 degrees and zeroes its roll. It does nothing
    /// when the car is inactive.
    /// </summary>
    public void ResetCar()
    {
        if (PlayerCar.activeInHierarchy)
        {
            PlayerCar.transform.rotation = Quaternion.Euler(PlayerCar.transform.rotation.eulerAngles.x, -180, 0);
        }
    }
    /// <summary>
    /// The DirectionArrow test uses Unity's object bool conversion, which is false for null or
    /// destroyed objects. The car's Rigidbody stops being kinematic here, and swapping the brief
    /// panel for ObjectivePanel keeps play paused until OkButton.
    /// </summary>
    public void MissionBriefPanelOkButton()

    {
        if (DirectionArrow)
        {
            DirectionArrow.SetActive(true);
        }
        if (PlayerCar.activeInHierarchy)
        {
            PlayerCar.GetComponent<Rigidbody>().isKinematic = false;
        }

        MissionBriefPanel.SetActive(false);


        ObjectivePanel.SetActive(true);
    }
    public void OkButton()

    {
        if (DirectionArrow)
        {
            DirectionArrow.SetActive(true);
        }
        if (PlayerCar.activeInHierarchy)
        {
            PlayerCar.GetComponent<Rigidbody>().isKinematic = false;
        }
        // In level 5 while driving, closing the objective starts every convoy vehicle's splineMove
        // and marks vehicle 9 as the "Target".
        if (StaticVariables.levelId == 5)
        {
            if (PlayerCar.activeInHierarchy)
            {
                for (int i = 0; i < L5ConvoyVehicles.Length; i++)
                {

                    L5ConvoyVehicles[i].GetComponent<SWS.splineMove>().enabled = true;

                }
                L5ConvoyVehicles[9].tag = "Target";
            }
        }

        ObjectivePanel.SetActive(false);
    }


    public void RateUsDialogLaterPressed()
    {
        RateUsDialog.SetActive(false);

    }
    public void RateUsDialogRateUSPressed()
    {

        // The store link comes from AdNetwork.rateUsLink.
        Application.OpenURL(AdNetwork.rateUsLink());
        RateUsDialog.SetActive(false);
    }
    /// <summary>
    /// Every scene exit sets ReStarted before loading; the next level starts from the character
    /// selection scene.
    /// </summary>
    public void NextLevelButton()
    {
        AdNetwork.showAdMobInterstitialBackUnity();
        StaticVariables.ReStarted = true;
        SceneManager.LoadScene("CharachterSelection");
    }
    public void PauseHomeButton()
    {
        // Time.timeScale is global and survives a scene load, so it is reset to 1 here after the
        // pause set it to 0.
        Time.timeScale = 1f;
        StaticVariables.ReStarted = true;
        SceneManager.LoadScene("MainMenu");
    }
    public void PauseRestartButton()
    {
        Time.timeScale = 1f;
        StaticVariables.ReStarted = true;
        SceneManager.LoadScene("GamePlayNew");
    }

    public void LevelFailRestart()
    {
        AdNetwork.ShowChartBoost();
        StaticVariables.ReStarted = true;
        SceneManager.LoadScene("GamePlayNew");
    }
    public void LevelFailHome()
    {

        AdNetwork.ShowChartBoost();
        StaticVariables.ReStarted = true;
        SceneManager.LoadScene("MainMenu");
    }
    public void LevelSuccessRestart()
    {
        AdNetwork.ShowChartBoost();
        StaticVariables.ReStarted = true;
        SceneManager.LoadScene("GamePlayNew");
    }
    public void LevelSuccessHome()
    {
        AdNetwork.ShowChartBoost();
        StaticVariables.ReStarted = true;
        SceneManager.LoadScene("MainMenu");
    }
    public void PauseButtonPressed()
    {
        AdNetwork.ShowChartBoost();
        // Stopping time also halts the countdown and any WaitForSeconds coroutine until a resume
        // or exit button sets the scale back to 1.
        Time.timeScale = 0f;
        PauseScreen.SetActive(true);
    }
    public void PauseButtonPressedFPS()
    {
        AdNetwork.ShowChartBoost();
        Time.timeScale = 0f;
        PauseScreenFPS.SetActive(true);
    }
    public void ResumeButtonPressedFPS()
    {

        Time.timeScale = 1f;
        PauseScreenFPS.SetActive(false);
    }
    public void ResumeButtonPressed()
    {

        Time.timeScale = 1f;
        PauseScreen.SetActive(false);
    }
    
    IEnumerator Wait()
    {
        
            yield return new WaitForSeconds(2);
        
    }

}
