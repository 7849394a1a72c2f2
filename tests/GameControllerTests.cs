/*
 * xUnit tests that drive GameController through the scene that GamePlayNewScene builds. They step
 * the engine frame by frame and assert on object activity, HUD text, StaticVariables and
 * PlayerPrefs. Each test starts with Load, which wipes PlayerPrefs, restores timeScale and sets
 * level, character and car before building a fresh scene. Play, Drive and SwitchToFPS act for the
 * player and the game's other scripts. Delays are checked by running just under and just over
 * them, which depends on the 0.05 s frame.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scene, StaticVariables, PlayerPrefs and Time are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameControllerTests
{
    GameController Game;

    /// <summary>
    /// The countdown is expected to write back into this TargetTime entry, so this reads the time
    /// left.
    /// </summary>
    float TimeLeft { get { return Game.TargetTime[StaticVariables.levelId - 1]; } }

    // A fresh scene of the level with character 2 and car 1, empty PlayerPrefs and timeScale 1.
    void Load(int level)
    {
        // DeleteAll also removes PlayerPrefs.txt from the working folder, so cash saved by an
        // earlier test can't leak in.
        PlayerPrefs.DeleteAll();
        // timeScale multiplies each frame's deltaTime, so a 0 left by an earlier pause would
        // freeze every wait.
        Time.timeScale = 1f;
        StaticVariables.levelId = level;
        StaticVariables.CharachterId = 2;
        StaticVariables.CarId = 1;
        Game = GamePlayNewScene.Load();
    }
    // The player closes the brief and the objective.
    void Play()
    {
        Game.MissionBriefPanelOkButton();
        Game.OkButton();
        // One frame lets Update see the closed panels.
        Engine.Frame(0.05f);
    }
    // Getting into the car, as the game's other scripts do it.
    void Drive()
    {
        Game.Player.SetActive(false);
        Game.PlayerCar.SetActive(true);
        Engine.Frame(0.05f);
    }
    // Leaving third person for FPS, as the game's other scripts do it.
    void SwitchToFPS()
    {
        Game.ThirdPersonCombinedObjects.SetActive(false);
        Game.FPSPlayerON();
        Engine.Frame(0.05f);
    }
    static string Output(Action action)
    {
        // Console.Out is put back in finally, so a throwing action can't leave later tests writing
        // into the buffer.
        TextWriter Before = Console.Out;
        StringWriter Printed = new StringWriter();
        Console.SetOut(Printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(Before);
        }
        return Printed.ToString();
    }

    [Fact]
    public void LevelStartTurnsOnTheLevelPlayerAndBrief()
    {
        // AudioSource.PlayOneShot prints the clip's name, so capturing Load catches the level's
        // briefing clip.
        string Printed = Output(() => Load(3));

        foreach (GameObject Parent in new[] { Game.Levels, Game.LevelProps, Game.LevelEnemies, Game.LevelSquads })
        {
            // For level 3, only child index 2 is on in each per-level parent.
            Assert.Equal(Enumerable.Range(0, 10).Select(i => i == 2), Enumerable.Range(0, 10).Select(i => Parent.transform.GetChild(i).gameObject.activeSelf));
        }
        // Level 3 has 4 enemies (2 + 2 % 3) plus VehicleEnemyGuards[2] = 1, so 5 guards in total.
        Assert.Equal(Game.CurrentLevelEnemies.transform.childCount + Game.VehicleEnemyGuards[2], StaticVariables.TotalEnemyGuards);
        Assert.Same(Game.Characters[2], Game.Player);
        Assert.True(Game.Player.activeInHierarchy);
        // Positions are x = index + 1, so the player and car for level 3 stand at x = 3.
        Assert.Equal(Game.PlayerPositions[2].transform.position, Game.Player.transform.position);
        Assert.True(Game.PlayerCarMesh.activeSelf);
        Assert.Equal(Game.CarPositions[2].transform.position, Game.PlayerCarMesh.transform.position);
        Assert.True(Game.MissionBriefPanel.activeSelf);
        // Level numbers are expected with two digits, "03".
        Assert.Equal(new[] { "Level 3 brief", "Level 3 first objective", "Level 3 cut scene", "03", "03" },
            new[] { Game.MissionBriefText.text, Game.ObjectiveText.text, Game.CutSceneText.text, Game.LevelNo.text, Game.LevelNoMissionBriefText.text });
        Assert.Contains("Briefing3", Printed);
    }

    [Theory]
    [InlineData(3, false)]
    [InlineData(2, true)]
    public void SquadTotalLeavesVehicleGuardsOutOnlyInLevel3(int level, bool withVehicleGuards)
    {
        Load(level);
        // Level 3 has 1 squad member and no vehicle guards counted; level 2 has 2 members plus 3
        // vehicle guards, so 5.
        Assert.Equal(Game.CurrentLevelSquad.transform.childCount + (withVehicleGuards ? Game.VehicleEnemyGuards[level - 1] : 0), StaticVariables.TotalSquadMembers);
    }

    [Fact]
    public void HudShowsTheStateAndTheCountdownRuns()
    {
        Load(3);
        // 125.7 s must show as 02:05, so seconds are cut off rather than rounded, which would give
        // 02:06.
        Game.TargetTime[2] = 125.7f;
        Engine.Frame(0.05f);
        Assert.Equal(new[] { "02:05", "02:05", "02:05" }, new[] { Game.TimeText.text, Game.TimeTextFPS.text, Game.TimeTextSniperFPS.text });

        Play();
        StaticVariables.PlayerHealth = 45;
        StaticVariables.AmmoText = "12/60";
        float Before = TimeLeft;
        // 100 frames of 0.05 s must take 5 s off the countdown, checked to two decimals.
        Engine.Run(5);
        Assert.Equal(Before - 5, TimeLeft, 2);
        // Health 45 of 100 gives a fill of 0.45.
        Assert.Equal(0.45f, Game.HealthBar.fillAmount, 3);
        Assert.Equal(new[] { "45", "12/60", "03", "02", "01" }, new[] { Game.HealthText.text, Game.AmmoText.text, Game.LevelID.text, Game.CharacterID.text, Game.CarID.text });
        // DirectionArrow is expected to follow the body in use: the character's Arrow child, then
        // the car's, then the FPS arrow.
        Assert.Same(Game.Player.transform.GetChild(0).gameObject, Game.DirectionArrow);
        Assert.True(Game.Jump.enabled);
        Assert.False(Game.CarControls.activeSelf);

        Drive();
        Assert.Same(Game.PlayerCar.transform.GetChild(0).gameObject, Game.DirectionArrow);
        Assert.True(Game.CarControls.activeSelf);

        Game.PlayerCar.SetActive(false);
        SwitchToFPS();
        Assert.Same(Game.FPSDirectionArrow, Game.DirectionArrow);
        Assert.False(Game.Jump.enabled);
        Assert.All(Game.FPSControls, c => Assert.True(c.activeSelf));
    }

    [Fact]
    public void CountdownStandsStillWhileAnythingIsUp()
    {
        Load(3);
        Play();
        // Each of these objects alone must hold the countdown still for a whole second; the name
        // is passed so a failure says which one.
        foreach (string Name in new[] { "PauseScreen", "ObjectivePanel", "MissionBriefPanel", "LevelCompleteDialog", "LevelFailDialog", "RateUsDialog", "CurrentLevelStartAnimation", "CurrentLevelEndAnimation", "RepaintCarInst" })
        {
            GameObject Shown = (GameObject)typeof(GameController).GetField(Name).GetValue(Game);
            Shown.SetActive(true);
            float Before = TimeLeft;
            Engine.Run(1);
            Assert.True(Before == TimeLeft, Name);
            Shown.SetActive(false);
        }
        // The animation flag alone must also hold it.
        StaticVariables.AnimationON = true;
        float Still = TimeLeft;
        Engine.Run(1);
        Assert.Equal(Still, TimeLeft);
    }

    [Fact]
    public void BriefAndObjectiveButtonsCloseTheirPanels()
    {
        Load(3);
        Drive();
        Game.MissionBriefPanelOkButton();
        Assert.False(Game.MissionBriefPanel.activeSelf);
        Assert.True(Game.ObjectivePanel.activeSelf);

        Game.OkButton();
        Assert.False(Game.ObjectivePanel.activeSelf);
        Assert.True(Game.DirectionArrow.activeSelf);
        Assert.False(Game.PlayerCar.GetComponent<Rigidbody>().isKinematic);

        Game.ObjectivePanelFPS.SetActive(true);
        Game.OkButtonFPSObjectivePanel();
        Assert.False(Game.ObjectivePanelFPS.activeSelf);
        Assert.True(Game.FPSDirectionArrow.activeSelf);
    }

    [Fact]
    public void PauseFreezesTimeAndHidesTheFPSHud()
    {
        Load(4);
        Play();
        Game.PauseButtonPressed();
        float Before = TimeLeft;
        Engine.Run(1);
        Assert.Equal(Before, TimeLeft);
        Assert.True(Game.PauseScreen.activeSelf);
        Game.ResumeButtonPressed();
        Engine.Run(1);
        Assert.False(Game.PauseScreen.activeSelf);
        Assert.True(TimeLeft < Before);

        SwitchToFPS();
        GameObject[] Hud = new[] { Game.TimerSniperFPS, Game.KillCounter, Game.HealthPanel, Game.AmmoPanel, Game.TimePanelFPS, Game.CashPanelFPS }.Concat(Game.FPSButtons).ToArray();
        Assert.All(Hud, o => Assert.True(o.activeSelf));
        // Pausing in FPS mode must hide every HUD part listed above and resuming must show them
        // all again.
        Game.PauseButtonPressedFPS();
        Engine.Frame(0.05f);
        Assert.All(Hud, o => Assert.False(o.activeSelf));
        Game.ResumeButtonPressedFPS();
        Engine.Frame(0.05f);
        Assert.All(Hud, o => Assert.True(o.activeSelf));

        // A wait stands still too: the completion that the last guard starts does not come.
        StaticVariables.KilledEnemyGuards = StaticVariables.TotalEnemyGuards;
        // One frame lets the last kill be noticed before pausing, so its wait is already running
        // when time stops.
        Engine.Frame(0.05f);
        Game.PauseButtonPressedFPS();
        Engine.Run(3);
        Assert.False(StaticVariables.LevelComplete);
    }

    [Fact]
    public void TimeOutInFPSModeFailsTheLevel()
    {
        Load(5);
        Play();
        SwitchToFPS();
        Assert.False(Game.TimerSniperFPS.activeSelf);
        // 0.1 s left runs out within two frames; at half a second the fade has begun but the fail
        // dialog isn't up yet.
        Game.TargetTime[4] = 0.1f;
        Engine.Run(0.5f);
        Assert.True(Game.Fade.GetComponent<UnityEngine.UI.Image>().color.a > 0);
        Assert.False(Game.LevelFailDialog.activeSelf);

        // Two more seconds must bring the whole fail state: back to third person, dialog and
        // border shown, FPS-only items off.
        Engine.Run(2);
        Assert.True(StaticVariables.LevelFailed);
        Assert.True(StaticVariables.InFPSModeTimeOver);
        Assert.False(Game.FPSCombinedObjects.activeSelf);
        Assert.True(Game.ThirdPersonCombinedObjects.activeSelf);
        Assert.True(Game.LevelFailDialog.activeSelf);
        Assert.True(Game.CutSceneBorder.activeSelf);
        Assert.False(Game.L5PosIndicator.activeSelf);
        Assert.False(Game.Jump.enabled);
        Assert.False(Game.PauseButton.activeSelf);
    }

    [Fact]
    public void DeathInFPSModeShowsTheRagdollThenTheDialog()
    {
        Load(3);
        Play();
        SwitchToFPS();
        // The ragdoll is expected to appear where the FPS player stood.
        Game.FPSPlayerForBackSwitch.transform.position = new Vector3(7, 0, 3);
        StaticVariables.PlayerDead = true;
        StaticVariables.LevelFailed = true;
        // At 2.5 s the ragdoll is up and the dialog still hidden; within 4 more seconds the dialog
        // appears.
        Engine.Run(2.5f);
        Assert.True(Game.PlayerRaggDoll.activeInHierarchy);
        Assert.Equal(new Vector3(7, 0, 3), Game.PlayerRaggDoll.transform.position);
        Assert.False(StaticVariables.InFPSModeTimeOver);
        Assert.False(Game.FPSCombinedObjects.activeSelf);
        Assert.False(Game.LevelFailDialog.activeSelf);

        Engine.Run(4);
        Assert.True(Game.LevelFailDialog.activeSelf);
    }

    [Fact]
    public void LosingTheSquadFailsTheLevel()
    {
        Load(3);
        Play();
        StaticVariables.KilledSquadMembers = StaticVariables.TotalSquadMembers;
        Engine.Run(2.5f);
        Assert.True(StaticVariables.LevelFailed);
        Assert.True(Game.LevelFailDialog.activeSelf);
    }

    [Fact]
    public void LastGuardInFPSModeCompletesTheLevel()
    {
        Load(3);
        // Set after Load, which wiped PlayerPrefs: saved cash 100 and level progress 3.
        PlayerPrefs.SetInt(StaticVariables.Cash, 100);
        PlayerPrefs.SetInt(StaticVariables.LevelPrefs, 3);
        Play();
        SwitchToFPS();
        Game.FPSPlayerForBackSwitch.transform.position = new Vector3(7, 0, 3);
        StaticVariables.KilledEnemyGuards = StaticVariables.TotalEnemyGuards;
        // Completion must come between 1.9 and 2.2 s: not yet after 38 frames, done after 44.
        Engine.Run(1.9f);
        Assert.False(StaticVariables.LevelComplete);

        Engine.Run(0.3f);
        Assert.True(StaticVariables.LevelComplete);
        // Cash becomes 100 + 1500 for level 3 and progress moves from 3 to 4.
        Assert.Equal(100 + Game.LevelAwardCash[2], PlayerPrefs.GetInt(StaticVariables.Cash));
        Assert.Equal(4, PlayerPrefs.GetInt(StaticVariables.LevelPrefs));

        // 1.6 s later the character is back at the FPS player's spot and the dialog is still
        // hidden; 2.6 s after that the dialog and rate prompt show.
        Engine.Run(1.6f);
        Assert.True(Game.Player.activeInHierarchy);
        Assert.Equal(new Vector3(7, 0, 3), Game.Player.transform.position);
        Assert.False(Game.FPSCombinedObjects.activeSelf);
        Assert.False(Game.LevelCompleteDialog.activeSelf);

        Engine.Run(2.6f);
        Assert.True(Game.LevelCompleteDialog.activeSelf);
        Assert.True(Game.RateUsDialog.activeSelf);
    }

    [Fact]
    public void FailureWithinTwoSecondsWinsAndNothingFailsOnceComplete()
    {
        Load(3);
        Play();
        StaticVariables.KilledEnemyGuards = StaticVariables.TotalEnemyGuards;
        Engine.Run(1);
        // A failure 1 s after the last guard, inside the 2 s delay, wins: no completion, no cash,
        // fail dialog.
        StaticVariables.LevelFailed = true;
        Engine.Run(3);
        Assert.False(StaticVariables.LevelComplete);
        Assert.Equal(0, PlayerPrefs.GetInt(StaticVariables.Cash));
        Assert.True(Game.LevelFailDialog.activeSelf);

        Load(3);
        Play();
        StaticVariables.KilledEnemyGuards = StaticVariables.TotalEnemyGuards;
        // At 2.2 s the level is already complete, so the later failure flag must change nothing.
        Engine.Run(2.2f);
        StaticVariables.LevelFailed = true;
        Engine.Run(3);
        Assert.False(Game.LevelFailDialog.activeSelf);
        Assert.True(Game.LevelCompleteDialog.activeSelf);
    }

    [Theory]
    [InlineData(3, 3, 4)]
    [InlineData(3, 2, 3)]
    [InlineData(10, 10, 10)]
    public void LevelUnlockAdvancesOnlyTheHighestLevelBelowTen(int saved, int level, int unlocked)
    {
        // Progress must move up only when the played level equals the saved one and is below 10: 3
        // on 3 gives 4, 2 on 3 keeps 3, 10 on 10 stays 10.
        Load(level);
        PlayerPrefs.SetInt(StaticVariables.LevelPrefs, saved);
        Game.LevelUnlock();
        Assert.Equal(unlocked, PlayerPrefs.GetInt(StaticVariables.LevelPrefs));
    }

    [Fact]
    public void StartAnimationPlaysAndSkipEndsItAfterARestart()
    {
        Load(3);
        Play();
        GameObject Trigger = Game.CurrentLevelProp.transform.GetChild(0).gameObject;
        GamePlayNewScene.Enter(Game);
        Engine.Frame(0.05f);
        Assert.True(StaticVariables.AnimationON);
        Assert.True(Game.CurrentLevelStartAnimation.activeSelf);
        Assert.True(Game.CutSceneInst.activeSelf);
        Assert.True(Game.AnimationSkipButton.activeSelf);
        Assert.Equal(1f, Game.MainCamera.GetComponent<Camera>().farClipPlane);
        Assert.False(Trigger.activeSelf);

        // The level-3 wait is 2 s; the coroutine resumes on the first frame at or past it and
        // opens the objective panel.
        Engine.Run(Game.AnimationWaits[2]);
        Assert.False(Game.CurrentLevelStartAnimation.activeSelf);
        Assert.False(Game.CutSceneInst.activeSelf);
        Assert.True(Game.ObjectivePanel.activeSelf);

        Game.PauseRestartButton();
        // The button only asks for the scene, so the test builds it as the driver does; the new
        // controller must become GameController.Instance, which CharacterTrigger reads.
        Game = GamePlayNewScene.Load();
        Assert.Same(Game, GameController.Instance);
        Play();
        GamePlayNewScene.Enter(Game);
        Engine.Frame(0.05f);
        Game.AnimationSkipButtonPressed();
        // After the skip the screen is black by 1.4 s while the animation still plays, the
        // animation is over by 1.6 s and the fade is back to 0 by 2.7 s.
        Engine.Run(1.4f);
        Assert.Equal(1f, Game.Fade.GetComponent<UnityEngine.UI.Image>().color.a);
        Assert.True(Game.CurrentLevelStartAnimation.activeSelf);
        Engine.Run(0.2f);
        Assert.False(StaticVariables.AnimationON);
        Assert.False(Game.CurrentLevelStartAnimation.activeSelf);
        Assert.True(Game.ObjectivePanel.activeSelf);
        Engine.Run(1.1f);
        Assert.Equal(0f, Game.Fade.GetComponent<UnityEngine.UI.Image>().color.a);
    }

    [Fact]
    public void FirstShotInLevel4AlertsEveryEnemyOnce()
    {
        Load(4);
        Play();
        StaticVariables.ShotFired = true;
        Engine.Frame(0.05f);
        AI[] Enemies = Enumerable.Range(0, Game.CurrentLevelEnemies.transform.childCount).Select(i => Game.CurrentLevelEnemies.transform.GetChild(i).GetComponent<AI>()).ToArray();
        Assert.All(Enemies, e => Assert.False(e.walkOnPatrol));

        // Only the first shot alerts: a patrol switched back on must stay on in the next frame.
        Enemies[0].walkOnPatrol = true;
        Engine.Frame(0.05f);
        Assert.True(Enemies[0].walkOnPatrol);
    }

    [Fact]
    public void Level5ConvoyStartsAndCountsParking()
    {
        Load(5);
        Drive();
        Play();
        Assert.All(Game.L5ConvoyVehicles, v => Assert.True(v.GetComponent<SWS.splineMove>().enabled));
        // The last convoy vehicle is expected to carry the Target tag until parking is counted.
        Assert.Equal("Target", Game.L5ConvoyVehicles[9].tag);
        Assert.True(Game.RemainInConvoyInst.activeSelf);
        Game.PauseButtonPressed();
        Engine.Frame(0.05f);
        Assert.False(Game.RemainInConvoyInst.activeSelf);

        Game.DirectionArrow.SetActive(false);
        Game.ParkingCounterIncrement();
        Assert.Equal(1, StaticVariables.ParkingCounter);
        Assert.Equal("Untagged", Game.L5ConvoyVehicles[9].tag);
        Assert.True(Game.DirectionArrow.activeSelf);
    }

    [Theory]
    [InlineData("NextLevelButton", "CharachterSelection", "AdMob")]
    [InlineData("PauseHomeButton", "MainMenu", null)]
    [InlineData("PauseRestartButton", "GamePlayNew", null)]
    [InlineData("LevelFailRestart", "GamePlayNew", "ChartBoost")]
    [InlineData("LevelFailHome", "MainMenu", "ChartBoost")]
    [InlineData("LevelSuccessRestart", "GamePlayNew", "ChartBoost")]
    [InlineData("LevelSuccessHome", "MainMenu", "ChartBoost")]
    public void SceneButtonsLoadTheirScene(string button, string scene, string ad)
    {
        Load(3);
        StaticVariables.ReStarted = false;
        // Each button must set ReStarted and load its scene, and print exactly one interstitial
        // line or nothing.
        string Printed = Output(() => typeof(GameController).GetMethod(button).Invoke(Game, null));
        Assert.True(StaticVariables.ReStarted);
        Assert.Equal(scene, SceneManager.LoadedScene);
        Assert.Equal(ad == null ? "" : "Interstitial: " + ad + Environment.NewLine, Printed);
    }

    [Fact]
    public void RestartFromPauseGivesAFreshRunningLevel()
    {
        Load(3);
        float Fresh = TimeLeft;
        Play();
        Engine.Run(2);
        Game.PauseButtonPressed();
        Game.PauseRestartButton();
        Game = GamePlayNewScene.Load();
        // A restarted level must start with the full time again, and its countdown must run once
        // play resumes.
        Assert.Equal(Fresh, TimeLeft);
        Play();
        Engine.Run(1);
        Assert.True(TimeLeft < Fresh);

        Game.PauseButtonPressed();
        Game.PauseHomeButton();
        // Going home from pause must leave timeScale at 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RateUsButtonsHideTheDialog()
    {
        Load(3);
        Game.RateUsDialog.SetActive(true);
        Game.RateUsDialogLaterPressed();
        Assert.False(Game.RateUsDialog.activeSelf);

        Game.RateUsDialog.SetActive(true);
        // The URL must be the rate link that AdNetwork gives.
        Assert.Contains("OpenURL: " + AdNetwork.rateUsLink(), Output(Game.RateUsDialogRateUSPressed));
        Assert.False(Game.RateUsDialog.activeSelf);
    }

    [Fact]
    public void BannerShowsOnlyInPlay()
    {
        Load(3);
        Assert.False(AdNetwork.BannerShown);
        Play();
        Assert.True(AdNetwork.BannerShown);
        Game.PauseButtonPressed();
        Engine.Frame(0.05f);
        Assert.False(AdNetwork.BannerShown);
    }

    [Fact]
    public void DevIdButtonsCycleAndWrap()
    {
        Load(3);
        // Level 9 goes to 10 and then wraps to 1; character 2 goes to 3 and two more presses bring
        // it to 1; car 4 wraps to 1.
        StaticVariables.levelId = 9;
        Game.ChangeLevelID();
        Assert.Equal(10, StaticVariables.levelId);
        Game.ChangeLevelID();
        Assert.Equal(1, StaticVariables.levelId);
        Game.ChangeCharacterID();
        Assert.Equal(3, StaticVariables.CharachterId);
        Game.ChangeCharacterID();
        Game.ChangeCharacterID();
        Assert.Equal(1, StaticVariables.CharachterId);
        StaticVariables.CarId = 4;
        Game.ChangeCarID();
        Assert.Equal(1, StaticVariables.CarId);
    }

    [Fact]
    public void ResetCarTurnsTheCarOnlyWhileDriving()
    {
        Load(3);
        // The tilt must survive ResetCar while the car is off; while driving, the result rounds to
        // (0, -1, 0, 0), a half-turn about y.
        Quaternion Tilted = Quaternion.Euler(0, 30, 10);
        Game.PlayerCar.transform.rotation = Tilted;
        Game.ResetCar();
        Assert.Equal(Tilted, Game.PlayerCar.transform.rotation);

        Drive();
        Game.ResetCar();
        Quaternion Reset = Game.PlayerCar.transform.rotation;
        Assert.Equal(new[] { 0f, -1f, 0f, 0f }, new[] { Reset.x, Reset.y, Reset.z, Reset.w }.Select(v => (float)Math.Round(v, 2)));
    }
}
