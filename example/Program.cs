// The start: builds the Main and Game scenes in code, as the engine's scene files would, and plays
// them from typed commands, one line at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

// Each word here adds its KeyCode to Engine.held, the set the Input class reads, so typing a word
// acts as holding that key.
var keys = new Dictionary<string, KeyCode> {
    ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow, ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow,
    ["space"] = KeyCode.Space, ["ctrl"] = KeyCode.LeftControl, ["q"] = KeyCode.Q, ["e"] = KeyCode.E, ["esc"] = KeyCode.Escape,
};
// Words that call a GameManager method at once, before any frame runs, in place of a click on a UI
// button.
var buttons = new Dictionary<string, Action<GameManager>> {
    ["start"] = g => g.StartGame(), ["hard"] = g => g.HardMode(), ["mute"] = g => g.Mute(),
    ["home"] = g => g.GoHome(), ["quit"] = g => g.QuitGame(),
};

Scenes.Register();
SceneManager.LoadScene("Main");
// The load takes effect only at the end of this first frame, where the builder is looked up by
// name; the second frame runs Start on Main's scripts before the first command is read.
Engine.Frame();
Engine.Frame();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null) {
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
    var frames = 1;
    // A leading number is the frame count; TryParse leaves frames at 0 when the first word is not
    // a number, so the else puts it back to 1. For example, "30 right" holds the right arrow for
    // 30 frames, while "right" holds it for one.
    if (words.Count > 0 && int.TryParse(words[0], out frames)) words.RemoveAt(0);
    else frames = 1;
    // One unknown word rejects the whole line: nothing is pressed, no frame runs and no status is
    // printed.
    var unknown = words.FirstOrDefault(w => !keys.ContainsKey(w) && !buttons.ContainsKey(w));
    if (unknown != null) {
        Console.WriteLine($"unknown word: {unknown}");
        continue;
    }
    // Buttons fire in the order typed, on whichever manager is current, before any key is held.
    foreach (var w in words.Where(buttons.ContainsKey)) buttons[w](GameManager.instance);
    Engine.held.UnionWith(words.Where(keys.ContainsKey).Select(w => keys[w]));
    // The keys are held for the frames, then let go for one more, so a press completes.
    for (var i = 0; i <= frames && !Engine.quit; i++) {
        // For "3 up" the loop runs four frames: up is held in the first three and cleared before
        // the fourth, where GetKeyUp finds it in the previous frame's set but not in the held one.
        if (i == frames) Engine.held.Clear();
        Engine.Frame();
    }
    Console.WriteLine(Status());
}

// Builds the one status line printed after each command: the scene name, saucer details while a
// saucer exists, then the manager's menus and texts.
static string Status() {
    var gm = GameManager.instance;
    var s = $"[{SceneManager.GetActiveScene().name}]";
    var saucer = PlayerController.instance;
    // A saucer killed by a scene change compares equal to null, so a field still holding it adds
    // no saucer part.
    if (saucer != null) {
        var spawner = TargetSpawner.instance;
        // FindGameObjectsWithTag sees only active objects in the scene, so the item prefabs kept
        // out of it are not counted.
        s += $" saucer x {saucer.transform.position.x:F2} y {saucer.transform.position.y:F2} rot {saucer.GetComponent<Rigidbody2D>().rotation:F1}"
            + $" | beam {(saucer.isUsingBeam ? "on" : "off")} | timer {gm.timer.value:F2}"
            + $" | humans {spawner.humanText.text} cars {spawner.cowText.text} | items {GameObject.FindGameObjectsWithTag("PickupItem").Length}"
            + $" | house {(HouseFlip.instance.anim.GetBool("isOpening") ? "open" : "shut")}";
    }
    var shown = new[] { gm.mainMenu, gm.gameMenu, gm.winScreen }.Where(m => m.activeSelf).Select(m => m.name);
    return s + $" | shown: {string.Join(", ", shown)} | win text '{gm.winTextbox.text}' | news '{gm.newsText.text}'"
        + (gm.isPaused ? " | paused" : "");
}

// The two scenes, with the scripts' fields set as a scene would set them. The numbers are chosen so
// that every job of the game can be played from typed commands.
public static class Scenes {
    /// <summary>
    /// Main keeps only Manager(true) and drops the returned manager; both builders run at the end
    /// of a frame, after the old scene's objects are killed.
    /// </summary>
    public static void Register() {
        Engine.scenes["Main"] = () => Manager(true);
        Engine.scenes["Game"] = Game;
    }

    // Both scenes hold the same manager and UI, since a click in Main runs a frame with inGame set.
    static GameManager Manager(bool inMain) {
        var gm = Make("GameManager", 0, 0).AddComponent<GameManager>();
        gm.mainMenuEnabled = inMain;
        gm.mainMenu = Make("main menu", 0, 0);
        gm.gameMenu = Make("game menu", 0, 0);
        gm.winScreen = Make("win screen", 0, 0);
        // Only the win screen starts hidden; the main and game menus start active.
        gm.winScreen.SetActive(false);
        // The news text and the timer sit under the game menu and the win text under the win
        // screen, so hiding a parent makes them inactive in the hierarchy.
        gm.newsText = Make("news", 0, 0, gm.gameMenu.transform).AddComponent<Text>();
        gm.winTextbox = Make("win text", 0, 0, gm.winScreen.transform).AddComponent<Text>();
        gm.timer = Make("timer", 0, 0, gm.gameMenu.transform).AddComponent<Slider>();
        gm.timer.value = gm.timer.maxValue = 60;
        gm.newsAlerts = new[] { "Strange lights over the fields", "Farmer reports a missing car", "Army on alert" };
        gm.winMessage = "You beamed them all up!";
        gm.looseMessage = "Time is up!";
        return gm;
    }

