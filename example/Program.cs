// Plays the engine's part: builds the game's scene in code, runs frames at 60 a second and takes
// typed commands, one a line, from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One frame's time step: 1/60 s, so the wait command and the test helper turn seconds into
    /// frames by multiplying by 60.
    /// </summary>
    public const float Frame = 1f / 60;

    /// <summary>
    /// The scene the engine would load: every object the scripts use, with their fields wired.
    /// </summary>
    public static void LoadScene()
    {
        // The camera is 10 world units tall on 1920 pixels, so 192 pixels make one unit and the
        // screen middle (540, 960) maps to world (0, 1); a tap at (732, 1344) lands at world (1,
        // 3).
        Camera camera = Make<Camera>("Main Camera");
        camera.transform.position = new Vector3(0, 1, -10);
        camera.orthographicSize = 5;
        camera.pixelWidth = 1080;
        camera.pixelHeight = 1920;

        Collider ground = Make<Collider>("Ground");
        // Engine treats each active trigger collider as a level plane at its y, here 0, and sends
        // OnTriggerEnter to a falling body that crosses it.
        ground.gameObject.tag = "Plane";
        ground.isTrigger = true;

        Chest chest = Make<Chest>("Chest");
        chest.ballImage = Make<SpriteRenderer>("Ball Image");
        chest.ballCountText = Make<TextMeshPro>("Ball Count");
        chest.noMoreBallText = Make<TextMeshPro>("No More Balls");
        // Show prints this text in place of the ball count whenever its object is active.
        chest.noMoreBallText.text = "NO MORE BALLS";

        UIManager ui = Make<UIManager>("UI");
        ui.mainMenuPanel = new GameObject("Main Menu");
        ui.inGamePanel = new GameObject("In Game");
        ui.endGamePanel = new GameObject("End Game");
        ui.extraBallPanel = new GameObject("Extra Balls");
        // The offer panel starts hidden; the watch command only works while it is shown.
        ui.extraBallPanel.SetActive(false);
        ui.levelText = Make<Text>("Level");
        ui.bestScoreText = Make<Text>("Best Score");
        ui.levelStartText = Make<Text>("Level Start");
        ui.levelEndText = Make<Text>("Level End");
        ui.scoreText = Make<Text>("Score");
        ui.gameOverTimerText = Make<Text>("Game Over Timer");
        // Six images are named "Progress 1" to "Progress 6" in field order, so ProgressLit can
        // find them by name.
        Image[] progress = Enumerable.Range(1, 6).Select(i => Make<Image>("Progress " + i)).ToArray();
        ui.progressImage_1 = progress[0];
        ui.progressImage_2 = progress[1];
        ui.progressImage_3 = progress[2];
        ui.progressImage_4 = progress[3];
        ui.progressImage_5 = progress[4];
        ui.progressImage_6 = progress[5];
        ui.toFillImage = Make<Image>("Extra Balls Bar");
        ui.cannonTransform = new GameObject("Cannon").transform;
        ui.cannonTransform.position = new Vector3(0, -3.6f, 0);

        // A template for thrown balls, built by hand because it needs two components; it stays
        // inactive, so the frame loop and FindObjectsOfType skip it.
        GameObject ball = new GameObject("Ball");
        ball.AddComponent<Ball>();
        ball.AddComponent<Rigidbody>();
        ball.transform.position = new Vector3(0, 0.5f, 0);
        ball.SetActive(false);

        GameManager game = Make<GameManager>("Game");
        game.chest = chest;
        game.ballPrefab = ball;
        game.controllerCamera = camera;
        // Three level templates with 10, 18 and 27 boxes, each with a LevelInfo count equal to its
        // box count.
        Make<LevelManager>("Levels").levelPrefabList = new List<GameObject> { Level(10), Level(18), Level(27) };
        Make<AdManager>("Ads");
        Make<NotificationManager>("Notifications");
    }

    /// <summary>
    /// The new object joins Engine's scene in the GameObject constructor; only the added component
    /// is returned.
    /// </summary>
    static T Make<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    // Boxes stacked on a platform above the ground; kinematic plays the platform until knocked.
    static GameObject Level(int boxes)
    {
        GameObject level = new GameObject("Level " + boxes);
        level.AddComponent<LevelInfo>().numberOfBlockToBeDestroyed = boxes;
        for (int i = 0; i < boxes; i++)
        {
            GameObject box = new GameObject("Box");
            box.AddComponent<ShootableObject>();
            box.AddComponent<Rigidbody>().isKinematic = true;
            // Rows of three at x -1, 0 and 1, each row 0.5 higher, all at z 10; box 4 goes to (0,
            // 2.0, 10), since 4 % 3 - 1 = 0 and 4 / 3 = 1 in integer division.
            box.transform.position = new Vector3(i % 3 - 1, 1.5f + i / 3 * 0.5f, 10);
            box.transform.parent = level.transform;
        }
        // An inactive parent hides its boxes from FindObjectsOfType, which checks
        // activeInHierarchy.
        level.SetActive(false);
        return level;
    }

    public static int ProgressLit()
    {
        // FindObjectsOfType returns only components of active objects, so this counts the progress
        // segments that are switched on; the "Extra Balls Bar" image never matches the name.
        return UnityEngine.Object.FindObjectsOfType<Image>().Count(i => i.gameObject.name.StartsWith("Progress"));
    }

    public static Rigidbody[] StandingBoxes()
    {
        // A box counts as standing while it is kinematic and above the ground plane at y 0; boxes
        // of inactive level templates are not found.
        return UnityEngine.Object.FindObjectsOfType<ShootableObject>().Select(b => b.GetComponent<Rigidbody>())
            .Where(b => b.isKinematic && b.transform.position.y > 0).ToArray();
    }

    /// <summary>
    /// Plays the engine's ball-box contact: count standing boxes are freed with a push and fall.
    /// </summary>
    public static void Knock(int count)
    {
        // Take frees every standing box when count is larger than their number, so Knock(27)
        // clears any level.
        foreach (Rigidbody box in StandingBoxes().Take(count))
        {
            box.isKinematic = false;
            // Up 1 and forward 3 units a second; with kinematic off, Engine's gravity then carries
            // the box through the ground plane.
            box.velocity = new Vector3(0, 1, 3);
        }
    }

    public static void Main()
    {
        LoadScene();
        // One second of frames runs before the first display, so Awake, Start and any opening
        // tweens have finished.
        Engine.Run(60, Frame);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float number = 0;
            // Only a second word that parses as a number selects the spaced name: "wait 0.5"
            // matches "wait ", while "wait x" matches "wait" and falls to the help line.
            bool numbered = words.Length > 1 && float.TryParse(words[1], out number);
            int frames = 1;
            UIManager ui = UIManager.instance;
            // A command that takes a number is matched with a space after its name.
            switch (words.FirstOrDefault() + (numbered ? " " : ""))
            {
                case "start":
                    Press(ui.mainMenuPanel, ui.startClicked);
                    break;
                case "tap ":
                    float y;
                    if (words.Length < 3 || !float.TryParse(words[2], out y))
                    {
                        // A tap with a missing or unparsable Y prints the help line and runs no
                        // frame.
                        goto default;
                    }
                    // The click is only queued; the frame run below turns it into a mouse press.
                    Engine.Click(number, y);
                    break;
                case "knock ":
                    // The cast truncates, so "knock 2.9" frees 2 boxes.
                    Knock((int)number);
                    break;
                case "wait ":
                    // "wait 0.5" runs 30 frames; zero or a negative number still runs one.
                    frames = Math.Max(1, (int)Math.Round(number * 60));
                    break;
                case "watch":
                    Press(ui.extraBallPanel, AdManager.instance.ShowIncentivizedAdForExtraBalls);
                    break;
                case "restart":
                    Press(ui.endGamePanel, ui.restartClicked);
                    break;
                case "":
                    // A blank line runs no frame and prints nothing.
                    continue;
                default:
                    Console.WriteLine("commands: start | tap X Y | knock N | wait S | watch | restart | quit");
                    continue;
            }
            // Every matched command, even a refused button press, runs its frames (one unless
            // waited) before the screen is printed.
            Engine.Run(frames, Frame);
            Show();
        }
    }

    // A button can only be pressed while its panel is up.
    static void Press(GameObject panel, Action click)
    {
        // Only the panel's own active flag is checked, not its parents'.
        if (panel.activeSelf)
        {
            click();
        }
        else
        {
            Console.WriteLine("that button is not on the screen");
        }
    }

    /// <summary>
    /// Prints one line with each visible panel and the chest and cannon, then a line with every
    /// active ball's position and the count of standing boxes.
    /// </summary>
    static void Show()
    {
        UIManager ui = UIManager.instance;
        Chest chest = GameManager.instance.chest;
        string screen = "";
        if (ui.mainMenuPanel.activeSelf)
        {
            screen += "[main menu] " + ui.levelText.text + "  " + ui.bestScoreText.text + "  ";
        }
        if (ui.inGamePanel.activeSelf)
        {
            screen += $"[in game] level {ui.levelStartText.text} -> {ui.levelEndText.text}  score {ui.scoreText.text}  progress {ProgressLit()}/6  timer '{ui.gameOverTimerText.text}'  ";
        }
        if (ui.endGamePanel.activeSelf)
        {
            screen += "[game over]  ";
        }
        if (ui.extraBallPanel.activeSelf)
        {
            screen += $"[extra balls offer: watch] bar {ui.toFillImage.fillAmount:0.00}  ";
        }
        // While the "no more balls" text is active it replaces the ball count.
        string count = chest.noMoreBallText.gameObject.activeSelf ? chest.noMoreBallText.text : chest.ballCountText.text;
        Console.WriteLine(screen + $"chest '{count}'  cannon y {ui.cannonTransform.position.y:0.00}");
        IEnumerable<string> balls = UnityEngine.Object.FindObjectsOfType<Ball>()
            .Select(b => $"({b.transform.position.x:0.0}, {b.transform.position.y:0.0}, {b.transform.position.z:0.0})");
        Console.WriteLine($"  balls: {balls.Count()} {string.Join(" ", balls)}  boxes standing: {StandingBoxes().Length}");
    }
}
