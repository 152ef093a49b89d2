using System.Collections;
using MiniGames;

/// <summary>
/// Starts the mini-games of the missions, paid with the player's berries, and brings the player
/// back to the level, where a win counts for the mission.
/// </summary>
public class MiniGamesController : AbstractSingletone<MiniGamesController>
{
    public MiniGamesSO settings;

    protected override void OnInstanceAwake()
    {
        base.OnInstanceAwake();
        DontDestroyOnLoad(gameObject);
    }

    public void StartMiniGameMission(GameType type)
    {
        LoadingManager.SaveLevel();
        SaveDataGame gameData = GameController.Instance.saveManager.dataGame;
        MG_Controller.LoadGame(new MiniGameToLoad
        {
            type = type,
            isMission = true,
            getMoney = () => gameData.BerriesCount,
            setMoney = money => gameData.BerriesCount = money,
            onUnloaded = data => StartCoroutine(BackToLevel(data.win)),
        }, settings);
    }

    private IEnumerator BackToLevel(bool win)
    {
        LoadingManager.LoadLevel(LoadingManager.LoadedLevel);
        // The level is there once its objects have started.
        while (LocationController.Instance == null)
            yield return null;
        if (win)
            LocationController.Instance.missionsManager.TryAddProgress(MissionType.miniGame, 1);
    }
}