    static void Game() {
        var gm = Manager(false);
        Make("camera", 0, 4, null, "MainCamera").AddComponent<CameraManager>().transform.position = new Vector3(0, 4, -10);
        // The bounds span x -20 to 20 and y -1 to 12; the flight test expects the saucer to stop
        // at x -19.5 and y 11.5 inside them.
        Make("play area", 0, 0, null, "PlayArea").AddComponent<Tilemap>().localBounds =
            new Bounds { min = new Vector3(-20, -1, 0), max = new Vector3(20, 12, 0) };
        // A solid box with no body is ground to the physics step: it spans y -3 to -1 and undoes
        // any body's move that ends inside it.
        Box(Make("ground", 0, -2), 60, 2);
        // The Ground-tagged trigger spans y -1.5 to -0.5, so an item resting on the ground,
        // spanning y -1 to 0, overlaps it.
        Box(Make("ground surface", 0, -1, null, "Ground"), 60, 1, true);

        var saucer = Make("saucer", 0, 4, null, "Player");
        var body = saucer.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        // A solid box on a body, so triggers with no body of their own, such as the house, report
        // the saucer.
        Box(saucer, 2, 1);
        var movement = saucer.AddComponent<PlayerMovement>();
        movement.theRB = body;
        movement.baseUpwordThrust = 5;
        var controller = saucer.AddComponent<PlayerController>();
        controller.asource = saucer.AddComponent<AudioSource>();
        controller.beamClip = new AudioClip();
        // The beam's pivot is the saucer, so pulled items come up to it.
        controller.zaBeam = Make("beam", 0, 4, saucer.transform);
        controller.zaBeam.AddComponent<BeamController>();
        // Offset 3 down with height 6, the beam covers from the saucer's centre to 6 below it, and
        // 3.5 to each side. It gets the saucer's body through its parent, so it never pairs with
        // the saucer's own box.
        Box(controller.zaBeam, 7, 6, true, -3);
        // Hidden at the start, so it raises no trigger until it is shown.
        controller.zaBeam.SetActive(false);
        // The hold has the saucer's size and position, so an item pulled up to the saucer overlaps
        // it.
        Box(Make("hold", 0, 4, saucer.transform), 2, 1, true).gameObject.AddComponent<ScoreScript>();

        // With no body, the house's trigger, x 4 to 8 and y 1 to 5, pairs only with boxes on a
        // body; the 2-wide saucer at y 4 enters it once its centre passes x 3.
        var house = Make("house", 6, 3);
        house.AddComponent<Animator>();
        Box(house, 4, 4, true);
        house.AddComponent<HouseFlip>();

        // Spawn points sit where an item rests on the ground.
        var spawner = Make("spawner", 0, -0.5f).AddComponent<TargetSpawner>();
        // An item centred at y -0.5 has its bottom at -1, on the ground's top edge, which Overlaps
        // does not count (1.5 < 1.5 fails). Each gravity step down then overlaps and is undone, so
        // the item stays there.
        Make("spawn point", -10, -0.5f, spawner.transform);
        Make("spawn point", 10, -0.5f, spawner.transform);
        spawner.noOfSpawnedItems = 3;
        spawner.spawnDelay = 2;
        spawner.humanText = Make("humans", 0, 0, gm.gameMenu.transform).AddComponent<Text>();
        spawner.cowText = Make("cars", 0, 0, gm.gameMenu.transform).AddComponent<Text>();
        spawner.prefabs = new[] { Item("Human"), Item("car") };

        // The missile starts at the saucer's height, 15 to its left. As a trigger on a body it
        // pairs with the saucer's solid box and with the ground box.
        var missile = Make("missile", -15, 4, null, "Missile");
        missile.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(missile, 1.5f, 1.5f, true);
        missile.AddComponent<EnemyController>().speed = 5;
    }

    static GameObject Item(string name) {
        var item = Make(name, 0, 0, null, "PickupItem");
        // With the default gravityScale of 1, spawned items fall until the ground box stops them.
        item.AddComponent<Rigidbody2D>();
        Box(item, 1, 1);
        var pickup = item.AddComponent<PickupMechanic>();
        pickup.pickupSpeed = 500;
        pickup.fallsounds = new[] { new AudioClip(), new AudioClip() };
        pickup.asource = item.AddComponent<AudioSource>();
        var walk = item.AddComponent<EnemyMovement>();
        walk.speed = 1;
        walk.maxDistanceTravled = 3;
        item.AddComponent<Animator>();
        // Prefab takes the item and its children out of the scene's object list, so it runs no
        // scripts and no search finds it; only copies made by Instantiate take part.
        return Engine.Prefab(item);
    }

    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged") {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, y, 0);
        // Position is set before SetParent, which keeps the world position; a beam made at (0, 4)
        // under the saucer at (0, 4) ends with local position (0, 0).
        g.transform.SetParent(parent);
        return g;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false, float down = 0) {
        var box = g.AddComponent<BoxCollider2D>();
        // A negative down moves the box below the object's position.
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, down);
        box.isTrigger = trigger;
        return box;
    }
}
