// A plain stand-in for the Unity engine's runtime and editor services, written from the game's
// scripts, and Engine: the least host API that plays the engine's part (scenes built by code, the
// frame step, the keys held).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static string activeScene = "", pendingScene;

        // set by Application.Quit
        public static bool Quitting;

        // registers the code that builds the scene of that name
        public static void AddScene(string name, Action build) => scenes[name] = build;

        internal static bool HasScene(string name) => scenes.ContainsKey(name);

        // the open scene's objects are gone, and the named scene's are built
        public static void Open(string name)
        {
            foreach (var obj in GameObject.all.ToArray()) Object.DestroyImmediate(obj);
            activeScene = name;
            pendingScene = null;
            scenes[name]();
        }

        // one frame with the given keys held: Start, then Update, then the rigidbodies move by their
        // velocity (no gravity, no collisions), then a scene asked for is loaded
        public static void Step(float deltaTime, params KeyCode[] held)
        {
            keys.Clear();
            keys.UnionWith(held);
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var scripts = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var script in scripts.Where(script => script && script.enabled && !script.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (var script in scripts.Where(script => script && script.enabled)) Call(script, "Update");
            foreach (var body in Object.FindObjectsOfType<Rigidbody>()) body.transform.position += body.velocity * deltaTime;
            if (pendingScene != null) Open(pendingScene);
        }

        // calls a script's method found by name, if it has one
        internal static void Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.Quitting = true;

        public static bool CanStreamedLevelBeLoaded(string levelName) => Engine.HasScene(levelName);
    }

    // reads Assets/Resources/ under the working directory: NAME.txt as a TextAsset, NAME.mat as a
    // Material
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            bool text = systemTypeInstance == typeof(TextAsset);
            string file = "Assets/Resources/" + path + (text ? ".txt" : ".mat");
            if (!File.Exists(file)) return null;
            return text ? new TextAsset(File.ReadAllText(file)) { name = path } : new Material(path);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        // the scene is loaded at the end of the frame
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MenuItem : Attribute
    {
        public readonly string menuItem;

        public MenuItem(string itemName) => menuItem = itemName;
    }

    public static class EditorApplication
    {
        // calls the static method marked with that menu path, as the editor's menu does
        public static bool ExecuteMenuItem(string menuItemPath)
        {
            var method = AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => assembly.GetReferencedAssemblies().Any(reference => reference.Name == "UnityEngine"))
                .SelectMany(assembly => assembly.GetTypes())
                .SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(candidate => candidate.GetCustomAttribute<MenuItem>()?.menuItem == menuItemPath);
            method?.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
            return method != null;
        }
    }
}
