/*
 * Lays out up to 49 platforms and 49 aliens on a 7 by 7 grid and sets the scale of their Body-0
 * and Body-1 children. The objects are named Platform-i and Alien-i under the objects tagged
 * PlatformManager and AlienManager.
 */
using System;
using UnityEngine;

public static class PreprocessMazePosition
{
    public static void Preprocess()
    {
        Transform transform = GameObject.FindWithTag("PlatformManager").transform;
        for (int i = 0; i < 49; i++)
        {
            // A missing object or child makes Find return null, and the next access throws. The
            // catch skips the rest of that index and keeps any steps already done.
            try
            {
                // Column i % 7 and row i / 7, 12 units apart: i = 10 gives (36, 0, 12).
                transform.Find("Platform-" + i).transform.position = new Vector3(i % 7 * 12, 0, i / 7 * 12);
                transform.Find("Platform-" + i).transform.Find("Body-0").transform.localScale = new Vector3(5.5f, 0.6f, 5.5f);
                transform.Find("Platform-" + i).transform.Find("Body-1").transform.localScale = new Vector3(2, 2, 2);
            }
            catch (Exception)
            {
            }
        }
        transform = GameObject.FindWithTag("AlienManager").transform;
        for (int i = 0; i < 49; i++)
        {
            try
            {
                transform.Find("Alien-" + i).transform.position = new Vector3(i % 7 * 12, 0, i / 7 * 12);
                transform.Find("Alien-" + i).transform.Find("Body-0").transform.localScale = new Vector3(5.5f, 0.6f, 5.5f);
                transform.Find("Alien-" + i).transform.Find("Body-1").transform.localScale = new Vector3(2, 2, 2);
            }
            catch (Exception)
            {
            }
        }
    }
}
