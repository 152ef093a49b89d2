using UnityEngine;

/// <summary>
/// Starts a level: its resources, the player, the NPCs, the missions and the minimap. Changes of
/// the game's save are written as they come, and the level is saved when the game loses focus.
/// </summary>
public class LocationController : AbstractSingletone<LocationController>
{
    public MissionsManager missionsManager;
    public TreeController treeController;
    public CameraFollow cameraFollow;
    public PlayerController player;
    public Map map;
    [Space]
    public Transform spawnFromPreviousLevel;
    public Transform spawnFromNextLevel;

    protected override void OnInstanceAwake()
    {
        base.OnInstanceAwake();
        GameController.Instance.saveManager.LoadObjectsData(LoadingManager.LoadedLevel);
    }

    private void Start()
    {
        treeController.Init();
        player.Init();
        NPC.UpdateAll();
        missionsManager.Init();
        map.Init();
    }

    private void Update()
    {
        SaveManager saveManager = GameController.Instance.saveManager;
        if (saveManager.dataGame.Changed)
        {
            saveManager.SaveGameData();
        }
    }

    /// <summary>
    /// A phone leaves the game by taking its focus away: the level is saved as on leaving it.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            LoadingManager.SaveLevel();
        }
    }

    /// <summary>
    /// Arriving forward puts the player at the level's start; coming back, at its far end.
    /// </summary>
    public Transform GetPlayerSpawn()
    {
        return GameController.Instance.saveManager.dataGame.SpawnToNextLevel ? spawnFromPreviousLevel : spawnFromNextLevel;
    }
}
