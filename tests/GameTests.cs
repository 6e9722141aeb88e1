/*
 * Plays the game's scenes frame by frame, pressing keys through Engine.held and advancing with
 * Engine.Frame as the start program does, and checks what the scripts do. Every test begins with
 * Play, which clears held keys, loads Main and clicks a button, so the objects left by the
 * previous test are killed when the next scene loads. Deliver reuses this setup to beam an item
 * into the saucer. All tests share Engine's static state and the scripts' static instances, which
 * is why parallel runs are turned off.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the scenes with the start program's builders and plays frames through the
// engine's stand-in, so the scripts run as the game joins them.
public class GameTests {
    /// <summary>
    /// Runs once before the first test, so every scene name that Play loads has a builder.
    /// </summary>
    static GameTests() => Scenes.Register();

    static void Run(int frames) {
        for (var i = 0; i < frames; i++) Engine.Frame();
    }

    // Holds the keys for the frames, then lets go for one more frame, as the start program does.
    static void Hold(int frames, params KeyCode[] keys) {
        Engine.held.UnionWith(keys);
        Run(frames);
        Engine.held.Clear();
        Run(1);
    }

    // Loads Main and clicks one of its buttons.
    static void Play(Action<GameManager> click) {
        // Ensures that no key from an earlier test is still held.
        Engine.held.Clear();
        SceneManager.LoadScene("Main");
        // The load happens at the end of the first frame; the second runs Start on Main's scripts
        // before the click.
        Run(2);
        click(GameManager.instance);
        // If the click asks for a scene, the first frame builds it and the second starts its
        // scripts, so the asserts see a started scene.
        Run(2);
    }

    static Transform Saucer => PlayerController.instance.transform;
    /// <summary>
    /// Throws if no item is active yet.
    /// </summary>
    static GameObject FirstItem => GameObject.FindGameObjectsWithTag("PickupItem")[0];

    // Puts the saucer over an item and beams it up until it is gone; returns its name.
    static string Deliver() {
        // Waits up to 200 frames, 4 seconds, for an item to spawn.
        for (var i = 0; i < 200 && GameObject.FindGameObjectsWithTag("PickupItem").Length == 0; i++) Run(1);
        var item = FirstItem;
        // Three units up, the saucer's beam box, which reaches 6 below it, covers the item.
        Saucer.position = item.transform.position + new Vector3(0, 3, 0);
        Engine.held.Add(KeyCode.Space);
        // Runs up to 100 frames; item == null turns true once the item is destroyed, since a
        // destroyed object equals null.
        for (var i = 0; i < 100 && item != null; i++) Run(1);
        Engine.held.Clear();
        Assert.True(item == null);
        // Destruction only sets a flag, so the name can still be read.
        return item.name;
    }

    [Fact]
    public void StartLoadsGameInNormalFlightAndHardInForceFlight() {
        Play(g => g.StartGame());
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.False(GameManager.instance.mainMenu.activeSelf);
        Assert.False(Saucer.GetComponent<PlayerMovement>().dificultMode);
        Play(g => g.HardMode());
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.True(Saucer.GetComponent<PlayerMovement>().dificultMode);
    }

    [Fact]
    public void NormalFlightStopsOnReleaseStaysInTheAreaAndTiltsUpTo45() {
        Play(g => g.StartGame());
        // Held for 25 frames and then released, the saucer must end between x 2 and 3 and must not
        // move in the next ten frames with no key held.
        Hold(25, KeyCode.RightArrow);
        var x = Saucer.position.x;
        Assert.InRange(x, 2f, 3f);
        Run(10);
        Assert.Equal(x, Saucer.position.x);
        // 300 frames drive the saucer into the top left corner, where it must stop at x -19.5 and
        // y 11.5.
        Hold(300, KeyCode.LeftArrow, KeyCode.UpArrow);
        Assert.Equal(-19.5f, Saucer.position.x);
        Assert.Equal(11.5f, Saucer.position.y);
        var body = Saucer.GetComponent<Rigidbody2D>();
        // Q for 20 frames and E for 40 must each end at the 45 degree limit, one on each side.
        Hold(20, KeyCode.Q);
        Assert.Equal(45f, body.rotation);
        Hold(40, KeyCode.E);
        Assert.Equal(-45f, body.rotation);
    }

    [Fact]
    public void HardFlightKeepsDriftingAfterThePush() {
        Play(g => g.HardMode());
        Hold(25, KeyCode.RightArrow);
        var x = Saucer.position.x;
        // Ten frames with no key must still carry the saucer more than 0.4 further right.
        Run(10);
        Assert.True(Saucer.position.x > x + 0.4f);
    }

    [Fact]
    public void TheBeamLiftsTheItemUnderItAndLetsGoOnRelease() {
        Play(g => g.StartGame());
        var item = FirstItem;
        var pickup = item.GetComponent<PickupMechanic>();
        var controller = PlayerController.instance;
        Run(1);
        var y = item.transform.position.y;
        Saucer.position = item.transform.position + new Vector3(0, 3, 0);
        // Space stays held across five frames; one frame without it must then undo each effect.
        Engine.held.Add(KeyCode.Space);
        Run(5);
        Assert.True(controller.zaBeam.activeSelf);
        Assert.True(controller.asource.isPlaying && controller.asource.loop && controller.asource.clip == controller.beamClip);
        Assert.True(pickup.isBeaming);
        Assert.False(item.GetComponent<EnemyMovement>().canMove);
        Assert.True(item.transform.position.y > y);
        Engine.held.Clear();
        Run(1);
        Assert.False(controller.zaBeam.activeSelf);
        Assert.False(controller.asource.isPlaying);
        Assert.False(pickup.isBeaming);
        Assert.True(item.GetComponent<EnemyMovement>().canMove);
    }

    [Fact]
    public void DeliveryLowersItsCounterAddsCappedTimeAndTheLastOneWins() {
        Play(g => g.StartGame());
        var spawner = TargetSpawner.instance;
        var timer = GameManager.instance.timer;
        int humans = spawner.humanSpawns, cars = spawner.cowSpawns;
        // Starting from 50, one delivery must leave the timer between 54 and 55, while the frames
        // it takes also run.
        timer.value = 50;
        var name = Deliver();
        var (count, text) = name == "car" ? (spawner.cowSpawns, spawner.cowText.text) : (spawner.humanSpawns, spawner.humanText.text);
        Assert.Equal((name == "car" ? cars : humans) - 1, count);
        Assert.Equal(count.ToString(), text);
        Assert.InRange(timer.value, 54f, 55f);
        Assert.False(GameManager.instance.winScreen.activeSelf);
        // From 58 the added time must stop at 60, the slider's maxValue; with the count lowered to
        // 1, this delivery must bring up the win screen.
        timer.value = 58;
        spawner.noOfSpawnedItems = 1;
        Deliver();
        Assert.Equal(60f, timer.value);
        Assert.True(GameManager.instance.winScreen.activeSelf);
        Assert.Equal(GameManager.instance.winMessage, GameManager.instance.winTextbox.text);
        Assert.True(GameManager.instance.isPaused);
    }

    [Fact]
    public void TheSpawnerQueuesUpToThreeTimesItsCountAndSpawnsOneAtATime() {
        Play(g => g.StartGame());
        var spawner = TargetSpawner.instance;
        Assert.InRange(spawner.noOfSpawnedItems, 3, 8);
        Assert.Equal(spawner.noOfSpawnedItems, spawner.spawnQueue.Length);
        // [2..] drops the first two characters of each counter text before parsing; the two counts
        // must add up to the item count.
        Assert.Equal(spawner.noOfSpawnedItems, int.Parse(spawner.humanText.text[2..]) + int.Parse(spawner.cowText.text[2..]));
        Assert.Single(GameObject.FindGameObjectsWithTag("PickupItem"));
        // 95 frames are 1.9 seconds, under the 2 second spawnDelay, so no second item may appear
        // yet; the loop then allows up to 10 more frames.
        Run(95);
        Assert.Single(GameObject.FindGameObjectsWithTag("PickupItem"));
        for (var i = 0; i < 10 && GameObject.FindGameObjectsWithTag("PickupItem").Length == 1; i++) Run(1);
        var x = GameObject.FindGameObjectsWithTag("PickupItem")[1].transform.position.x;
        // The new item must stand at a spawn point's x, within 1e-4.
        Assert.Contains(spawner.spawnLocations, s => MathF.Abs(s.position.x - x) < 1e-4f);
    }

    [Fact]
    public void WalkersStayWithinTheirRangeAndTurnAround() {
        Play(g => g.StartGame());
        Run(1);
        var walk = FirstItem.GetComponent<EnemyMovement>();
        var start = walk.initialPosition.x;
        var turns = 0;
        var facing = walk.isFacingRight;
        // Over 600 frames, 12 seconds, the walker must stay within maxDistanceTravled of where it
        // began and must turn at least three times.
        for (var i = 0; i < 600; i++) {
            Run(1);
            Assert.InRange(walk.transform.position.x, start - walk.maxDistanceTravled - 1e-3f, start + walk.maxDistanceTravled + 1e-3f);
            if (walk.isFacingRight != facing) turns++;
            facing = walk.isFacingRight;
        }
        Assert.True(turns >= 3);
    }

    [Fact]
    public void AFallingItemPlaysAFallSoundUntilItLandsUnlessMuted() {
        Play(g => g.StartGame());
        Run(1);
        var item = FirstItem.transform;
        var sound = item.GetComponent<PickupMechanic>().asource;
        // Dropped from 3 above its resting point, the item falls for about 0.78 seconds, roughly
        // 39 frames, so it has landed within the 70 frames that follow.
        item.position += new Vector3(0, 3, 0);
        Run(10);
        Assert.True(sound.isPlaying);
        Run(60);
        Assert.False(sound.isPlaying);
        GameManager.instance.Mute();
        // After Mute the item must still fall, but its sound must stay off.
        item.position += new Vector3(0, 3, 0);
        Run(10);
        Assert.True(item.GetComponent<PickupMechanic>().isFalling);
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void TheHouseOpensOnEntryClosesOnLeavingAndOneFirePressTogglesItOnce() {
        Play(g => g.StartGame());
        var house = HouseFlip.instance.anim;
        Hold(40, KeyCode.RightArrow);
        Assert.True(house.GetBool("isOpening"));
        // Each Hold of the control key is one press and one release, so each must flip the house
        // exactly once.
        Hold(10, KeyCode.LeftControl);
        Assert.False(house.GetBool("isOpening"));
        Hold(10, KeyCode.LeftControl);
        Assert.True(house.GetBool("isOpening"));
        Hold(40, KeyCode.LeftArrow);
        Assert.False(house.GetBool("isOpening"));
        Assert.True(house.GetBool("isClosing"));
    }

    [Fact]
    public void TheMissilePushesTheSaucerAndDisappearsAsOneThatHitsTheGroundDoes() {
        Play(g => g.HardMode());
        var missile = GameObject.FindWithTag("Missile");
        // In hard mode the missile flies for up to 400 frames; once it is gone, the saucer must be
        // moving right at more than 1 unit a second.
        for (var i = 0; i < 400 && missile != null; i++) Run(1);
        Assert.True(missile == null);
        Assert.True(Saucer.GetComponent<Rigidbody2D>().velocity.x > 1);
        Play(g => g.StartGame());
        missile = GameObject.FindWithTag("Missile");
        // At y -1.5 the missile's box, -2.25 to -0.75, overlaps the ground box, -3 to -1. One
        // frame must remove it, since Engine.Frame sends trigger messages before it carries out
        // due destroys.
        missile.transform.position = new Vector3(-15, -1.5f, 0);
        Run(1);
        Assert.True(missile == null);
    }

    [Fact]
    public void TheCameraFollowsTheSaucerAndKeepsItsDepth() {
        Play(g => g.StartGame());
        Hold(30, KeyCode.RightArrow, KeyCode.UpArrow);
        var camera = GameObject.FindWithTag("MainCamera").transform.position;
        Assert.Equal((Saucer.position.x, Saucer.position.y, -10f), (camera.x, camera.y, camera.z));
    }

    [Fact]
    public void EscapePausesTheSaucerWalkersAndTimerAndEscapeResumes() {
        Play(g => g.StartGame());
        Run(1);
        var gm = GameManager.instance;
        var item = FirstItem.transform;
        // Hold(1) presses Escape for one frame and releases it in the next; 50 frames of the right
        // arrow must then change nothing.
        Hold(1, KeyCode.Escape);
        Assert.True(gm.isPaused && gm.mainMenu.activeSelf);
        var (x, walker, timer) = (Saucer.position.x, item.position.x, gm.timer.value);
        Hold(50, KeyCode.RightArrow);
        Assert.Equal((x, walker, timer), (Saucer.position.x, item.position.x, gm.timer.value));
        Hold(1, KeyCode.Escape);
        Assert.False(gm.isPaused || gm.mainMenu.activeSelf);
        // After resuming, the same input must move the saucer, the walker and the timer.
        Hold(50, KeyCode.RightArrow);
        Assert.True(Saucer.position.x > x && item.position.x != walker && gm.timer.value < timer);
    }

    [Fact]
    public void TheTimerRunningOutShowsTheLoseMessage() {
        Play(g => g.StartGame());
        var gm = GameManager.instance;
        // With 0.1 seconds left, 10 frames (0.2 seconds) run the timer out.
        gm.timer.value = 0.1f;
        Run(10);
        Assert.True(gm.winScreen.activeSelf && gm.isPaused);
        Assert.Equal(gm.looseMessage, gm.winTextbox.text);
    }

    [Fact]
    public void TheNewsShowsAnAlertPickedAnewEveryFiveSeconds() {
        Play(g => g.StartGame());
        var gm = GameManager.instance;
        Assert.Contains(gm.newsText.text, gm.newsAlerts);
        gm.newsText.text = "";
        // 245 frames are 4.9 seconds, too soon for a new alert; ten more, 5.1 seconds in all, must
        // bring one.
        Run(245);
        Assert.Equal("", gm.newsText.text);
        Run(10);
        Assert.Contains(gm.newsText.text, gm.newsAlerts);
    }

    [Fact]
    public void HomeGoesBackToMainAndQuitEndsTheRun() {
        Play(g => g.StartGame());
        GameManager.instance.GoHome();
        Run(2);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.True(GameManager.instance.mainMenu.activeSelf);
        // Engine.quit is set through Application.Quit, which ends the start program's loop.
        GameManager.instance.QuitGame();
        Assert.True(Engine.quit);
    }
}
