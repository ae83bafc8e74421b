// The start: does the host's part. It builds the scene that Unity would load, runs frames and
// feeds the pointer from typed commands, one a line, printing what the player would see.
using System;
using System.Globalization;
using Game.GroundView;
using Game.KTB2;
using Game.Manager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The scene as the Unity scene would hold it; the tests load it too.</summary>
public class Scene {
    /// <summary>
    /// Build fills each field, and Main and the tests read them. ball is the ball tagged Player
    /// that GameManager gets. The ground ball is a separate one, reached through ground.ballObject.
    /// </summary>
    public GameManager game;
    public Manager manager;
    public GroundManager ground;
    public GroundBoundary zone;
    public Boundaries walls;
    public GroundSprite background;
    public Transform parent;
    public GameObject ball;
    public GameObject boundaries;

    /// <summary>
    /// PlayerLoop.Load runs Build with Awake held back, then awakes every behaviour in the order it
    /// was added. No frame has run yet, so no Start has been called when this returns.
    /// </summary>
    public static Scene Load () {
        Scene scene = new Scene ();
        PlayerLoop.Load (scene.Build);
        return scene;
    }

    private void Build () {
        // A portrait screen of 1080 by 1920 pixels. With orthographicSize 5 the camera sees 10
        // world units high and 5 * 1080 / 1920 = 2.8125 units either side of its centre, which the
        // tests' numbers are built on.
        Screen.width = 1080;
        Screen.height = 1920;
        Camera camera = new GameObject ("Main Camera").AddComponent<Camera> ();
        camera.orthographicSize = 5f;
        camera.transform.position = new Vector3 (0f, 0f, -10f);

        // The edges come before GameManager, so that their Start runs first.
        GameObject gameObject = new GameObject ("Game");
        // The same Boundaries child carries both edge components and is also handed to GameManager
        // as boundariesObject.
        boundaries = Child ("Boundaries", gameObject, Vector3.zero);
        boundaries.AddComponent<DeadlyEdges> ();
        boundaries.AddComponent<SideEdges> ();
        game = gameObject.AddComponent<GameManager> ();
        parent = new GameObject ("Parent").transform;
        // It has no parent, so its local position is its world position: 1.2 units below the top
        // of the view, whose top lies at y = 5.
        ball = Ball ("Ball", null, new Vector3 (0f, 3.8f, 0f));
        ball.tag = "Player";
        game.parent = parent;
        game.ballObject = ball;
        game.boundariesObject = boundaries;
        game.pointsObject = new GameObject ("Points").AddComponent<Text> ();
        game.pointsGameOverObject = new GameObject ("PointsGameOver").AddComponent<Text> ();
        game.edgePaddings = 30f;
        game.lineColor = new Color (1f, 1f, 1f, 1f);
        game.lineThickness = 0.1f;

        GameObject managerObject = new GameObject ("Manager");
        // Children placed at local zero inherit x = 100, so the ground objects lie 100 units right
        // of the camera, far outside its 2.8125 half-width.
        managerObject.transform.position = new Vector3 (100f, 0f, 0f);
        manager = managerObject.AddComponent<Manager> ();
        manager.playTimeUI = new GameObject ("PlayTimeUI");
        manager.pauseUI = new GameObject ("PauseUI");
        manager.gameOverUI = new GameObject ("GameOverUI");
        game.managerScript = manager;
        ground = managerObject.AddComponent<GroundManager> ();
        zone = Child ("GroundBoundary", managerObject, Vector3.zero).AddComponent<GroundBoundary> ();
        // This is a second object named Boundaries, separate from the one under Game; only this
        // one carries Boundaries.
        walls = Child ("Boundaries", managerObject, Vector3.zero).AddComponent<Boundaries> ();
        GameObject sprite = Child ("GroundSprite", managerObject, Vector3.zero);
        // Only the sprite's size is set, a 2.5 by 2.5 square.
        sprite.AddComponent<SpriteRenderer> ().sprite = new Sprite { bounds = new Bounds (new Vector3 (2.5f, 2.5f, 0f)) };
        background = sprite.AddComponent<GroundSprite> ();
        background.width = 1;
        ground.groundObject = zone.gameObject;
        ground.groundSprites = sprite;
        ground.spawnObject = Child ("Spawn", managerObject, Vector3.zero);
        // At local zero under the Manager, this ball's world position is (100, 0, 0).
        ground.ballObject = Ball ("GroundBall", managerObject, Vector3.zero);
    }

