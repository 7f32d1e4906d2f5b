// One test a job of shared/JOBS.md, then the rules those jobs rest on: each loads its scene through
// the start's builders and plays it with the start's typed commands.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test changes static state that the next one inherits, such as PlayerPrefs.file, the Random
/// seed, Advertisement.isSupported and whatever Engine.Load builds, which is why the assembly turns
/// test parallelization off.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Each call points PlayerPrefs at a new temporary file holding prefs, so saved values never
    /// carry over between loads. prefs uses PlayerPrefs' own layout: a key, a tab and a value on
    /// each line. The seed, the ad flag and Host.Register are all in place before Engine.Load, and
    /// the default seed 1 makes random picks repeat from run to run.
    /// </summary>
    static void Load(int scene, string prefs = "", int seed = 1)
    {
        PlayerPrefs.file = Path.GetTempFileName();
        File.WriteAllText(PlayerPrefs.file, prefs);
        Random.InitState(seed);
        Advertisement.isSupported = true;
        Host.Register();
        Engine.Load(scene);
    }

    // A chapter with its intro skipped, so play has begun.
    static GameManager Play(int chapter, string prefs = "")
    {
        Load(chapter, prefs);
        Run("frames 1", "call InnerVoice Skip", "frames 1");
        return Object.FindObjectOfType<GameManager>();
    }

    static void Run(params string[] lines)
    {
        foreach (string line in lines) Host.Execute(line);
    }

    static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    /// <summary>
    /// GameObject.Find only matches objects that are active in the hierarchy, so this is false both
    /// for an inactive object and for a missing one. To read an inactive object, tests go through
    /// Host.Find, as with OptionsPanel's activeSelf.
    /// </summary>
    static bool Active(string name) => GameObject.Find(name);
    static Vector3 Position(string name) => Host.Find(name).transform.position;

    [Fact]
    public void MenuStart_SavesFirstPlayDefaults_ShowsOptions_AndWhatsNewUntilClosed()
    {
        // With empty prefs the menu writes the first-play defaults: a saved sensitivity of 6,
        // look-up on and music at 0.5. The what's-new panel stays up until it is closed, and after
        // scene 0 is reloaded, Version holds 1.1 and the panel stays hidden.
        Load(0);
        Run("frames 1");
        Assert.Equal(6, PlayerPrefs.GetFloat("Sens"));
        Assert.True(Get<Toggle>("LookUpToggle").isOn);
        Assert.Equal(0.5f, Get<Slider>("MusicSlider").value);
        Assert.False(Host.Find("OptionsPanel").activeSelf);
        Assert.True(Active("WhatIsNewPanel"));
        Run("call MainMenu CloseWhatIsNewPanel", "scene 0", "frames 1");
        Assert.Equal("1.1", PlayerPrefs.GetString("Version"));
        Assert.False(Active("WhatIsNewPanel"));
    }

    [Fact]
    public void FirstPlayDefaults_AreNotSavedOverAnEarlierChoice()
    {
        // FirstPlay is already 1, so the controls must show Sens 3 and LookUp 0 from prefs instead
        // of the defaults being written over them.
        Load(0, "FirstPlay\t1\nSens\t3\nLookUp\t0\n");
        Run("frames 1");
        Assert.Equal(3, Get<Slider>("SensitivitySlider").value);
        Assert.False(Get<Toggle>("LookUpToggle").isOn);
    }

    [Fact]
    public void MenuPanels_SlideInAndBack_SwapWithAClick_AndHide()
    {
        Load(0);
        // After 21 frames the chapters panel has slid to x 0. BackButton then slides it out to x
        // -21 and brings the main panel back to 0, while ChangePanel swaps panels at once and
        // starts the AudioSource on MainCamera.
        Run("frames 1", "call MainMenu ClickButton ChaptersPanel", "frames 21");
        Assert.Equal(0, Position("ChaptersPanel").x);
        Run("call MainMenu BackButton", "frames 21");
        Assert.Equal(-21, Position("ChaptersPanel").x);
        Assert.Equal(0, Position("MainPanel").x);
        Run("call MainMenu ChangePanel OptionsPanel");
        Assert.True(Get<AudioSource>("MainCamera").isPlaying);
        Assert.False(Active("MainPanel"));
        Assert.True(Active("OptionsPanel"));
        Run("call MainMenu HidePanel OptionsPanel");
        Assert.False(Active("OptionsPanel"));
    }

    [Fact]
    public void StartChapter_FadesFillsTheLoader_ThenLoadsIt()
    {
        Load(0);
        // The fade panel is fully opaque 150 frames after StartGame 3. The loader slider reads 0.1
        // half a second later and 0.9 another 5.3 s on, by which point the GameManager found is
        // chapter 3's.
        Run("frames 1", "call MainMenu StartGame 3", "frames 150");
        Assert.Equal(1, Get<Image>("FadePanel").color.a);
        Run("wait 0.5");
        Slider loader = Get<Slider>("LoadSlider");
        Assert.Equal(0.1f, loader.value);
        Run("wait 5.3");
        Assert.Equal(0.9f, loader.value);
        Assert.Equal(3, Object.FindObjectOfType<GameManager>().CurrentChapterID);
    }

    [Fact]
    public void Chapter2Lock_OffersTheAdOnlyWhenReady_AndOpensWithProgress()
    {
        // Three loads: without Hotel in prefs, chapter 2 shows PreviousNotFinished with a Watch
        // offer and WatchAdButton while ads are supported. With ads off, both the offer and the
        // button are gone. With Hotel at 1, chapter 2 loads within 9 s.
        Load(0);
        Run("frames 1", "call MainMenu StartGame 2");
        Assert.True(Active("PreviousNotFinished"));
        Assert.Contains("Watch", Get<Text>("PreviousNotFinishedText").text);
        Assert.True(Active("WatchAdButton"));

        Load(0);
        // This is set after Load because Load always turns ads back on.
        Advertisement.isSupported = false;
        Run("frames 1", "call MainMenu StartGame 2");
        Assert.DoesNotContain("Watch", Get<Text>("PreviousNotFinishedText").text);
        Assert.False(Active("WatchAdButton"));

        Load(0, "Hotel\t1\n");
        Run("frames 1", "call MainMenu StartGame 2", "wait 9");
        Assert.Equal(2, Object.FindObjectOfType<GameManager>().CurrentChapterID);
    }

    [Fact]
    public void WatchingTheAd_StartsChapter2Anyway()
    {
        Load(0);
        // ShowAds true on ADS opens chapter 2 even though no Hotel key is saved.
        Run("frames 1", "call MainMenu StartGame 2", "call ADS ShowAds true", "wait 9");
        Assert.Equal(2, Object.FindObjectOfType<GameManager>().CurrentChapterID);
    }

    [Fact]
    public void Options_ChangeTheGame_AndAreLoadedAgainInTheChapter()
    {
        Load(0);
        // Each option is set on its control and then its handler is called, after which the menu
        // GameManager, the Music and InnerVoiceAudio sources and prefs must all reflect the new
        // values.
        Run("frames 1", "call MainMenu ChangePanel OptionsPanel",
            "set LookUpToggle Toggle.isOn false", "call OptionsPanel LookUpBoolChange",
            "set SensitivitySlider Slider.value 3", "call OptionsPanel SensitivityChange",
            "set MusicSlider Slider.value 0.7", "call OptionsPanel MusicValueChange",
            "set SoundSlider Slider.value 0.2", "call OptionsPanel SoundValueChange");
        GameManager menu = Object.FindObjectOfType<GameManager>();
        Assert.False(menu.lookUpRotate);
        Assert.Equal(3, menu.sensitivity);
        Assert.Equal(0.7f, Get<AudioSource>("Music").volume);
        Assert.Equal(0.2f, Get<AudioSource>("InnerVoiceAudio").volume);
        Assert.Equal(0, PlayerPrefs.GetInt("LookUp"));

        // In chapter 2 the saved look-up and music values come back. There the sound handler is on
        // GameManager, drives the source named InnerVoice rather than InnerVoiceAudio, and saves
        // Sound.
        Run("scene 2", "frames 1");
        Assert.False(Get<Toggle>("LookUpToggle").isOn);
        Assert.Equal(0.7f, Get<AudioSource>("Music").volume);
        Run("set SoundSlider Slider.value 0.4", "call GameManager SoundValueChange");
        Assert.Equal(0.4f, Get<AudioSource>("InnerVoice").volume);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("Sound"));
    }

    [Fact]
    public void ChapterStart_TurnsTwoSoulsIntoBonuses_ThenTheInnerVoiceStartsPlay()
    {
        // On the first frame the subtitle reads Where am I? and both bonus clones exist, and one
        // frame later the counter shows 3. The player stays inactive while the inner voice runs,
        // so by 4 s play has begun, music plays and the skip button is gone.
        Load(2);
        Run("frames 1");
        Assert.Equal("Where am I?", Get<Text>("Subs").text);
        Assert.True(Active("BonusVisible(Clone)"));
        Assert.True(Active("BonusStun(Clone)"));
        Run("frames 1");
        Assert.Equal("3", Get<Text>("Counter").text);
        Assert.False(Get<CharacterScript>("Player").active);
        Run("wait 4");
        Assert.True(Get<CharacterScript>("Player").active);
        Assert.True(Get<AudioSource>("Music").isPlaying);
        Assert.False(Active("SkipButton"));
    }

    [Fact]
    public void BonusesAlwaysTakeThePlaceOfTwoDifferentSouls()
    {
        // Twenty seeds give twenty different draws of which souls turn into bonuses, and each draw
        // must leave the counter at 3.
        for (int seed = 0; seed < 20; seed++)
        {
            Load(2, "", seed);
            Run("frames 2");
            Assert.Equal("3", Get<Text>("Counter").text);
        }
    }

    [Fact]
    public void Skip_StartsPlayAtOnce()
    {
        Load(2);
        // Calling Skip right after the first frame starts play at once, with the subtitle cleared
        // and the skip button hidden.
        Run("frames 1", "call InnerVoice Skip");
        Assert.True(Get<CharacterScript>("Player").active);
        Assert.Equal("", Get<Text>("Subs").text);
        Assert.False(Active("SkipButton"));
    }

    [Fact]
    public void WalkAndLook_OnPcAndOnTouch()
    {
        Play(2);
        // On PC, holding Vertical and Mouse X at 1 for 0.5 s must move the player past z 2, give
        // it a positive yaw and play its AudioSource. It must also push MapCamera's orthographic
        // size above 8 and PlayerCamera's field of view above 60.
        Run("set Player CharacterScript.isPc true", "axis Vertical 1", "axis Mouse X 1", "wait 0.5", "axis Vertical 0", "axis Mouse X 0");
        Assert.True(Position("Player").z > 2);
        Assert.True(Host.Find("Player").transform.eulerAngles.y > 0);
        Assert.True(Get<AudioSource>("Player").isPlaying);
        Assert.True(Get<Camera>("MapCamera").orthographicSize > 8);
        Assert.True(Get<Camera>("PlayerCamera").fieldOfView > 60);

        Play(2);
        // On touch, holding the joystick for 0.5 s moves the player to a z between 2 and 3. A drag
        // on LookPanel turns the body's yaw and pitches the camera to a negative local x, which
        // reads below 0 only because the stub Transform keeps angles unwrapped. Two clicks then
        // turn the player past 180.
        Run("touch Joystick down 100 200", "wait 0.5", "touch Joystick up 100 200");
        Assert.InRange(Position("Player").z, 2, 3);
        Run("touch LookPanel begin 0 0", "touch LookPanel drag 10 5", "frames 10", "touch LookPanel end 0 0");
        Assert.True(Host.Find("Player").transform.eulerAngles.y > 0);
        Assert.True(Host.Find("PlayerCamera").transform.localEulerAngles.x < 0);
        Run("touch LookPanel click 0 0", "touch LookPanel click 0 0", "frames 1");
        Assert.True(Host.Find("Player").transform.eulerAngles.y > 180);
    }

    [Fact]
    public void TouchPitch_OnlyWithTheLookUpOption()
    {
        // With LookUp saved as 0, the same drag must leave the camera's pitch at exactly 0.
        Play(2, "FirstPlay\t1\nLookUp\t0\nSens\t6\n");
        Run("touch LookPanel drag 10 5", "frames 10");
        Assert.Equal(0, Host.Find("PlayerCamera").transform.localEulerAngles.x);
    }

    [Fact]
    public void Souls_VanishWithTheirSound_AndAtZeroTheExitOpens()
    {
        Play(2);
        // goto on the first child of Souls must put out its Light at once and play its sound. The
        // soul must be gone after 0.3 s, and the counter must drop to 2 one frame later.
        Transform souls = Host.Find("Souls").transform;
        string soul = souls.GetChild(0).name;
        Run("goto " + soul, "frames 1");
        Assert.False(Active(soul + "Light"));
        Assert.True(Get<AudioSource>(soul).isPlaying);
        Run("wait 0.3");
        Assert.False(Active(soul));
        Run("frames 1");
        Assert.Equal("2", Get<Text>("Counter").text);
        while (souls.childCount > 0) Run("goto " + souls.GetChild(0).name, "wait 0.4");
        // The loop above ends only because each collected soul leaves the children of Souls, and
        // its 0.4 s wait covers the 0.3 s removal. With no souls left, ExitDoor's OpenDoor is true
        // and Radar shows.
        Assert.Equal(true, Get<Animator>("ExitDoor").values["OpenDoor"]);
        Assert.True(Active("Radar"));
    }

    [Fact]
    public void Doors_OpenAndCloseFromTheirSide_ALockedDoorOnlySounds()
    {
        Play(2);
        // After goto 1, the OpenDoorButton appears. Door toggles OpenDoor, with SideIndex 1 for
        // this side and a sound, and going to PauseButton hides the button. LockedDoor only plays
        // a sound and sets no animator value.
        Run("goto 1", "frames 2");
        Assert.True(Active("OpenDoorButton"));
        Run("call Player Door");
        Animator door = Get<Animator>("Door");
        Assert.Equal(true, door.values["OpenDoor"]);
        Assert.Equal(1, door.values["SideIndex"]);
        Assert.True(Get<AudioSource>("Door").isPlaying);
        Run("call Player Door");
        Assert.Equal(false, door.values["OpenDoor"]);
        Run("goto PauseButton", "frames 1");
        Assert.False(Active("OpenDoorButton"));

        Run("goto LockedDoor", "frames 2", "call Player Door");
        Assert.True(Get<AudioSource>("LockedDoor").isPlaying);
        Assert.Empty(Get<Animator>("LockedDoor").values);
    }

    [Fact]
    public void Enemies_WakeAfterLeavingTheFirstRoom_WanderAndChase()
    {
        Play(2);
        // FirstRoomTrigger is gone by 0.9 s after Waypoint3 while Enemy1 still sleeps, and by 1.1
        // s it has woken. It then leaves its start at 0, 0, 70 without chasing.
        Run("goto Waypoint3", "wait 0.9");
        Enemy enemy = Get<Enemy>("Enemy1");
        Assert.False(enemy.actived);
        Assert.False(Active("FirstRoomTrigger"));
        Run("wait 0.2");
        Assert.True(enemy.actived);
        Run("frames 5");
        Assert.False(enemy.isAgred);
        Assert.NotEqual(new Vector3(0, 0, 70), Position("Enemy1"));
        // Five frames after goto Waypoint1, Enemy1 must be chasing, the player must have
        // enemyIsAgred set, and the distance measured one frame after arrival must have shrunk.
        Run("goto Waypoint1", "frames 1");
        float distance = Vector3.Distance(Position("Enemy1"), Position("Player"));
        Run("frames 5");
        Assert.True(enemy.isAgred && Get<CharacterScript>("Player").enemyIsAgred);
        Assert.True(Vector3.Distance(Position("Enemy1"), Position("Player")) < distance);
    }

    [Fact]
    public void Veins_DarkenOnlyWhileAChasingEnemyIsWithin20()
    {
        Play(2);
        // Veins' alpha stays 0 while Enemy1 still sleeps at 0.5 s. During the chase it is 1 -
        // distance / 20, compared to one decimal place, so at a distance of 12 it reads 0.4.
        Run("goto Waypoint1", "wait 0.5");
        Assert.Equal(0, Get<Image>("Veins").color.a);
        Run("wait 1.6");
        float distance = Vector3.Distance(Position("Enemy1"), Position("Player"));
        Assert.True(distance < 20);
        Assert.Equal(1 - distance / 20, Get<Image>("Veins").color.a, 1);
    }

    [Fact]
    public void Bonuses_ShowEveryMarker_OrStunEveryEnemy_ForTheirTime()
    {
        Play(2);
        // Leaving the first room wakes the enemies; the stun comes before their one-second delay ends.
        Run("goto BonusStun(Clone)", "frames 2", "wait 1.2");
        // At 1.2 s, past the usual wake delay, neither enemy is active, and 3 s later both are, so
        // the stun runs out within that window.
        Assert.False(Get<Enemy>("Enemy1").actived || Get<Enemy>("Enemy2").actived);
        Run("wait 3");
        Assert.True(Get<Enemy>("Enemy1").actived && Get<Enemy>("Enemy2").actived);

        // BonusVisible shows one marker per enemy: both are up 2 frames after pickup and gone 3.1
        // s later, along with the bonus itself.
        Run("goto BonusVisible(Clone)", "frames 2");
        Assert.True(Active("Enemy1Marker") && Active("Enemy2Marker"));
        Run("wait 3.1");
        Assert.False(Active("Enemy1Marker") || Active("Enemy2Marker"));
        Assert.False(Active("BonusVisible(Clone)"));
    }

    static void Die()
    {
        // The 1.1 s wait at Waypoint1 lets Enemy1 wake, as in the enemy test, before the player
        // goes to it and is caught.
        Run("goto Waypoint1", "wait 1.1", "goto Enemy1", "frames 1");
    }

    [Fact]
    public void Death_TurnsTheView_TakesAHeart_AndRestartsAtTheStart()
    {
        GameManager manager = Play(3);
        // Being caught enables Enemy1Body's camera, sets its Hit trigger and hides Enemy2. After 7
        // s health is 2 and Heart3 has StartDelete set. After 7.5 s more the level resets: the
        // player is at the origin, Enemy1 is back at 0, 0, 70, Enemy2 and FirstRoomTrigger return,
        // and play resumes.
        Die();
        Assert.True(Get<Camera>("Enemy1Body").enabled);
        Assert.Equal(true, Get<Animator>("Enemy1Body").values["Hit"]);
        Assert.False(Active("Enemy2"));
        Run("wait 7");
        Assert.Equal(2, manager.health);
        Assert.Equal(true, Get<Animator>("Heart3").values["StartDelete"]);
        Run("wait 7.5");
        Assert.Equal(Vector3.zero, Position("Player"));
        Assert.Equal(new Vector3(0, 0, 70), Position("Enemy1"));
        Assert.True(Active("Enemy2") && Active("FirstRoomTrigger"));
        Assert.True(Get<CharacterScript>("Player").active);
        Assert.False(Get<Camera>("Enemy1Body").enabled);

        // Caught within a second of waking: the enemy stays asleep until the player leaves the first room again.
        GameManager again = Play(3);
        Run("goto Waypoint1", "frames 2", "goto Enemy1", "frames 1", "wait 16");
        // The 16 s wait outlasts the 7 + 7.5 = 14.5 s that the first half took to restart.
        Assert.Equal(2, again.health);
        Assert.False(Get<Enemy>("Enemy1").actived);
    }

    [Fact]
    public void LastLife_OffersAnExtraLife_UntilTheOfferRunsOut()
    {
        GameManager manager = Play(3);
        // Setting health straight to 1 makes the next death the last. The extra-life panel is up
        // by 10.5 s, and 23 s later it has given way to the lose panel.
        manager.health = 1;
        Die();
        Run("wait 10.5");
        Assert.True(Active("ExtraLifePanel"));
        Run("wait 23");
        Assert.False(Active("ExtraLifePanel"));
        Assert.True(Active("LosePanel"));
    }

    [Fact]
    public void ExtraLifeAd_RestartsOnce_AndTheNextDeathLoses()
    {
        GameManager manager = Play(3);
        manager.health = 1;
        Die();
        // Accepting the ad 10.5 s after the death restarts play within 4.5 s with additionalLife
        // set. A second death then shows the lose panel within 6.5 s and leaves health at 0.
        Run("wait 10.5", "call GameManager ShowAds true", "wait 4.5");
        Assert.True(Get<CharacterScript>("Player").additionalLife);
        Assert.True(Get<CharacterScript>("Player").active);
        Run("wait 20");
        Assert.False(Active("LosePanel"));
        Die();
        Run("wait 6.5");
        Assert.True(Active("LosePanel"));
        Assert.Equal(0, manager.health);
    }

    [Fact]
    public void LastLife_WithoutAds_ShowsTheLosePanel_AndRateUsUnlessRated()
    {
        // With RateUs saved as True, only the lose panel shows 12 s after the last death.
        GameManager manager = Play(3, "RateUs\tTrue\n");
        Advertisement.isSupported = false;
        manager.health = 1;
        Die();
        Run("wait 12");
        Assert.True(Active("LosePanel"));
        Assert.False(Active("ExtraLifePanel") || Active("RateUsPanel"));

        manager = Play(3);
        Advertisement.isSupported = false;
        manager.health = 1;
        Die();
        Run("wait 11");
        // The reseed comes 11 s in, just before the roll. InitState builds a System.Random from
        // the seed and Range calls its Next, so the first Range(0, 100) after this equals new
        // System.Random(seed).Next(0, 100), which was chosen to be above 70.
        Random.InitState(Enumerable.Range(0, 100).First(seed => new System.Random(seed).Next(0, 100) > 70));
        Run("wait 1");
        Assert.True(Active("RateUsPanel"));
    }

    [Fact]
    public void RateUs_RateAndNeverSaveIt_LaterOnlyHides()
    {
        // Later hides the panel and leaves RateUs unsaved, so it reads as an empty string. Never
        // and Rate both save True, and Rate also hides the panel.
        Play(3);
        Host.Find("RateUsPanel").SetActive(true);
        Run("call RateUsPanel Later");
        Assert.False(Active("RateUsPanel"));
        Assert.Equal("", PlayerPrefs.GetString("RateUs"));
        Host.Find("RateUsPanel").SetActive(true);
        Run("call RateUsPanel Never");
        Assert.Equal("True", PlayerPrefs.GetString("RateUs"));

        Play(3);
        Host.Find("RateUsPanel").SetActive(true);
        Run("call RateUsPanel Rate");
        Assert.False(Active("RateUsPanel"));
        Assert.Equal("True", PlayerPrefs.GetString("RateUs"));
    }

    [Fact]
    public void Win_SavesTheChapter_StopsTheEnemies_AndReturnsToTheMenu()
    {
        Play(1);
        // Reaching Exit in chapter 1 saves Hotel as 1 by the next frame and puts Enemy1 to sleep.
        // ToBeContinued is nearly opaque 4 s later, and the main menu is back 6.2 s after that.
        Run("goto Exit", "frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("Hotel"));
        Assert.False(Get<Enemy>("Enemy1").actived);
        Run("wait 4");
        Assert.True(Get<Text>("ToBeContinued").color.a > 0.9f);
        Run("wait 6.2");
        Assert.True(Active("MainMenu"));
    }

    [Fact]
    public void WinChapter2_SavesHospitalOnlyAfterHotel()
    {
        // Winning chapter 2 saves Hospital only when Hotel was already 1 in prefs.
        Play(2);
        Run("goto Exit", "frames 1");
        Assert.Equal(0, PlayerPrefs.GetInt("Hospital"));
        Play(2, "Hotel\t1\n");
        Run("goto Exit", "frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("Hospital"));
    }

    [Fact]
    public void Pause_StopsThePlayerAndEnemies_ResumeRestores()
    {
        GameManager manager = Play(2);
        // PauseOn disables and deactivates the player, sets Enemy1's agent speed to 0 and shows
        // the pause panel. PauseOff restores the speed of 4.
        Run("call GameManager PauseOn");
        Assert.False(manager.player.enabled || manager.player.active);
        Assert.Equal(0, Get<NavMeshAgent>("Enemy1").speed);
        Assert.True(Active("PausePanel"));
        Run("call GameManager PauseOff");
        Assert.True(manager.player.enabled && manager.player.active);
        Assert.Equal(4, Get<NavMeshAgent>("Enemy1").speed);
        Assert.False(Active("PausePanel"));
    }

    [Fact]
    public void LosePanelButtons_RestartTheChapter_OrGoBackToTheMenu()
    {
        GameManager manager = Play(3);
        manager.health = 1;
        // RestartGame reloads the chapter, so a fresh GameManager is looked up, and its health is
        // 3 even though the old one's was set to 1.
        Run("call GameManager RestartGame", "frames 1");
        Assert.Equal(3, Object.FindObjectOfType<GameManager>().health);

        Play(3);
        // ToMainMenu true enables BlackPanelAlways at once and reaches the menu within 3.1 s.
        Run("call GameManager ToMainMenu true");
        Assert.True(Get<Image>("BlackPanelAlways").enabled);
        Run("wait 3.1");
        Assert.True(Active("MainMenu"));
    }

    [Fact]
    public void Tutorial_LeadsThroughEveryStep_ToPlay()
    {
        Load(1);
        // Each tutorial step waits for the one before. The move hint shows with the event system
        // off and clears after 2.1 s. A joystick push brings the next subtitle and LookTarget, and
        // a double tap on LookPanel brings the door subtitle. Opening door 1 with DoorOpenTutorial
        // wakes Enemy1 2.1 s later and shows the counter, and 2 s after that the tutorial UI and
        // skip button are gone.
        Run("frames 1");
        Assert.True(Active("MoveHint"));
        Assert.False(Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>().enabled);
        Run("wait 2.1");
        Assert.False(Active("MoveHint"));
        Assert.Equal("", Get<Text>("Subs").text);
        Run("touch Joystick down 100 200", "wait 1");
        Assert.Equal("Something is behind me.", Get<Text>("Subs").text);
        Assert.True(Active("LookTarget"));
        Run("wait 2.1", "touch LookPanel click 0 0", "touch LookPanel click 0 0", "frames 3");
        Assert.Equal("That door opens.", Get<Text>("Subs").text);
        Run("wait 2.1", "goto 1", "frames 2", "call Player Door", "call Tutorial DoorOpenTutorial");
        Assert.Equal(true, Get<Animator>("Door").values["OpenDoor"]);
        Assert.Equal("Something woke up.", Get<Text>("Subs").text);
        Run("wait 2.1");
        Assert.True(Get<Enemy>("Enemy1").actived);
        Assert.True(Active("Counter"));
        Run("wait 2");
        Assert.False(Active("TutorialUI"));
        Assert.False(Active("SkipButton"));
        Assert.True(Active("Joystick"));
    }

    [Fact]
    public void TutorialStopCor_StopsItsOwnCoroutines()
    {
        Load(1);
        // LookHint is still up 2.1 s after stopCor runs on the Tutorial.
        Run("frames 1", "wait 2.1", "call Tutorial TutorialShow LookHint", "call Tutorial stopCor", "wait 2.1");
        Assert.True(Active("LookHint"));
    }

    [Fact]
    public void Rotator_Spins_AndPlayerMovementPushesAlongTheJoystick()
    {
        Play(2);
        // A joystick push at 200, 100 must turn World about z and give Pusher a positive x
        // velocity within 10 frames. The menu's LoadingIcon must also turn while chapter 1 loads.
        Run("touch Joystick down 200 100", "frames 10");
        Assert.True(Host.Find("World").transform.eulerAngles.z > 0);
        Assert.True(Get<Rigidbody>("Pusher").velocity.x > 0);
        Load(0);
        Run("frames 1", "call MainMenu StartGame 1", "frames 160");
        Assert.True(Host.Find("LoadingIcon").transform.eulerAngles.z > 0);
    }
}
