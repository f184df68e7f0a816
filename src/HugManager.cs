using UnityEngine;
using System.Collections.Generic;

public static class HugManager
{
    // a collection of the names of aliens not yet hugged
    private static HashSet<string> NotHugged = new HashSet<string>();

    // remove the alien with the given name from the collection of aliens not yet hugged
    public static void Hug(string name)
    {
        NotHugged.Remove(name);
    }

    // add the alien with given name to the collection of aliens not yet hugged
    public static void UnHug(string name)
    {
        NotHugged.Add(name);
    }

    // check if all aliens are hugged
    public static bool AreAllHugged()
    {
        // Logs the set object itself, not its contents.
        Debug.Log(NotHugged);
        return NotHugged.Count == 0;
    }

    // initialize manager
    public static void Init()
    {
        // Init discards all registered names. Calling it after the aliens' Start methods would
        // make AreAllHugged true right away.
        NotHugged = new HashSet<string>();
    }
}