    /// <summary>
    /// The parent is set before localPosition because setting a parent keeps the world position and
    /// rewrites localPosition. With a null parent the object is a root, and localPosition is then
    /// its world position.
    /// </summary>
    private static GameObject Child (string name, GameObject parent, Vector3 localPosition) {
        GameObject child = new GameObject (name);
        child.transform.parent = parent?.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    private static GameObject Ball (string name, GameObject parent, Vector3 localPosition) {
        GameObject ball = Child (name, parent, localPosition);
        ball.AddComponent<SpriteRenderer> ();
        ball.AddComponent<Rigidbody2D> ();
        ball.AddComponent<CircleCollider2D> ();
        return ball;
    }
}

public static class Program {
    /// <summary>
    /// Printed once at start, and again for a command that is unknown, has a bad number or lacks
    /// its X and Y.
    /// </summary>
    private const string Commands = "commands: play, pause, resume, press X Y, drag X Y, release, wait SECONDS, ground hold|drop|respawn|zone|walls|nowalls";

    public static void Main () {
        Scene scene = Scene.Load ();
        // One frame before any command, so every behaviour's Start has run before the first typed
        // line.
        PlayerLoop.Frame ();
        Console.WriteLine (Commands);
        // Reads until input ends, when ReadLine gives null.
        for (string line; (line = Console.ReadLine ()) != null;) {
            // Empty entries are dropped, so repeated spaces are harmless and a blank line is
            // skipped.
            string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try {
                if (!Run (scene, words)) {
                    Console.WriteLine (Commands);
                    continue;
                }
            } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
                Console.WriteLine (Commands);
                continue;
            }
            GameManager game = scene.game;
            // One line of state after each command. lines counts the children of parent.
            Console.WriteLine ($"{scene.manager.gameScreen}, {scene.manager.gameMode}, text \"{game.pointsObject.text}\", points {game.points}, ball {scene.ball.transform.position}, lines {scene.parent.childCount}");
            EdgeCollider2D zone = scene.zone.GetComponent<EdgeCollider2D> ();
            EdgeCollider2D walls = scene.walls.GetComponent<EdgeCollider2D> ();
            // The ground line shows the edge points as stored, local to their objects, and shows
            // off for walls whose collider is disabled.
            Console.WriteLine ($"ground: ball {scene.ground.ballObject.transform.position}, kinematic {scene.ground.ballObject.GetComponent<Rigidbody2D> ().isKinematic}, zone {string.Join (" ", zone.points)}, walls {(walls.enabled ? string.Join (" ", walls.points) : "off")}");
        }
    }

    private static bool Run (Scene scene, string[] words) {
        // With one word the argument is empty. So a bare wait parses "" and throws
        // FormatException, and a bare ground reaches default and prints the help.
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0]) {
            case "play": scene.game.StartNewGame (); break;
            case "pause": scene.game.PauseGame (); break;
            case "resume": scene.game.ResumeGame (); break;
            // press sets buttonDown for one frame. drag moves the pointer with neither flag set.
            // release keeps the last position and sets buttonUp.
            case "press": Pointer (Number (words[1]), Number (words[2]), true, false); break;
            case "drag": Pointer (Number (words[1]), Number (words[2]), false, false); break;
            case "release": Pointer (Input.mousePosition.x, Input.mousePosition.y, false, true); break;
            // Seconds become whole frames of 0.02 s: wait 1 runs 50 frames, and wait 0.005 rounds
            // to 0 and runs none.
            case "wait": PlayerLoop.Run (Number (argument)); break;
            case "ground" when argument == "hold": scene.ground.PrepareGame (); break;
            case "ground" when argument == "drop": scene.ground.PrepareBall (); break;
            case "ground" when argument == "respawn": scene.ground.RespawnBall (); break;
            case "ground" when argument == "zone": scene.zone.UpdateGroundZone (); break;
            case "ground" when argument == "walls": scene.walls.SetEdges (); break;
            case "ground" when argument == "nowalls": scene.walls.ClearEdges (); break;
            default: return false;
        }
        return true;
    }

    /// <summary>One frame with the pointer at X Y in screen pixels.</summary>
    public static void Pointer (float x, float y, bool down, bool up) {
        // X and Y are screen pixels from the bottom left. press 540 960 is the screen centre,
        // which ScreenToWorldPoint turns into world (0, 0).
        Input.mousePosition = new Vector3 (x, y, 0f);
        Input.buttonDown = down;
        Input.buttonUp = up;
        // Frame clears both button flags at its end, so a press or release is seen for exactly one
        // frame.
        PlayerLoop.Frame ();
    }

    /// <summary>
    /// The invariant culture makes 0.5 parse the same under any locale.
    /// </summary>
    private static float Number (string word) => float.Parse (word, CultureInfo.InvariantCulture);
}
