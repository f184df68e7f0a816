using UnityEditor;

// editor menu for the preprocess steps of the open scene
public static class PreprocessMenu
{
    [MenuItem("Preprocess/Maze Position")]
    static void MazePosition()
    {
        PreprocessMazePosition.Preprocess();
    }

    [MenuItem("Preprocess/Flying Platforms")]
    static void FlyingPlatforms()
    {
        PreprocessFlyingPlatforms.Preprocess();
    }

    [MenuItem("Preprocess/Remove All Reference Lines")]
    static void RemoveAllLines()
    {
        PreprocessFlyingPlatforms.RemoveAllLines();
    }
}
