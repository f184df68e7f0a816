// The host's part for the game's scripts: the levels are built in code as a designer laid them out
// and the editor preprocessed them, then Level-0 is played with the keys and contacts that standard
// input names. Prints one status line after each input line.
using System;
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Every Alien gets this same instance through Set, and Status lists an alien as hugged when
    /// its first renderer holds this very object, compared by reference.
    /// </summary>
    public static readonly Material Hugged = new Material("HuggedMaterial");

    public static void Main()
    {
        AddLevels();
        Engine.Open("Level-0");
        string line;
        // The loop stops at the end of input or once a script has called Application.Quit;
        // Quitting is checked before the next line is read.
        while (!Engine.Quitting && (line = Console.ReadLine()) != null)
        {
            Play(line.Trim());
            Console.WriteLine(Status());
        }
    }

    public static void AddLevels()
    {
        // The arguments are the platform indices, the alien indices and the index of the one
        // flying alien, which is also among the aliens.
        AddLevel("Level-0", new[] { 0, 1, 2, 9, 16, 23 }, new[] { 2, 23 }, 23);
        AddLevel("Level-1", new[] { 0, 7, 14, 15, 16 }, new[] { 14, 16 }, 16);
    }

    // the scene as the editor left it when it was saved
    static void AddLevel(string name, int[] platforms, int[] aliens, int flying)
    {
        // Engine.Open runs this builder each time the scene is opened, so every load rebuilds the
        // level and runs the maze step before the flying-platform step.
        Engine.AddScene(name, () =>
        {
            Level(platforms, aliens, flying);
            EditorApplication.ExecuteMenuItem("Preprocess/Maze Position");
            EditorApplication.ExecuteMenuItem("Preprocess/Flying Platforms");
        });
    }

    // a level as the designer laid it out, before the preprocess steps
    public static void Level(int[] platforms, int[] aliens, int flying)
    {
        // The tags let GameObject.FindWithTag find the managers and the player.
        var platformManager = new GameObject("PlatformManager") { tag = "PlatformManager" };
        foreach (int i in platforms) Piece("Platform-" + i, platformManager);
        var alienManager = new GameObject("AlienManager") { tag = "AlienManager" };
        foreach (int i in aliens)
        {
            GameObject alien = Piece("Alien-" + i, alienManager);
            Set(alien.AddComponent<Alien>(), "HuggedMaterial", Hugged);
            // Only the alien whose index equals flying gets a Rigidbody and reference points;
            // passing -1 makes none fly.
            if (i == flying)
            {
                alien.AddComponent<Rigidbody>();
                // The alien is still at the origin here, so these world positions are also local
                // ones and move with the alien when the maze step places it.
                Child("ReferencePoint-1", alien).transform.position = new Vector3(0, 3, 6);
                Child("ReferencePoint-2", alien).transform.position = new Vector3(6, 3, 6);
            }
        }
        var cameraRig = new GameObject("CameraRig");
        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(0, 1, 0);
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        Player script = player.AddComponent<Player>();
        // Forward is +z, the direction UpArrow accelerates the player in the tests.
        Set(script, "movementDirection", new Vector3(0, 0, 1));
        Set(script, "cameraTransform", cameraRig.transform);
        player.AddComponent<LevelManager>();
    }

    /// <summary>
    /// The collider sits on the piece and the renderers on its two body children; the bodies come
    /// first among the children, so a piece's first renderer is Body-0's.
    /// </summary>
    static GameObject Piece(string name, GameObject parent)
    {
        GameObject piece = Child(name, parent);
        piece.AddComponent<Collider>();
        Child("Body-0", piece).AddComponent<Renderer>();
        Child("Body-1", piece).AddComponent<Renderer>();
        return piece;
    }

    /// <summary>
    /// The new object keeps its world position at the origin while it is parented.
    /// </summary>
    static GameObject Child(string name, GameObject parent) => new GameObject(name) { transform = { parent = parent.transform } };

    // a private [SerializeField] field, set as Unity sets it from a scene
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>
    /// First throws when no live object has that name; with duplicates the earliest created wins.
    /// </summary>
    public static GameObject Find(string name) => Object.FindObjectsOfType<GameObject>().First(obj => obj.name == name);

    // "[N] [KeyCode ...]", "touch NAME", "leave NAME" or "menu PATH"
    static void Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // For a one-word line IndexOf gives -1, so rest is the whole line; otherwise it keeps
        // spaces, as "menu Preprocess/Remove All Reference Lines" needs.
        string rest = line.Substring(line.IndexOf(' ') + 1);
        switch (words.FirstOrDefault())
        {
            case "touch":
                Contact("OnCollisionEnter", rest);
                break;
            case "leave":
                Contact("OnCollisionExit", rest);
                break;
            case "menu":
                // A path with no matching menu item does nothing; the returned false is ignored.
                EditorApplication.ExecuteMenuItem(rest);
                break;
            default:
                // "3 UpArrow Space" gives three frames with both keys held, "UpArrow" one frame,
                // and an empty line one frame with no keys; an unknown key name makes Enum.Parse
                // throw.
                bool counted = words.Length > 0 && char.IsDigit(words[0][0]);
                int frames = counted ? int.Parse(words[0]) : 1;
                KeyCode[] keys = words.Skip(counted ? 1 : 0).Select(Enum.Parse<KeyCode>).ToArray();
                // Stepping stops early if a frame quits.
                for (int i = 0; i < frames && !Engine.Quitting; i++) Engine.Step(0.02f, keys);
                break;
        }
    }

    // the player stands on the named object: its contact normal points up
    public static void Contact(string message, string name)
    {
        // Each side gets the other as its contact: the other object's normal points down and the
        // player's up, which is what lets the player jump.
        GameObject player = Find("Player"), other = Find(name);
        other.SendMessage(message, new Collision(player, new Vector3(0, -1, 0)));
        player.SendMessage(message, new Collision(other, new Vector3(0, 1, 0)));
    }

    static string Status()
    {
        Transform player = Find("Player").transform, camera = Find("CameraRig").transform;
        // Times and vectors use the invariant culture, then each flying platform's position, the
        // names of hugged aliens and the count of line renderers follow.
        return string.Join(" ", new[]
            {
                FormattableString.Invariant($"t={Time.time:F2}"), SceneManager.GetActiveScene().name,
                $"player={player.position}", $"v={player.GetComponent<Rigidbody>().velocity}",
                $"camera={camera.position}", FormattableString.Invariant($"yaw={camera.rotation.eulerAngles.y:F1}")
            }
            .Concat(Object.FindObjectsOfType<FlyingPlatformMovement>().Select(flying => flying.name + "=" + flying.transform.position))
            .Append("hugged=" + string.Join(",", Object.FindObjectsOfType<Alien>()
                .Where(alien => alien.GetComponentsInChildren<Renderer>()[0].material == Hugged).Select(alien => alien.name)))
            .Append("lines=" + Object.FindObjectsOfType<LineRenderer>().Length));
    }
}
