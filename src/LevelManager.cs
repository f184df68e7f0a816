using UnityEngine;
using System;
using UnityEngine.SceneManagement;

// script should be attached to player
public class LevelManager : MonoBehaviour
{
    const KeyCode KeyRestart = KeyCode.R,
                  KeyNext = KeyCode.N,
                  KeyQuit = KeyCode.Escape;

    // called by Unity as the level is loaded, before the aliens' Start
    void Awake()
    {
        HugManager.Init();
    }

    void Update()
    {
        // Falling below y = -10 counts as a fall and restarts the level.
        if (transform.position[1] < -10 ||
            Input.GetKey(KeyRestart))
        {
            RestartLevel();
        }
        // Before any alien has registered, the set is empty and this returns true. Whether a level
        // is skipped then depends on the order of Start and Update.
        if (Input.GetKey(KeyNext) ||
            HugManager.AreAllHugged())
        {
            NextLevel();
        }
        if (Input.GetKey(KeyQuit))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Scene names must be "Level-" plus an integer. For example, "Level-3" loads "Level-4", or
    /// "Level-0" if that scene can't be loaded.
    /// </summary>
    void NextLevel()
    {
        string name = SceneManager.GetActiveScene().name;
        
        if (!name.StartsWith("Level-"))
        {
            throw new Exception("Scene name does not start with 'Level-'");
        }

        // the rest of the scene name consists only of number characters
        int levelNum = int.Parse(name.Substring(6, name.Length - 6));
        levelNum += 1;

        name = "Level-" + levelNum;
        
        // if there is no scene with the wanted name, load the first scene
        SceneManager.LoadScene(
            Application.CanStreamedLevelBeLoaded(name) ?
                name : "Level-0");
    }

    void RestartLevel()
    {
        SceneManager.LoadScene(
            SceneManager.GetActiveScene().name);
    }
}
