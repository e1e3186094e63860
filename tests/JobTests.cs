/*
 * Drives the game through Start.Run command lines and checks what results: the current scene,
 * which objects are shown, component fields, PlayerPrefs and lines written to the console. Each
 * test's constructor resets the static engine, points Console at a fresh buffer and calls
 * Start.Begin, so every test opens at frame 1 with the Loading scene built. Because engine state
 * and Console are process-wide, the assembly attribute turns off parallel test runs. Lines written
 * from the thread pool are read through the locked Log and waited for with Await rather than
 * asserted at once.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of the game run as a user runs it: the start's scenes and typed commands.
public class JobTests : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console;

    public JobTests()
    {
        // Reset runs while Console still points at the previous test's buffer, so messages from
        // destroying its objects land there, not in this test's log.
        Engine.Reset();
        // Wrapped so that thread-pool writes and Log reads take the same lock.
        console = TextWriter.Synchronized(output);
        Console.SetOut(console);
        Start.Begin();
    }

    // firebase.Start's dependency check and its calls end on the thread pool: they must be done
    // before the next test's reset destroys the object and detaches its handlers.
    public void Dispose()
    {
        // The login event marks a test in which the services were started.
        if (Log.Contains("event login"))
        {
            AwaitServices();
        }
    }

    /// <summary>
    /// Each line must appear within Await's five seconds or the test fails.
    /// </summary>
    void AwaitServices()
    {
        Await("SubscribeAsync completed");
        Await("RequestPermissionAsync completed");
    }

    // The synchronized writer locks on itself, and the thread pool writes to it too.
    string Log
    {
        get
        {
            lock (console)
            {
                return output.ToString();
            }
        }
    }
    /// <summary>
    /// Run never throws: a failed line only prints "error: ...", which a later assert must catch.
    /// </summary>
    static void Run(params string[] lines) => Array.ForEach(lines, Start.Run);
    /// <summary>
    /// Invariant formatting keeps the decimal point in any culture: Wait(0.4) gives "wait 0.4".
    /// </summary>
    static string Wait(double seconds) => FormattableString.Invariant($"wait {seconds}");
    static GameObject Find(string name) => Start.Find(name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    /// <summary>
    /// Counts as shown only if the object and every ancestor are active.
    /// </summary>
    static bool Shown(string name) => Find(name).activeInHierarchy;
    /// <summary>
    /// Destroyed objects leave Engine.objects, so a destroyed clone no longer counts.
    /// </summary>
    static int Count(string name) => Engine.objects.Count(g => g.name == name);
    /// <summary>
    /// The state playing on layer 0 of the player's Animator; the lookup throws if layer 0 never
    /// played.
    /// </summary>
    static string PlayerState => Get<Animator>("Player").states[0];
    int Lines(string text) => Regex.Matches(Log, Regex.Escape(text)).Count;
    /// <summary>
    /// Polls for up to 5000 ms for at least the given number of literal matches, naming the missing
    /// text on failure.
    /// </summary>
    void Await(string text, int times = 1) => Assert.True(SpinWait.SpinUntil(() => Lines(text) >= times, 5000), text);

    static void ToLevel(int level)
    {
        // 2.1 s leave Loading; one frame applies the LevelSelect load; of the last two frames, the
        // first builds and awakens GamePlay and the second runs its scripts' Start and first
        // Update.
        Run("wait 2.1", "click MainMenu Play", "wait 0.02", "click LevelSelect SelectLevel " + level, "wait 0.04");
    }

    [Theory]
    [InlineData(1f, "MainScene")]
    [InlineData(0f, "Loading")]
    public void LoadingOpensTheMainMenuAfterTwoSecondsOfGameTime(float timeScale, string scene)
    {
        // At 1.9 s of game time the loading scene is still up; at scale 0 the next 0.2 s of frames
        // add no game time, so it stays.
        Run("wait 1.9");
        Assert.Equal("Loading", SceneManager.current);
        Time.timeScale = timeScale;
        Run("wait 0.2");
        Assert.Equal(scene, SceneManager.current);
    }

    [Fact]
    public void MainMenuTurnsSoundOnResetsTimeScaleAndStartsAds()
    {
        MainMenu.sound = false;
        Time.timeScale = 0.5f;
        // At scale 0.5, 2 s of game time take 200 frames, or 4 s of waits; the extra 0.2 s lets
        // MainScene load and start.
        Run("wait 4.2");
        Assert.Equal("MainScene", SceneManager.current);
        Assert.True(MainMenu.sound);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, Lines("ads initialized"));
    }

    [Fact]
    public void PrePlayShowsTheBonusAndPlayOpensLevelSelect()
    {
        Run("wait 2.1", "click MainMenu prePlay");
        Assert.True(Shown("BonusPanel"));
        Run("click MainMenu Play", "wait 0.02");
        Assert.Equal("LevelSelect", SceneManager.current);
    }

    [Fact]
    public void ExitAsksForARatingUntilRated()
    {
        Run("wait 2.1", "click MainMenu Exit");
        Assert.True(Shown("RateUsPanel"));
        Run("click MainMenu RateLater");
        Assert.False(Shown("RateUsPanel"));
        Assert.True(Shown("ExitPanel"));
        Run("click MainMenu ExitNo", "click MainMenu Exit");
        Assert.False(Shown("ExitPanel"));
        Assert.True(Shown("RateUsPanel"));
        // Once RateNow has stored rate=1, Exit goes straight to the exit panel.
        Run("click MainMenu RateNow", "click MainMenu Exit");
        Assert.False(Shown("RateUsPanel"));
        Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.robot.wolf", Log);
        Assert.Equal(1, PlayerPrefs.GetInt("rate"));
        Assert.True(Shown("ExitPanel"));
        Run("click MainMenu ExitYes");
        Assert.False(Shown("ExitPanel"));
        Assert.Contains("quit", Log);
    }

    [Fact]
    public void SoundToggleMutesAndUnmutes()
    {
        Run("wait 2.1", "click MainMenu SoundToggle");
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(Shown("soundOff"));
        Assert.False(Shown("soundOn"));
        Run("click MainMenu SoundToggle");
        Assert.Equal(1f, AudioListener.volume);
        Assert.False(Shown("soundOff"));
        Assert.True(Shown("soundOn"));
    }

    [Fact]
    public void SelectedLevelIsStoredAndPreviewedFromItsMarker()
    {
        ToLevel(3);
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal("GamePlay", SceneManager.current);
        Assert.False(Shown("MainPanel"));
        // Of the thirteen markers only the selected level's stays active, and the preview camera
        // copies its place: (30, 5, -10) at Euler (20, 45, 0) for level 3.
        Assert.Equal(new[] { "CameraPosition3" }, Engine.objects.Where(g => g.name.StartsWith("CameraPosition") && g.activeSelf).Select(g => g.name));
        Transform camera = Find("BeforeViewCamera").transform, marker = Find("CameraPosition3").transform;
        Assert.True(Shown("BeforeViewCamera") && Get<Camera>("BeforeViewCamera").enabled);
        Assert.Equal(marker.position, camera.position);
        Assert.Equal(marker.rotation, camera.rotation);
    }

    [Fact]
    public void LevelStartHandsControlToThePlayer()
    {
        ToLevel(1);
        Run("click GamePlay LevelStart");
        Assert.True(Get<GamePlay>("GamePlay").EnemyActivate);
        Assert.False(Shown("InstructionPanel"));
        Assert.False(Shown("BeforeViewCamera"));
        Assert.True(Shown("MainPanel"));
        Assert.True(Get<vThirdPersonMotor>("Player").enabled);
    }

    [Fact]
    public void MeetingEveryGoalCompletesTheLevel()
    {
        ToLevel(1);
        // Hydrants and a checkpoint are not enough; the panel appears only after the car in range
        // is thrown and a frame has passed.
        Run("click GamePlay LevelStart", "hit Player Hydrant1", "hit Player Hydrant2", "touch Player CheckPoint1", "wait 0.02");
        string[] texts = { "totalKilling", "CurrentKilled", "totalcars", "currentCars", "totalscore", "currentScore" };
        Assert.Equal(new[] { "0", "0", "1", "0", "20", "21" }, texts.Select(t => Get<Text>(t).text));
        Assert.False(Shown("LevelCompletePanel"));
        Run("touch Player Car1", "click Player AttackDestroy", "wait 0.02");
        Assert.Equal("1", Get<Text>("currentCars").text);
        Assert.True(Shown("LevelCompletePanel"));
        Assert.False(Shown("MainPanel"));
    }

    [Theory]
    [InlineData("taskEnemyCountIndex")]
    [InlineData("carsToBeDestroyedIndex")]
    [InlineData("taskEnemyCheckPointIndex")]
    public void OneUnmetGoalKeepsTheLevelGoing(string goal)
    {
        ToLevel(1);
        // Start set two goals to 1 and 20; zeroing both, then setting the goal under test to 1,
        // leaves exactly one goal open.
        Run("set PopupWindow carsToBeDestroyedIndex 0", "set PopupWindow taskEnemyCheckPointIndex 0", "set PopupWindow " + goal + " 1", "wait 0.02");
        Assert.False(Shown("LevelCompletePanel"));
    }

    [Theory]
    [InlineData(1, true, true, true, true)]
    [InlineData(6, true, false, false, false)]
    [InlineData(10, true, true, false, false)]
    [InlineData(13, false, false, true, true)]
    [InlineData(7, false, false, false, false)]
    public void AttackButtonsUnlockByLevel(int level, bool first, bool second, bool third, bool fourth)
    {
        ToLevel(level);
        Assert.Equal(new[] { first, second, third, fourth }, Enumerable.Range(1, 4).Select(i => Get<Button>("Attack" + i + "Button").interactable));
        // None of the four effect parents is shown once the level starts.
        Assert.DoesNotContain(new[] { "EffectParent", "EffectParent2", "EffectParent3", "EffectParent4" }, Shown);
    }

    [Theory]
    [InlineData("AttackFirst", "1", "", "Attack2", 0.5, 1.5)]
    [InlineData("AttackSecond", "2", "2", "Attack3", 1.5, 2.5)]
    [InlineData("AttackThird", "3", "3", "jump", 2, 3)]
    [InlineData("AttackFourth", "4", "4", "Attack4", 1.5, 2.5)]
    public void SpecialAttackShowsItsEffectAndCoolsDown(string attack, string n, string effect, string state, double effectAt, double moveAt)
    {
        ToLevel(1);
        Button button = Get<Button>("Attack" + n + "Button");
        Run("click GameManager " + attack);
        Assert.False(button.interactable);
        Assert.False(Shown("MoveButton"));
        Assert.Equal(state, PlayerState);
        // For AttackFirst: the effect is hidden at 0.4 s and shown at 0.6 s; the move button is
        // hidden at 1.4 s and back at 1.6 s; the attack button is still off at 9.7 s with its fill
        // near 0.02 and on again at 10.1 s. Step rounding in Start.Run absorbs float error in
        // these sums.
        Run(Wait(effectAt - 0.1));
        Assert.False(Shown("MainEffect" + effect));
        Run("wait 0.2");
        Assert.True(Shown("MainEffect" + effect));
        Run(Wait(moveAt - effectAt - 0.2));
        Assert.False(Shown("MoveButton"));
        Run("wait 0.2");
        Assert.True(Shown("MoveButton"));
        Assert.False(Shown("EffectParent" + effect));
        Run(Wait(9.7 - moveAt));
        Assert.False(button.interactable);
        Assert.InRange(Get<Image>("Attck" + n + "Image").fillAmount, 0.01f, 0.03f);
        Run("wait 0.4");
        Assert.True(button.interactable);
    }

    [Fact]
    public void HealthAndStaminaBarsEaseTowardTheMotor()
    {
        ToLevel(1);
        // Targets are 50/100 = 0.5 and 50/200 = 0.25; after one frame each bar has covered a
        // fiftieth of its gap (1 to 0.99, 1 to 0.985), and 500 more frames bring both within two
        // decimals.
        Run("set Player currentHealth 50", "set Player maxStamina 200", "set Player currentStamina 50", "wait 0.02");
        Assert.Equal(0.99f, Get<Image>("healthSlider").fillAmount, 4);
        Assert.Equal(0.985f, Get<Image>("staminaSlider").fillAmount, 4);
        Run("wait 10");
        Assert.Equal(0.5f, Get<Image>("healthSlider").fillAmount, 2);
        Assert.Equal(0.25f, Get<Image>("staminaSlider").fillAmount, 2);
    }

    [Theory]
    [InlineData("RightPunch", "RPunch")]
    [InlineData("LeftPunch", "LPunch")]
    [InlineData("Kick", "RKick")]
    public void HitSoundsPlayAtTheMainCamera(string hit, string clip)
    {
        ToLevel(1);
        Run("click Player " + hit);
        // The main camera from Start sits at (0, 3, -6).
        Assert.Contains("sound " + clip + " at (0, 3, -6)", Log);
    }

    [Fact]
    public void CheckPointsCountAndEveryEntryIsSaved()
    {
        ToLevel(1);
        Run("touch Player CheckPoint1");
        Assert.Equal(1, Get<PlayerCollisionCheck>("Player").checkpointCounter);
        Assert.Equal(1, Get<GamePlay>("GamePlay").checkPointCount);
        // The next trigger entry, even with a car rather than a checkpoint, writes the counter
        // over the planted 9.
        PlayerPrefs.SetInt("checkCount", 9);
        Run("touch Player Car1");
        Assert.Equal(1, Get<PlayerCollisionCheck>("Player").checkpointCounter);
        Assert.Equal(1, Get<GamePlay>("GamePlay").checkPointCount);
        Assert.Equal(1, PlayerPrefs.GetInt("checkCount"));
    }

    [Fact]
    public void SpecialButtonSpawnsOneFireAttackAPress()
    {
        ToLevel(1);
        Find("fAtckPosition").transform.position = new Vector3(1, 2, 3);
        Run("wait 0.1");
        Assert.Equal(0, Count("fireAttack(Clone)"));
        // The press is down for one frame only, so five frames spawn one clone and each new press
        // adds one more; the clone takes fAtckPosition's place.
        Run("press Special", "wait 0.1");
        Assert.Equal("Special", PlayerState);
        Assert.Equal(1, Count("fireAttack(Clone)"));
        Assert.Equal(new Vector3(1, 2, 3), Find("fireAttack(Clone)").transform.position);
        Run("press Special", "wait 0.1");
        Assert.Equal(2, Count("fireAttack(Clone)"));
    }

    [Fact]
    public void HydrantIsSmashedOnce()
    {
        ToLevel(1);
        GameObject hydrant = Find("Hydrant1");
        Run("hit Player Hydrant1");
        Assert.Equal("RightSwordHack", PlayerState);
        Assert.Contains("sound objectColSound", Log);
        // (0, 0.01, 1) * 2000 is (0, 20, 2000).
        Assert.Equal(new Vector3(0, 0.01f, 1) * 2000, hydrant.GetComponent<Rigidbody>().force);
        Assert.Equal("Untagged", hydrant.tag);
        GameObject effect = Find("prefab(Clone)");
        Assert.Same(hydrant.transform, effect.transform.parent);
        Run("hit Player Hydrant1");
        Assert.Equal(10, Get<GamePlay>("GamePlay").checkPointCount);
        // The hydrant goes between 1.9 and 2.1 s after the hit, and its child effect goes with it.
        Run("wait 1.9");
        Assert.False(hydrant == null);
        Run("wait 0.2");
        Assert.True(hydrant == null && effect == null);
    }

    [Fact]
    public void VehicleInRangeIsThrownAndCounted()
    {
        ToLevel(1);
        Button button = Get<Button>("attackButton");
        GameObject car = Find("Car1");
        Run("touch Player Car1");
        Assert.True(button.interactable);
        // Out of range, AttackDestroy still plays LeapLand and disables the button, but the car is
        // neither thrown nor counted.
        Run("leave Player Car1", "click Player AttackDestroy");
        Assert.False(button.interactable);
        Assert.Equal("LeapLand", PlayerState);
        Assert.Equal(0, Get<GamePlay>("GamePlay").carDestroy);
        Assert.Equal("vehicle", car.tag);
        Run("touch Player Car1", "click Player AttackDestroy");
        // The force is (0, 2000, 1000); the thrown car is destroyed between 3.9 and 4.1 s.
        Assert.Equal(new Vector3(0, 2, 1) * 1000, car.GetComponent<Rigidbody>().force);
        Assert.Equal("Untagged", car.tag);
        Assert.Same(car.transform, Find("prefab(Clone)").transform.parent);
        Assert.Equal(1, Get<GamePlay>("GamePlay").carDestroy);
        Run("wait 3.9");
        Assert.False(car == null);
        Run("wait 0.2");
        Assert.True(car == null);
    }

    [Fact]
    public void MagicAttackSpawnsOneEffectAtATime()
    {
        ToLevel(1);
        // A second click 1 s later adds no clone or sound; 2.1 s after the first click the clone
        // is gone and a click spawns again.
        Run("click Player MagicAttack", "wait 1", "click Player MagicAttack");
        Assert.Equal(1, Count("MagicAttackPrefab(Clone)"));
        Assert.Equal(1, Lines("sound laserSound"));
        Run("wait 1.1");
        Assert.Equal(0, Count("MagicAttackPrefab(Clone)"));
        Run("click Player MagicAttack");
        Assert.Equal(1, Count("MagicAttackPrefab(Clone)"));
    }

    [Fact]
    public void GroundAttackSpawnsOneTurnedEffectAtATime()
    {
        ToLevel(1);
        // A click 2 s later adds no clone; by 3.1 s the clone is gone.
        Run("click Player GroundDestroyAttack", "wait 2", "click Player GroundDestroyAttack");
        Assert.Equal("LeapLand", PlayerState);
        Assert.Equal(1, Count("GroundDestroyPrefab(Clone)"));
        Assert.Equal(new Vector3(90, 0, 0), Find("GroundDestroyPrefab(Clone)").transform.rotation.eulerAngles);
        Assert.Equal(1, Lines("sound groundDestroySound"));
        Run("wait 1.1");
        Assert.Equal(0, Count("GroundDestroyPrefab(Clone)"));
    }

    [Theory]
    [InlineData(5, true)]
    [InlineData(0, false)]
    public void EnemySpecialAttackShowsWhileLayerFivePlaysA(int layer, bool shown)
    {
        ToLevel(1);
        // Only state A on layer 5 shows the enemy's special attack objects; the same state on
        // layer 0 does not.
        Run("anim Enemy A " + layer, "wait 0.02");
        Assert.Equal(shown, Shown("specialAttack"));
        Assert.Equal(shown, Shown("handPrefab"));
    }

    [Fact]
    public void ServicesStartAndLastAcrossScenes()
    {
        // One frame runs firebase's Start; the lines after the login finish on the thread pool, so
        // each is awaited.
        Run("wait 0.02");
        Assert.Contains("ads initialized", Log);
        Assert.Contains("analytics: event login", Log);
        foreach (string line in new[] { "messaging: subscribed to TestTopic", "SubscribeAsync completed", "Firebase Messaging Initialized",
            "RequestPermissionAsync completed", "analytics: collection enabled True", "analytics: user property sign_up_method=Google",
            "analytics: user id TestMasUser", "analytics: minimum session 00:00:10", "analytics: session timeout 00:30:00" })
        {
            Await(line);
        }
        Run("wait 2.1");
        Assert.Equal("MainScene", SceneManager.current);
        // The MainScene load destroys every object that is not kept, yet firebase survives.
        Assert.False(Find("firebase") == null);
    }

    [Fact]
    public void PushMessagesAndTokensAreLoggedUntilDestroyed()
    {
        Run("wait 0.02");
        AwaitServices();
        // Receive raises the event on this thread, so the lines are there at once.
        Run("push Hello World level=3", "token abc");
        Assert.Contains("Received a new message\ntitle: Hello\nbody: World\nfrom: /topics/TestTopic\ndata:\n  level: 3\n", Log);
        Assert.Contains("Received Registration Token: abc", Log);
        UnityEngine.Object.Destroy(Find("firebase"));
        // The destroy takes effect in the next frame, after which the push prints nothing.
        Run("wait 0.02", "push Again Later");
        Assert.DoesNotContain("title: Again", Log);
    }

    [Fact]
    public void AnalyticsCallsSendWhatTheyName()
    {
        Run("wait 0.02");
        AwaitServices();
        Run("click firebase AnalyticsLogin", "click firebase AnalyticsProgress 3", "click firebase AnalyticsScore",
            "click firebase AnalyticsGroupJoin", "click firebase AnalyticsLevelUp");
        Assert.Contains("analytics: event login\nanalytics: event progress percent3=0.4\nanalytics: event post_score score=42\n"
            + "analytics: event join_group group_id=spoon_welders\nanalytics: event level_up level=5 character=mrspoon hit_accuracy=3.14\n", Log);
        Run("click firebase DisplayAnalyticsInstanceId", "click firebase DisplayAnalyticsInstanceId");
        // The same instance ID is shown twice and a new one after the reset, so three lines hold
        // two distinct IDs.
        Await("App instance ID: ", 2);
        Run("click firebase ResetAnalyticsData", "click firebase DisplayAnalyticsInstanceId", "click firebase PlayGame");
        Await("App instance ID: ", 3);
        Assert.Equal(2, Regex.Matches(Log, "App instance ID: (\\w+)").Select(m => m.Groups[1].Value).Distinct().Count());
        // Waits for the second subscription to complete before the test ends.
        Await("SubscribeAsync completed", 2);
    }

    [Fact]
    public void LoginCopiesBothFields()
    {
        // No frame is stepped here; set writes each child's Text before the button handler copies
        // them.
        Run("set gameNameText text Alice", "set gameIdentifierText text 42", "click firebase loginButtonPressedFunc");
        Assert.Equal("Alice", Get<firebase>("firebase").gameName);
        Assert.Equal("42", Get<firebase>("firebase").gameIdentifier);
    }
}
