using System.Linq;
using MiniGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Tower defence and the puzzle, started from their missions as the totems start them.</summary>
public class TowerDefenceAndPuzzleTests : LevelTest
{
    static MiniGamesSO Settings => MiniGamesController.Instance.settings;
    static Vector3 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    /// <summary>Starts the mission's game, with its settings changed and its scene set before the start window's Play.</summary>
    void Play(int mission, GameType game, System.Action settings = null, System.Action scene = null)
    {
        // Settings are changed before the mission starts, so the game reads them, and the scene
        // hook runs 3 frames later, once its objects exist, before Play.
        StartGame(mission);
        settings?.Invoke();
        EngineHost.Run(() => MiniGamesController.Instance.StartMiniGameMission(game));
        EngineHost.Frames(3);
        scene?.Invoke();
        Press("PlayButton");
    }

    static void Tap(Vector3 world)
    {
        var p = Screen(world);
        // Press and release come in the same frame, and one more frame processes the tap.
        EngineHost.PointerDown(p.x, p.y);
        EngineHost.PointerUp();
        EngineHost.Frame();
    }

    [Fact]
    public void TowerDefenceTakesItsValuesFromTheMissionTheEndlessOrTheImpossibleTable()
    {
        var settings = ScriptableObject.CreateInstance<MiniGamesSO>();
        settings.towerDefence.levels = new[] { new MiniGamesSO.LevelTD { enemiesCount = 6, spawnRate = 0.5f, moveSpeed = 1 } };
        settings.towerDefence.levelsEG = new[] { new MiniGamesSO.LevelTD { enemiesCount = 10, spawnRate = 1, moveSpeed = 2 } };
        settings.towerDefence.impossibleLevelsEG = new[] { new MiniGamesSO.LevelTD { enemiesCount = 50, spawnRate = 3, moveSpeed = 5 } };
        (int, float, float) Values(bool isMission, int level)
        {
            var td = new TowerDefence();
            // Each call builds a new TowerDefence, so no values carry over between cases.
            td.Init(settings, new MiniGameToLoad { isMission = isMission, level = level });
            return (td.EnemiesCount, td.SpawnRate, td.MoveSpeed);
        }
        // A mission uses its table entry as is: level 7 still gets the single entry (6, 0.5, 1).
        Assert.Equal((6, 0.5f, 1f), Values(true, 7));
        // Endless level 3 scales its entry: 10 → 13, 1 → 1.3, 2 → 2.6.
        Assert.Equal((13, 1.3f, 2.6f), Values(false, 3));
        // At levels 20 and 31 the impossible table is used unscaled.
        Assert.Equal((50, 3f, 5f), Values(false, 20));
        Assert.Equal((50, 3f, 5f), Values(false, 31));
    }

    [Fact]
    public void EnemiesComeFromBothSidesATapKnocksThemDownAndAllPulledWinsTheMission()
    {
        Play(TowerDefenceMission, GameType.towerDefence, () =>
        {
            Settings.towerDefence.levels[0].spawnRate = 1;
            Settings.towerDefence.levels[0].enemiesCount = 2;
        }, () =>
        {
            var controller = Object.FindObjectOfType<TowerDefenceController>();
            // Only flying enemies are kept, so each one comes in the air.
            controller.enemyPrefabs = controller.enemyPrefabs.Where(e => !e.onGround).ToArray();
        });
        // With two enemies at one per second, exactly one exists after 30 frames.
        EngineHost.Frames(30);
        var flyer = Object.FindObjectsOfType<TdEnemy>().Single();
        var start = flyer.transform.position;
        EngineHost.Frames(30);
        // The flyer moves right and up, tilted along its path.
        Assert.True(flyer.transform.position.x > start.x && flyer.transform.position.y > start.y, flyer.transform.position.ToString());
        Assert.NotEqual(0, flyer.transform.eulerAngles.z);

        Tap(flyer.transform.position);
        // A tap swaps the sprite, the enemy falls, and within 3 s it is deactivated.
        Assert.Equal("FlyingEnemy_tapped", flyer.spriteRenderer.sprite.name);
        var y = flyer.transform.position.y;
        EngineHost.Frame();
        Assert.True(flyer.transform.position.y < y);
        Seconds(3);
        Assert.False(flyer.gameObject.activeSelf);

        var fromRight = Object.FindObjectsOfType<TdEnemy>().Single();
        // The second enemy comes from the right, with the untapped sprite.
        Assert.True(fromRight.transform.position.x > 0);
        Assert.Equal("FlyingEnemy", fromRight.spriteRenderer.sprite.name);
        Tap(fromRight.transform.position);
        Seconds(3);
        Leave("You win!", PuzzleMission);
    }

