using UnityEngine.SceneManagement;

/// <summary>
/// Moves between levels: level n is the scene with build index n. Leaving a level saves its
/// collected objects and the game.
/// </summary>
public static class LoadingManager
{
    /// <summary>
    /// The levels are the scenes 1 to LevelsCount; the first scene loads level 1.
    /// </summary>
    public const int LevelsCount = 2;

    public static int LoadedLevel { get; private set; } = 1;

    public static bool IsLevevelLast => LoadedLevel >= LevelsCount;

    public static void LoadLevel(int level)
    {
        SaveLevel();
        LoadedLevel = level;
        SceneManager.LoadScene(level);
    }

    /// <summary>
    /// Saves the game, and the loaded level's collected objects while it is there.
    /// </summary>
    public static void SaveLevel()
    {
        SaveManager saveManager = GameController.Instance.saveManager;
        if (LocationController.Instance != null)
        {
            LocationController.Instance.treeController.SaveObjects();
            saveManager.SaveObjectsData(LoadedLevel);
        }
        saveManager.SaveGameData();
    }
}
