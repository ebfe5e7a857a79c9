/*
 * Plays the game from console input. Main points the save folder at the first argument or the
 * working folder, builds the scene, runs one frame and prints a status line, then reads one
 * command a line until end of input or quit. Run turns the words into input for the next frame
 * (touches, released keys, movement flags) or into direct calls on the player's scripts, then
 * steps frames. After an accepted command Status is printed, otherwise Usage. Host.Frame clears
 * the input after each frame, so every command ends with a frame.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

// The host's part: builds the scene and plays it at 60 frames a second, one typed command a line.
public static class Program
{
    const string Usage = "usage: tap X Y | drag X Y DX DY [FRAMES] | key NAME | move forward|back|left|right SECONDS | jump | attack | craft NAME | save | wait SECONDS | quit";

    static GameObject player;

    public static void Main(string[] args)
    {
        // Set before the first frame, since the scripts' Awake and Start run there, and
        // PlayerPrefs and the save files both use this path.
        Application.persistentDataPath = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
        SceneBuilder.Build();
        player = GameObject.Find("Player");
        // This frame runs the scene's Awake and Start, so the first status line shows the set-up
        // state.
        Frames(1);
        Status();

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // RemoveEmptyEntries drops extra spaces; a blank line gives no words, which falls to
            // the default case and prints Usage.
            if (Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                Status();
            else
                Console.WriteLine(Usage);
        }
    }

    static bool Run(string[] w)
    {
        float x = 0, y = 0, dx = 0, dy = 0;
        int n = 1;
        MovementController movement = player.GetComponent<MovementController>();
        Crafting crafting = player.GetComponent<Crafting>();
        switch (w.Length == 0 ? "" : w[0])
        {
            case "tap":
                if (w.Length != 3 || !Num(w[1], out x) || !Num(w[2], out y))
                    return false;
                Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = TouchPhase.Began } };
                break;
            case "drag":
                if (w.Length < 5 || w.Length > 6 || !Num(w[1], out x) || !Num(w[2], out y) || !Num(w[3], out dx) || !Num(w[4], out dy)
                    || (w.Length == 6 && (!int.TryParse(w[5], out n) || n < 1)))
                    return false;
                Touch drag = new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = TouchPhase.Moved };
                // Host.Frame clears Input.touches after every frame, so the same touch is set
                // again each time; the loop runs n - 1 frames and the frame at the end of Run is
                // the last, so drag 600 300 10 0 3 spans three frames.
                for (int i = 1; i < n; i++)
                {
                    Input.touches = new[] { drag };
                    Frames(1);
                }
                Input.touches = new[] { drag };
                break;
            case "key":
                KeyCode key;
                // Enum.TryParse also takes numbers such as 5, which IsDefined then turns down;
                // names here must match case, unlike craft below.
                if (w.Length != 2 || !Enum.TryParse(w[1], out key) || !Enum.IsDefined(key))
                    return false;
                Input.keysUp.Add(key);
                break;
            case "move":
                string[] ways = { "forward", "back", "left", "right" };
                if (w.Length != 3 || !ways.Contains(w[1]) || !Num(w[2], out x))
                    return false;
                // Exactly one flag is set; x seconds run as x * 60 frames, so move forward 1.5 is
                // 90 frames, and the flags are cleared before the closing frame. A zero or
                // negative time runs no frames.
                movement.MOVING_FORWARDS = w[1] == "forward";
                movement.MOVING_BACKWARDS = w[1] == "back";
                movement.MOVING_LEFT = w[1] == "left";
                movement.MOVING_RIGHT = w[1] == "right";
                Frames((int)(x * 60));
                movement.MOVING_FORWARDS = movement.MOVING_BACKWARDS = movement.MOVING_LEFT = movement.MOVING_RIGHT = false;
                break;
            case "jump":
                movement.Jump();
                break;
            case "attack":
                player.GetComponent<PlayerController>().Attacking = true;
                break;
            case "craft":
                Craftable item;
                if (w.Length != 2 || !Enum.TryParse(w[1], true, out item) || !Enum.IsDefined(item))
                    return false;
                // When the bag falls short, each ingredient is listed with how many the bag holds,
                // and the command still counts as done.
                if (crafting.CanBeCrafted(item))
                    crafting.Craft(item);
                else
                    Console.WriteLine(item + " needs " + string.Join(", ", crafting.GetIngredientsForItem(item).Select(i =>
                        i.Quantity + " " + i.Item + " (" + player.GetComponent<Inventory>().GetNumItemsOfType(i.Item) + " in the bag)")));
                break;
            case "save":
                player.GetComponent<PlayerController>().Save();
                break;
            case "wait":
                if (w.Length != 2 || !Num(w[1], out x))
                    return false;
                // wait 0.5 runs 30 frames, plus the closing one.
                Frames((int)(x * 60));
                break;
            default:
                return false;
        }
        // Every accepted command ends here, so input set above reaches the scripts before Status
        // reads the result.
        Frames(1);
        return true;
    }

    static bool Num(string s, out float value)
    {
        // Invariant culture makes 1.5 parse the same under any system locale.
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    // Runs frames in real time, as the scripts time cooldowns and jumps with DateTime.Now.
    static void Frames(int count)
    {
        // Each frame sleeps what is left of 1/60 s after its own work; a slower frame is not made
        // up, so the game then falls behind the clock.
        for (int i = 0; i < count; i++)
        {
            long start = Stopwatch.GetTimestamp();
            // Scripts always see a deltaTime of 1/60 s, whatever the real frame took.
            Host.Frame(1 / 60f);
            TimeSpan left = TimeSpan.FromSeconds(1 / 60.0) - Stopwatch.GetElapsedTime(start);
            if (left > TimeSpan.Zero)
                Thread.Sleep(left);
        }
    }

    // What a player would see.
    static void Status()
    {
        Transform camera = Camera.main.transform;
        RaycastHit hit;
        string aim = Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)), out hit, 80f)
            ? hit.transform.gameObject.name + " at " + hit.distance.ToString("0.0") : "nothing";
        Inventory inventory = player.GetComponent<Inventory>();
        Transform tile = GameObject.Find("Terrain Tile").transform;
        Console.WriteLine("at {0} yaw {1:0} pitch {2:0} | aim {3} | weapon {4} | health {5:0}% energy {6:0}% | bag {7} | message \"{8}\" | dead {9} window {10} grey {11} | buildings {12}",
            At(player.transform.position), Signed(player.transform.localEulerAngles.y), Signed(camera.localEulerAngles.x), aim,
            player.GetComponent<WeaponManager>().SelectedWeapon,
            GameObject.Find("Health Bar").GetComponent<UISlider>().sliderValue * 100, GameObject.Find("Energy Bar").GetComponent<UISlider>().sliderValue * 100,
            string.Join(" ", Enum.GetValues<Item>().Select(i => i + " " + inventory.GetNumItemsOfType(i))),
            GameObject.Find("HUD Message").GetComponent<HUDMessage>().Text.Replace("\n", " "),
            player.GetComponent<PlayerController>().Dead, GameObject.Find("UI Root").GetComponent<UIManager>().WindowOpen(),
            camera.GetComponent<GrayscaleEffect>().enabled,
            tile.childCount == 0 ? "none" : string.Join(" ", Enumerable.Range(0, tile.childCount).Select(i => tile.GetChild(i).gameObject.name + " at " + At(tile.GetChild(i).position))));
    }

    static string At(Vector3 p)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0:0.0},{1:0.0},{2:0.0}", p.x, p.y, p.z);
    }

    static float Signed(float degrees)
    {
        // Maps 0 to 360 onto -180 to 180: 350 reads as -10, while 180 stays 180.
        return degrees > 180 ? degrees - 360 : degrees;
    }
}
