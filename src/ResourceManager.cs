/*
 * Loads materials from Resources and reads and writes per-scene flying platform paths as text.
 * Each line holds an object name followed by x y z triples. SaveFlyingPlatformData writes such a
 * file under Assets/Resources, and LoadFlyingPlatformData reads it back through Resources.Load and
 * caches it per scene.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public static class ResourceManager
{
    private const string Root = "Assets/Resources/";

    private const string FlyingPlatformDataSuffix = "-fpdata";

    /// <summary>
    /// Maps scene name to (object name to path). Each entry is filled on the first lookup for its
    /// scene and is never cleared here.
    /// </summary>
    private static Dictionary<string, Dictionary<string, Vector3[]>> loadedFlyingPlatformData
        = new Dictionary<string, Dictionary<string, Vector3[]>>();
    

    public static Material LoadMaterial(string name)
    {
        return (Material) Resources.Load(name, typeof (Material));
    }

    /// <summary>Load the flying platform data of one object from the scene's text file.</summary>
    public static Vector3[] LoadFlyingPlatformData(string sceneName, string name)
    {
        // each scene's file is read once
        if (!loadedFlyingPlatformData.ContainsKey(sceneName))
        {
            var data = new Dictionary<string, Vector3[]>();
            // Resources.Load takes the path without the .txt extension that SaveFlyingPlatformData
            // adds.
            TextAsset textAsset = (TextAsset) Resources.Load(sceneName + FlyingPlatformDataSuffix, typeof (TextAsset));
            if (textAsset)
            {
                // the format that SaveFlyingPlatformData writes, floats in the current culture
                foreach (string line in textAsset.text.Split('\n'))
                {
                    string[] words = line.Split(' ');
                    // Integer division drops a trailing incomplete triple: "P 0 0 0 5 0 0" has 7
                    // words and gives two points.
                    var points = new Vector3[(words.Length - 1)/3];
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i] = new Vector3(float.Parse(words[3*i + 1]), float.Parse(words[3*i + 2]), float.Parse(words[3*i + 3]));
                    }
                    data[words[0]] = points;
                }
            }
            // The result is cached even when empty, so a scene with no file yields empty arrays
            // and FlyingPlatformMovement disables itself.
            loadedFlyingPlatformData[sceneName] = data;
        }
        Vector3[] referencePoints;
        // An object that is not listed gets an empty array rather than an exception.
        return loadedFlyingPlatformData[sceneName].TryGetValue(name, out referencePoints) ? referencePoints : new Vector3[0];
    }

    /// <summary>Save flying platform data to a text file.</summary>
    public static void SaveFlyingPlatformData(string sceneName, Dictionary<string, Vector3[]> data)
    {
        string text = "";
        bool first = true;
        foreach (var item in data)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                // Lines are separated, not terminated, so the loader sees no empty last line.
                text += "\n";
            }
            text += item.Key;
            foreach (var point in item.Value)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Each float is written in its default string form, which float.Parse in the
                    // loader reads back in the current culture.
                    text += " " + point[i];
                }
            }
        }
        string filepath = Root + sceneName + FlyingPlatformDataSuffix + ".txt";
        if (!File.Exists(filepath)) {
            File.Create(filepath).Close();
        }
        // Opening a StreamWriter on the path replaces the file's contents.
        StreamWriter writePen = new StreamWriter(filepath);
        writePen.Write(text);
        writePen.Close();
    }
}
