// The host that does Unity's part: it builds the game's scenes (Scenes.cs), runs their frames and feeds the game the
// user's keyboard and mouse, one typed command a line. The game's own code in src/ does the work.
using System;
using System.Globalization;
using System.Linq;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    public static void Main(string[] args)
    {
        // With no argument the game starts at the Splash scene; an argument must be one of the
        // names Scenes.Register registers.
        Start(args.Length > 0 ? args[0] : "Splash");
        string line;
        // The quit flag is tested before each read, so no line is consumed once the game has quit;
        // the loop also ends at end of input or when Command returns false.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Command(line)) { }
    }

    /// <summary>Starts the game as a new process would: builds the scene and runs its first frame, as Unity does before the user can act.</summary>
    public static void Start(string scene)
    {
        Scenes.Register();
        // These resets let Start run again in the same process and begin as a new launch would,
        // with no quit request, time scale, held input or zenvevo_SceneParameters Path and File
        // left from the last game.
        Engine.QuitRequested = false;
        Time.timeScale = 1f;
        Input.ResetInputAxes();
        zenvevo_SceneParameters.Path = zenvevo_SceneParameters.File = null;
        SceneManager.LoadScene(scene);
        // Start runs outside any frame, so LoadScene builds the scene at once; this one frame then
        // runs the new behaviours' Start and first updates before the first command is read.
        Frames(1);
    }

    /// <summary>Carries out one typed command; false when the game ends.</summary>
    public static bool Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with # are skipped and keep the loop
        // going.
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        // The text after the command word, inner spaces kept: "click Load Button" gives "Load
        // Button", so object names and file paths may contain spaces.
        string rest = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                // "frames" alone steps one frame; "frames 30" steps thirty, or fewer if the game
                // quits in between.
                case "frames": Frames(words.Length > 1 ? int.Parse(words[1]) : 1); break;
                case "mouse": Mouse(Number(words[1]), Number(words[2])); break;
                case "press": Press(Key(words[1])); break;
                case "release": Release(Key(words[1])); break;
                // Press and release each take their own frame, so the game sees the key down for
                // one frame and up the next.
                case "key": Press(Key(words[1])); Release(Key(words[1])); break;
                case "click":
                    // Exactly two words after "click", the first numeric, are screen coordinates
                    // ("click 500 500" is the centre of the 1000 x 1000 screen); anything else is
                    // an object name, so a name like "2 Panel" is read as coordinates and fails as
                    // a number.
                    if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
                        Click(x, Number(words[2]));
                    else
                        ClickObject(rest);
                    break;
                // Four frames: move, press, move while held, release, so the game sees the button
                // down during the second move.
                case "drag":
                    Mouse(Number(words[1]), Number(words[2]));
                    Press(KeyCode.Mouse0);
                    Mouse(Number(words[3]), Number(words[4]));
                    Release(KeyCode.Mouse0);
                    break;
                case "slider":
                    // All words between the command and the last are the object's name, and the
                    // last is the value: "slider delay Slider 50" finds "delay Slider" and sets it
                    // to 50.
                    Slider slider = Find(string.Join(" ", words.Skip(1).Take(words.Length - 2))).GetComponent<Slider>();
                    float value = Number(words[^1]);
                    UiEvent(() => slider.value = value);
                    Frames(1);
                    break;
                // Same layout as slider: "axis Mouse X 0.5" sets the axis "Mouse X" to 0.5.
                case "axis": Input.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), Number(words[^1])); break;
                case "scroll":
                    Input.mouseScrollDelta = new Vector2(0f, Number(words[1]));
                    Frames(1);
                    break;
                case "arduino": Arduino(int.Parse(words[1])); break;
                case "file":
                    // The rest of the line is the path the user typed; with no dialog open the
                    // stub ignores the answer.
                    UiEvent(() => FileBrowser.Answer(rest));
                    Frames(1);
                    break;
                case "cancel":
                    UiEvent(FileBrowser.Cancel);
                    Frames(1);
                    break;
                case "screen":
                    // Newlines become " / " so each object's content stays on one output line.
                    foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                        Console.WriteLine(text.name + ": " + text.text.Replace("\n", " / "));
                    foreach (Dropdown dropdown in UnityEngine.Object.FindObjectsOfType<Dropdown>())
                        Console.WriteLine(dropdown.name + ": " + string.Join(" / ", dropdown.options) + " (" + dropdown.value + ")");
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            Console.WriteLine("Can't read: " + line.Trim());
        }
        catch (MissingMemberException e)
        {
            Console.WriteLine(e.Message);
        }
        // A command's frames can make the game quit; then the loop ends.
        return !Engine.QuitRequested;
    }

    private static void Frames(int count)
    {
        // Stops at the frame that requests the quit.
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
            Engine.Frame();
    }

    private static void Mouse(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0f);
        Frames(1);
    }

    private static void Press(KeyCode key)
    {
        Input.Press(key);
        Frames(1);
    }

    private static void Release(KeyCode key)
    {
        Input.Release(key);
        Frames(1);
    }

    private static void Click(float x, float y)
    {
        // The position is set before the press frame, so the game reads the click at the new spot.
        Input.mousePosition = new Vector3(x, y, 0f);
        Press(KeyCode.Mouse0);
        Release(KeyCode.Mouse0);
    }

    private static void ClickObject(string name)
    {
        GameObject target = Find(name);
        // A UI button is clicked by invoking its onClick directly, with no hit test; any other
        // object is clicked at the screen point where the main camera shows its origin.
        Button button = target.GetComponent<Button>();
        if (button != null)
        {
            UiEvent(button.onClick.Invoke);
            Frames(1);
            return;
        }
        Camera camera = Camera.main ?? throw new MissingMemberException("No camera shows " + name);
        Vector3 point = camera.WorldToScreenPoint(target.transform.position);
        Click(point.x, point.y);
    }

    private static void Arduino(int button)
    {
        ArduinoController controller = UnityEngine.Object.FindObjectOfType<ArduinoController>() ?? throw new MissingMemberException("No Arduino box in this scene");
        // The flags hold for exactly one frame and are then cleared; a number other than 3 or 4
        // leaves both false for that frame.
        controller.button3 = button == 3;
        controller.button4 = button == 4;
        Frames(1);
        controller.button3 = controller.button4 = false;
    }

    // As Unity's event system does, an exception in the game's handler of a click, slider or dialog is logged and play goes on.
    private static void UiEvent(Action handler)
    {
        try { handler(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    private static GameObject Find(string name) => GameObject.Find(name) ?? throw new MissingMemberException("Unknown object: " + name);
    private static KeyCode Key(string name) => Enum.Parse<KeyCode>(name);
    /// <summary>
    /// Invariant culture: "2.5" parses on any system locale and "2,5" does not.
    /// </summary>
    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
}