    [Fact]
    public void AnEnemyAtTheTowerShakesTheDeviceExplodesAndLoses()
    {
        Play(TowerDefenceMission, GameType.towerDefence);
        // An enemy reaching the tower vibrates once and spawns an explosion; 1200 frames bound the
        // wait.
        for (int i = 0; i < 1200 && Count("Handheld.Vibrate") == 0; i++)
            EngineHost.Frame();
        Assert.Equal(1, Count("Handheld.Vibrate"));
        Assert.NotNull(Go("explosion(Clone)"));
        EngineHost.Frames(90);
        Leave("You lose", TowerDefenceMission);
    }

    [Fact]
    public void PartsFollowTheFingerSnapToTheNearestSlotAndAllInTheirPlacesWin()
    {
        Play(PuzzleMission, GameType.puzzle);
        var parts = Enumerable.Range(1, 4).Select(i => Go("Part" + i).transform).ToArray();
        // Parts start scattered below y = -2.
        Assert.All(parts, p => Assert.True(p.position.y < -2, p.position.ToString()));
        // Scattered parts may lie on one another; here they are laid side by side.
        for (int i = 0; i < 4; i++)
            parts[i].position = new Vector3(-3 + 2 * i, -4, -1);

        // Dragged past the corner, the part stops at the margin of 40 pixels.
        var from = Screen(parts[0].position);
        var start = parts[0].position;
        EngineHost.PointerDown(from.x, from.y);
        EngineHost.Frame();
        EngineHost.PointerMove(-100, -100);
        EngineHost.Frame();
        // The world offset from the press point to the screen point (40, 40), where the clamped
        // part should stop.
        var margin = Camera.main.ScreenToWorldPoint(new Vector3(40, 40, 0)) - Camera.main.ScreenToWorldPoint(from);
        Near(start + new Vector3(margin.x, margin.y, 0), parts[0].position);

        // Over slots 1 and 2, nearer slot 2: it snaps there, which is not its place.
        var between = Screen(new Vector3(0.6f, 3, 0));
        EngineHost.PointerMove(between.x, between.y);
        EngineHost.Frame();
        EngineHost.PointerUp();
        EngineHost.Frame();
        // Snapped parts sit in their slot at z = -0.05; 0.6 is 0.4 from slot 2 at x = 1 and 1.6
        // from slot 1 at x = -1.
        Near(new Vector3(1, 3, -0.05f), parts[0].position);

        DragTo(parts[2], new Vector3(-1, 1, 0));
        DragTo(parts[3], new Vector3(1, 1, 0));
        DragTo(parts[0], new Vector3(-1, 3, 0));
        // Part 1 is still outside its slot, so no end window appears even after 90 frames.
        EngineHost.Frames(90);
        Assert.False(Go("EndWindow").activeSelf);

        // Lifted, the first part freed slot 2, and the second part snaps into it.
        DragTo(parts[1], new Vector3(1.2f, 3, 0));
        Near(new Vector3(1, 3, -0.05f), parts[1].position);
        EngineHost.Frames(90);
        Leave("You win!", -1972);
        Assert.False(Go("MissionPanel_2").activeSelf);
        Assert.NotNull(Go("totemsMPrefab(Clone)"));
    }

    static void DragTo(Transform part, Vector3 place)
    {
        var from = Screen(part.position);
        var to = Screen(place);
        // Press, move and release each get their own frame, so they are handled in that order.
        EngineHost.PointerDown(from.x, from.y);
        EngineHost.Frame();
        EngineHost.PointerMove(to.x, to.y);
        EngineHost.Frame();
        EngineHost.PointerUp();
        EngineHost.Frame();
    }
}
