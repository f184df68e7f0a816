using UnityEngine;
using System.Collections.Generic;

public static class HugManager
{
    // a collection of the names of aliens not yet hugged
    private static HashSet<string> Hugged = new HashSet<string>();

    // remove the alien with the given name from the collection of aliens not yet hugged
    public static void Hug(string name)
    {
        Hugged.Remove(name);
    }

    // add the alien with given name to the collection of aliens not yet hugged
    public static void UnHug(string name)
    {
        Hugged.Add(name);
    }

    // check if all aliens are hugged
    public static bool AreAllHugged()
    {
        // Logs the set object itself, not its contents.
        Debug.Log(Hugged);
        return Hugged.Count == 0;
    }

    // initialize manager
    public static void Init()
    {
        // Init discards all registered names. Calling it after the aliens' Start methods would
        // make AreAllHugged true right away.
        Hugged = new HashSet<string>();
    }
}
