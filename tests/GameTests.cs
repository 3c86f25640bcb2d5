/*
 * Plays the game through Program.Command as a player would, and checks scene objects, saved prefs
 * and console output. The constructor points PlayerPrefs at a fresh temp file, resets timeScale
 * and boots into MainMenu. Run sends command lines, each followed by a frame unless it is wait or
 * look, and returns what they printed. Static state such as timer.timeLeft, the MasterAudio
 * volumes and Application.quit outlives a test, so tests reset it or set the prefs they rely on
 * and reboot. StartLevel unlocks and enters a level and waits out its countdown, which most level
 * tests need first.
 */
using System;
using System.IO;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test starts the program afresh, on its own empty PlayerPrefs file, and plays it by commands.
public class GameTests
{
    public GameTests()
    {
        // GetTempFileName creates an empty file, so Read finds no keys and every Get returns its
        // default.
        PlayerPrefs.file = Path.GetTempFileName();
        // timeScale is static and a paused level leaves it at 0, which would freeze every later
        // frame.
        Time.timeScale = 1;
        Program.Boot();
    }

    static string Run(params string[] lines)
    {
        var output = new StringWriter();
        // SetOut is never undone, so any print outside Run goes into the last writer.
        Console.SetOut(output);
        foreach (string line in lines) Program.Command(line);
        return output.ToString();
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    static bool Clickable(string name) => Find(name).GetComponent<Button>().interactable;
    static Transform Car => Find("Car1").transform;

    static void StartLevel(int level)
    {
        // A LevelCompleted of level - 1 unlocks exactly that level. Boot goes back to MainMenu,
        // play opens level selection, and wait 4 covers the 3, 2, 1, GO countdown.
        PlayerPrefs.SetInt("LevelCompleted", level - 1);
        Program.Boot();
        Run("play", "Level" + level, "wait 4");
    }

    [Fact]
    public void MainMenuSavesDefaultsOnFirstLaunchAndKeepsThemLater()
    {
        // Nothing was saved before Boot, so these are the values the menu stores on first launch.
        Assert.Equal(3, PlayerPrefs.GetInt("Controller"));
        Assert.Equal(1f, Find("MusicSlider").GetComponent<Slider>().normalizedValue);
        Assert.Equal(1f, MasterAudio.MasterVolumeLevel);
        PlayerPrefs.SetFloat("VolumeLevel", 0.4f);
        // A second boot keeps the saved music volume and leaves the untouched SFX volume at 1.
        Program.Boot();
        Assert.Equal(0.4f, Find("MusicSlider").GetComponent<Slider>().normalizedValue);
        Assert.Equal(0.4f, MasterAudio.PlaylistMasterVolume);
        Assert.Equal(1f, Find("SFXSlider").GetComponent<Slider>().normalizedValue);
    }

    [Fact]
    public void BackKeyTogglesQuitPromptThatLocksTheMenu()
    {
        Run("Escape");
        Assert.NotNull(Find("warning_panel"));
        Assert.False(Clickable("Setting_bttn") || Clickable("Instruction_bttn"));
        // While the prompt shows, play, Moregames and Sound print nothing at all, not even a "no
        // ... here" line.
        Assert.Equal("", Run("play", "Moregames", "Sound"));
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Run("Escape");
        Assert.Null(Find("warning_panel"));
        Assert.True(Clickable("Setting_bttn") && Clickable("Instruction_bttn"));
        // warning_cancel closes the prompt as a second Escape does.
        Run("Escape", "warning_cancel");
        Assert.Null(Find("warning_panel"));
        Assert.True(Clickable("Setting_bttn") && Clickable("Instruction_bttn"));
    }

    [Fact]
    public void MenuButtonsPlaySoundOpenStoreAndQuit()
    {
        Assert.Contains("sound button at volume 1", Run("Sound"));
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer", Run("Moregames"));
        Run("Quit_app");
        Assert.True(Application.quit);
        // quit is static; left true, it would end Main's loop on the next run.
        Application.quit = false;
        Assert.Contains("sound button", Run("play"));
        Assert.Equal("LevelSelection", Application.loadedLevelName);
    }

    [Fact]
    public void AppliedSlidersSaveTheirVolumes()
    {
        Run("set MusicSlider 0.3", "OnApply", "set SFXSlider 0.6", "OnApplySFX");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("VolumeLevel"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("SFXVolumeLevel"));
        Assert.Equal(0.3f, MasterAudio.PlaylistMasterVolume);
        Assert.Equal(0.6f, MasterAudio.MasterVolumeLevel);
    }

    [Fact]
    public void LevelSelectionUnlocksOneLevelPastTheCompletedOnes()
    {
        // Two completed levels unlock Level3 and no further.
        PlayerPrefs.SetInt("LevelCompleted", 2);
        PlayerPrefs.SetFloat("SFXVolumeLevel", 0.5f);
        Run("play");
        Assert.True(Clickable("Level3"));
        Assert.False(Clickable("Level4"));
        Assert.Equal(0.5f, MasterAudio.MasterVolumeLevel);
        Assert.Contains("Level4 can't be clicked", Run("Level4"));
        Assert.Equal("LevelSelection", Application.loadedLevelName);
    }

    [Fact]
    public void AllLevelsUnlockAfterTwentyCompletions()
    {
        // A count past the twenty buttons must not log an error, and it still unlocks Level20.
        PlayerPrefs.SetInt("LevelCompleted", 25);
        PlayerPrefs.SetFloat("VolumeLevel", 0.7f);
        Assert.DoesNotContain("error", Run("play"));
        Assert.True(Clickable("Level20"));
        Assert.Equal(0.7f, MasterAudio.PlaylistMasterVolume);
    }

    [Fact]
    public void LevelButtonsLoadTheLevelAndBackReturnsToMenu()
    {
        Assert.Contains("sound button", Run("play", "Level1"));
        Assert.Equal("Level1", Application.loadedLevelName);
        Run("Level", "LevelSelection_Back");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Run("play", "Escape");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void LevelCountsDownThenFreesTheCar()
    {
        PlayerPrefs.SetInt("LevelCompleted", 1);
        // Level2 needs one completed level. Its clock starts at 100 and only Parking1 is active.
        string output = Run("play", "Level2");
        Assert.Equal(100f, timer.timeLeft);
        Assert.NotNull(Find("Parking1"));
        Assert.Null(Find("Parking2"));
        Assert.Equal("(5.0, 0.0, 0.0)", Car.position.ToString());
        Assert.Equal(90f, Car.eulerAngles.y);
        // Each wait 1 runs 64 frames of 1/64 s, which is one step of the countdown.
        foreach (string count in new[] { "3", "2", "1", "GO!" })
        {
            Assert.Equal(count, TextOf("Count"));
            Assert.True(Car.rigidbody.isKinematic);
            output += Run("wait 1");
        }
        Assert.False(Car.rigidbody.isKinematic);
        Assert.Null(Find("Countdown"));
        Assert.NotNull(Find("HUD"));
        Assert.NotNull(Find("Controls"));
        Assert.Equal("Camera Auto", TextOf("CAM"));
        Assert.Equal("3  /  E : 3", TextOf("P_txt"));
        output += Run("wait 3");
        Assert.Contains("requested and loaded\nAD: shows the loaded interstitial\nAD: interstitial requested", output);
    }

    [Fact]
    public void LevelButtonsCameraPauseAndNavigation()
    {
        StartLevel(1);
        Run("changeCamera");
        Assert.Equal("Camera Manual", TextOf("CAM"));
        Assert.True(Find("ManualCamera").GetComponent<Camera>().enabled);
        Run("Pause", "wait 2");
        Assert.NotNull(Find("PausePanel"));
        // The third argument compares to one decimal. timeLeft stood still while paused, because
        // deltaTime is 0 then.
        Assert.Equal(80f, timer.timeLeft, 1);
        Run("Resume", "wait 1");
        Assert.Equal(79f, timer.timeLeft, 1);
        Run("Next");
        Assert.Equal("Level2", Application.loadedLevelName);
        // Each command leads to the named scene; Escape in a level returns to level selection.
        foreach (var (command, scene) in new[] { ("Retry", "Level2"), ("Level", "LevelSelection"), ("Level1", "Level1"), ("Menu", "MainMenu"), ("play", "LevelSelection"), ("Level1", "Level1"), ("Escape", "LevelSelection") })
        {
            Run(command);
            Assert.Equal(scene, Application.loadedLevelName);
        }
        Run("Level1");
        Assert.Contains("com.dordelix.ballbalance", Run("AD1", "AD2", "AD3", "AD4", "AD5"));
    }

    [Fact]
    public void BackKeyWhilePausedLeavesTheNextLevelRunning()
    {
        StartLevel(1);
        // Pause sets timeScale to 0. The countdown of the reloaded Level1 can finish only if
        // leaving by Escape restored it.
        Run("Pause", "Escape", "Level1", "wait 4");
        Assert.False(Car.rigidbody.isKinematic);
        Assert.NotNull(Find("HUD"));
    }

    [Fact]
    public void ThirdHitFailsTheLevel()
    {
        StartLevel(1);
        Run("playerHit");
        Assert.Equal("RGBA(1.000, 0.588, 0.588, 1.000)", Find("Health").GetComponent<Image>().color.ToString());
        Run("playerHit");
        Assert.Equal(Color.yellow.ToString(), Find("Health").GetComponent<Image>().color.ToString());
        Run("playerHit", "playerHit");
        // Integer division: with 79.6 s left, 79 / 2 = 39, so the score is 390.
        int score = (int)timer.timeLeft / 2 * 10;
        Assert.Equal("Score : " + score, TextOf("score_txt"));
        Assert.NotNull(Find("LevelFailed"));
        Assert.Equal(score, PlayerPrefs.GetInt("TotalScore"));
    }

    [Fact]
    public void CollisionEffectShowsTheSpriteForOneAndAHalfSeconds()
    {
        StartLevel(1);
        // The collisioneffect frame plus wait 1.4 (90 frames) reach 91/64 ≈ 1.42 s. Wait 0.1 then
        // adds 7 frames to 98/64 ≈ 1.53 s, past 1.5.
        Run("collisioneffect", "wait 1.4");
        Assert.True(Find("CollisionSprite").GetComponent<Image>().enabled);
        Run("wait 0.1");
        Assert.False(Find("CollisionSprite").GetComponent<Image>().enabled);
    }

    [Fact]
    public void EnteringTheActiveZoneClearsItAndPointsToTheNext()
    {
        StartLevel(1);
        float heading = Find("Arrow").transform.eulerAngles.y;
        // Car1 has no script, and Parking2 is inactive so Find misses it; neither counts as
        // parking.
        Run("enter Car1", "enter Parking2");
        Assert.Equal("3  /  E : 3", TextOf("P_txt"));
        Run("enter Parking1");
        Assert.Equal("3  /  E : 2", TextOf("P_txt"));
        Assert.Null(Find("Parking1"));
        Assert.NotNull(Find("Parking2"));
        Assert.NotEqual(heading, Find("Arrow").transform.eulerAngles.y);
    }

    [Fact]
    public void ClearingTheLastZoneCompletesTheLevel()
    {
        StartLevel(1);
        Run("enter Parking1", "enter Parking2", "enter Parking3");
        // With 79.6 s left, this is 79 * 50 = 3950.
        int score = (int)timer.timeLeft * 50;
        Assert.NotNull(Find("LevelComplete"));
        Assert.Equal("Score : " + score, TextOf("score_txt"));
        Assert.Equal(score, PlayerPrefs.GetInt("TotalScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelCompleted"));
        Assert.True(Car.rigidbody.isKinematic);
        Run("Level");
        Assert.True(Clickable("Level2"));
        // Clearing Level1 again keeps LevelCompleted at 1, so Level3 stays locked.
        Run("Level1", "wait 4", "enter Parking1", "enter Parking2", "enter Parking3", "Level");
        Assert.False(Clickable("Level3"));
        StartLevel(20);
        Run("enter Parking1", "enter Parking2", "enter Parking3");
        Assert.NotNull(Find("LastLevelComplete"));
    }

    [Fact]
    public void RunningOutOfTimeEndsTheLevel()
    {
        StartLevel(1);
        // 81 s of game time outlasts the clock, and timer stops at exactly 0.
        Run("wait 81");
        Assert.Equal(0f, timer.timeLeft);
        Assert.Equal("Score : 00", TextOf("score_txt"));
        // Once time is up, hits and zones change neither the panel shown nor the saved score.
        Run("playerHit", "playerHit", "playerHit", "enter Parking1", "enter Parking2", "enter Parking3");
        Assert.NotNull(Find("TimeUp"));
        Assert.Null(Find("LevelFailed"));
        Assert.Null(Find("LevelComplete"));
        Assert.Equal(0, PlayerPrefs.GetInt("TotalScore"));
    }

    [Fact]
    public void CarResetsAboveTheRespawnPoint()
    {
        StartLevel(1);
        Car.position = new Vector3(9, 9, 9);
        Car.rigidbody.velocity = new Vector3(3, 0, 0);
        Run("carReset");
        // A reset stops the car and puts it 2 above the respawn point. That point is the start (5,
        // 0, 0) until a zone is parked in.
        Assert.Equal("(5.0, 2.0, 0.0)", Car.position.ToString());
        Assert.Equal(90f, Car.eulerAngles.y);
        Assert.Equal(0f, Car.rigidbody.velocity.magnitude);
        Run("enter Parking1", "carReset");
        // After Parking1, the respawn point is that zone at (0, 0, 30).
        Assert.Equal("(0.0, 2.0, 30.0)", Car.position.ToString());
        Assert.Equal(0f, Car.eulerAngles.y);
        StartLevel(3);
        Run("carReset");
        // Level3's reset heading differs from Level1's and is 270.
        Assert.Equal(270f, Car.eulerAngles.y);
    }
}
