/*
 * Runs end-to-end tests of the game's level through the host. LevelTest writes a save the way the
 * game does, registers the example scenes, loads scene 0 and runs frames until scene 1 is active.
 * It also offers helpers to find objects by name, press buttons, place the player and push the
 * joystick. LevelTests uses these to check movement, collecting, bushes, the mission chain,
 * saving, level loads, dialogs, the camera shake, the pet and the minimap. Restart keeps the same
 * data folder, so what the game saved carries into the next start.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The game from the start, in the host's scenes, with a save written as the game writes it.</summary>
public abstract class LevelTest : EngineTest
{
    /// <summary>
    /// These are mission ids as the save stores them, compared with
    /// MissionsManager.CurrentMissionId; the tests expect the chain Sticks, Elder, Berries, Quake
    /// and Phase1, then Crystals.
    /// </summary>
    protected const int Sticks = -1318, Elder = -1422, Berries = -1536, Quake = -1640, Phase1 = -1754, Crystals = -1868,
        Match3 = -2076, Travel = -2180, Phase2 = -2284, TowerDefenceMission = -2388, PuzzleMission = -2492;

    /// <summary>Starts the program with the consent given and the save's current mission, and runs until the level is there.</summary>
    protected void StartGame(int mission = int.MinValue, Action<SaveDataGame> save = null)
    {
        // A fresh SaveManager writes into the data folder that StartAgain set, and both files are
        // written before Launch, so the game reads them as it starts.
        var saves = new SaveManager();
        saves.dataSystem.IsGdpr = true;
        saves.SaveSystemData();
        // With the default int.MinValue the game starts at the parents' meeting, as
        // TheChainRunsFromTheFirstMission shows.
        saves.dataGame.CurrentMainMission = mission;
        // The callback runs after the mission is set and before the write, so it can change any
        // other field of the saved game.
        save?.Invoke(saves.dataGame);
        saves.SaveGameData();
        Launch();
    }

    void Launch()
    {
        EngineHost.SetScreen(1080, 1920, 420);
        Example.Scenes.Register();
        // Scene 0 has to hand over to scene 1 by itself within ten frames, or the assert fails.
        EngineHost.LoadScene(0);
        EngineHost.Frames(10);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        EngineHost.Frame();
    }

    /// <summary>The program started again on the same saves.</summary>
    protected void Restart()
    {
        // StartAgain resets the engine and the statics but keeps dataPath, so the earlier saves
        // are read again.
        StartAgain();
        Launch();
    }

    /// <summary>
    /// These read through the singletons on each use, so after a Restart they reach the new
    /// instances.
    /// </summary>
    protected static SaveDataGame Current => GameController.Instance.saveManager.dataGame;
    protected static PlayerController Player => PlayerController.Instance;
    protected static MissionsManager Missions => LocationController.Instance.missionsManager;

    /// <summary>The object of that name under an active root, active or not.</summary>
    protected static GameObject Go(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
        .Select(t => Find(t, name)).FirstOrDefault(g => g != null);

    /// <summary>
    /// The search is depth-first in child order, and the first match wins, so for duplicate names
    /// the earliest one found is returned.
    /// </summary>
    static GameObject Find(Transform t, string name)
    {
        if (t.name == name)
            return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
            if (Find(t.GetChild(i), name) is GameObject found)
                return found;
        return null;
    }

    protected static string TextOf(string name) => Go(name).GetComponent<Text>().text;

    protected static void Press(string name)
    {
        var button = Go(name).GetComponent<Button>();
        // Invoking onClick directly skips Button.Press, so the button's active and interactable
        // checks do not apply here.
        EngineHost.Run(() => button.onClick.Invoke());
    }

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.001f, actual.ToString());

    /// <summary>
    /// The rotation is set before the position; a yaw of 90 faces +x.
    /// </summary>
    protected static void Place(Vector3 position, float yaw = 0) =>
        EngineHost.Run(() => Player.transform.SetPositionAndRotation(position, Quaternion.Euler(0, yaw, 0)));

    /// <summary>Holds the joystick pushed by the offset for the frames, then lets it go.</summary>
    protected static void Stick(float dx, float dy, int frames)
    {
        // The joystick is touched at screen point (200, 300) and dragged by the offset. The frames
        // run while it is held, and one more frame runs after release.
        EngineHost.PointerDown(200, 300);
        EngineHost.PointerMove(200 + dx, 300 + dy);
        EngineHost.Frames(frames);
        EngineHost.PointerUp();
        EngineHost.Frame();
    }

    /// <summary>The mini-game's end window says so, and its button brings the level back at that mission.</summary>
    protected static void Leave(string endText, int mission)
    {
        Assert.Equal(endText, TextOf("EndWindowText"));
        Press("ContinueButton");
        EngineHost.Frames(3);
        Assert.Equal(mission, Missions.CurrentMissionId);
    }

    protected static void Collect()
    {
        // One frame first lets the collect button show for the player's new place; after the
        // press, 70 frames run before the caller checks.
        EngineHost.Frame();
        Assert.True(Go("CollectButton").activeSelf);
        Press("CollectButton");
        EngineHost.Frames(70);
    }
}

/// <summary>The level: walking, collecting, the missions, talking and loading.</summary>
public class LevelTests : LevelTest
{
    [Fact]
    public void TheStickTurnsAndMovesThePlayerAndWallsAndEdgesHoldItBack()
    {
        StartGame(Sticks);
        Stick(170, 0, 60);
        Assert.True(Player.transform.forward.x > 0.9f, Player.transform.forward.ToString());
        float strong = Player.transform.position.x;
        Assert.True(strong > 2, strong.ToString());
        Assert.Contains("Sound: step_1", log.ToString());
        Assert.Contains("Sound: step_2", log.ToString());

        // Back at the origin facing +x after 60 idle frames, a 20-pixel push must move the player
        // at least half a unit less than the 170-pixel push did, so the stick's travel sets the
        // speed.
        Place(Vector3.zero, 90);
        EngineHost.Frames(60);
        Stick(20, 0, 60);
        Assert.True(Player.transform.position.x > 0.5f && Player.transform.position.x < strong - 0.5f, Player.transform.position.ToString());

        // The cliff stands at z 11.5; in front of it the step is a fraction of an open one.
        Place(new Vector3(0, 0, 2));
        Stick(0, 170, 40);
        Place(new Vector3(0, 0, 2));
        // Open is one frame's z step after five frames of a 170-pixel push on open ground. At z
        // 10.6, 0.9 short of the cliff, one frame's step must be under a fifth of it.
        EngineHost.PointerDown(200, 300);
        EngineHost.PointerMove(200, 470);
        EngineHost.Frames(5);
        float z = Player.transform.position.z;
        EngineHost.Frame();
        float open = Player.transform.position.z - z;
        Place(new Vector3(0, 0, 10.6f));
        EngineHost.Frame();
        z = Player.transform.position.z;
        EngineHost.Frame();
        Assert.True(Player.transform.position.z - z < open / 5, (Player.transform.position.z - z) + " " + open);
        EngineHost.PointerUp();

        // The ground ends at x 30.
        Player.checkGround = true;
        Place(new Vector3(27, 0, 0), 90);
        Stick(170, 0, 200);
        Assert.True(Player.transform.position.x < 30, Player.transform.position.ToString());
    }

    [Fact]
    public void CollectingTakesTheResourceCountsItPlaysItsSoundAndSaves()
    {
        StartGame(Sticks);
        var stick = Go("L1Stick1");
        // Here (3, 0, 2) is within reach of L1Stick1, so the collect button shows.
        Place(new Vector3(3, 0, 2));
        Collect();
        Assert.True(Player.animator.GetBool("Collect"));
        Assert.False(stick.activeSelf);
        Assert.Equal(1, Player.GetItemsCount(ObjectGroup.Stick));
        Assert.Contains("Sound: pickUp", log.ToString());
        // The save file is written in the same step, and the collected stick is listed there by
        // its group name.
        Assert.Contains("\"collectedItems\": \"Stick_\"", File.ReadAllText(Path.Combine(dataPath, "gameData.json")));

        EngineHost.Run(() =>
        {
            // With one stick held, removing 2 fails and changing bushes by -1 fails with none
            // held. Changing sticks by -1 succeeds, and a negative removal throws instead of
            // returning false.
            Assert.False(Player.RemoveItem(ObjectGroup.Stick, 2));
            Assert.False(Player.TryChangeItemsCount(ObjectGroup.Bush, -1));
            Assert.True(Player.TryChangeItemsCount(ObjectGroup.Stick, -1));
            Assert.Throws<ArgumentException>(() => Player.RemoveItem(ObjectGroup.Stick, -1));
        });
        Assert.Equal(0, Player.GetItemsCount(ObjectGroup.Stick));
    }

    [Fact]
    public void ABushTurnsBareGivesBerriesAndCountsForItsMission()
    {
        StartGame(Berries);
        var bush = Go("L1Bush1");
        Place(new Vector3(-6, 0, 5));
        Collect();
        Assert.Equal("BushBare", bush.GetComponent<Renderer>().sharedMaterial.name);
        Assert.Equal(0, bush.layer);
        int berries = Current.BerriesCount;
        Assert.InRange(berries, 1, 3);
        // The bush gives 1 to 3 berries, and 3 already ends Berries. Adding 3 - berries + 1 goes
        // one past three, for example 2 + 2 = 4, and the mission still moves to Quake and unlocks
        // L1Bush2.
        Assert.Equal(berries == 3 ? Quake : Berries, Missions.CurrentMissionId);

        EngineHost.Run(() => Player.CollectItem(ObjectGroup.Bush, 3 - berries + 1));
        Assert.Equal(Quake, Current.CurrentMainMission);
        Assert.Equal(LayerMask.NameToLayer("Collectable"), Go("L1Bush2").layer);
    }

    [Fact]
    public void CollectMissionsUnlockTheirGroupAndPickedObjectsStayPicked()
    {
        StartGame(Sticks);
        int collectable = LayerMask.NameToLayer("Collectable");
        // Before their missions, only sticks are on the Collectable layer, while crystals and
        // bushes stay on layer 0.
        Assert.Equal(collectable, Go("L1Stick2").layer);
        Assert.Equal(0, Go("L1Crystal1").layer);
        Assert.Equal(0, Go("L1Bush1").layer);
        Place(new Vector3(3, 0, 2));
        Collect();
        // One picked stick plus 2 makes 3, which completes Sticks; under Elder, L1Stick2 leaves
        // the Collectable layer.
        EngineHost.Run(() => Player.TryChangeItemsCount(ObjectGroup.Stick, 2));
        Assert.Equal(Elder, Missions.CurrentMissionId);
        Assert.Equal(0, Go("L1Stick2").layer);

        // Leaving for level 2 writes level 1's picked objects to objects_1.json. On return,
        // L1Stick1 is missing from the tagged sticks while the unpicked L1Stick2 is active.
        EngineHost.Run(() => LoadingManager.LoadLevel(2));
        EngineHost.Frames(2);
        Assert.Contains("L1Stick1_", File.ReadAllText(Path.Combine(dataPath, "objects_1.json")));
        Assert.True(Go("L2Stick1").activeSelf);
        EngineHost.Run(() => LoadingManager.LoadLevel(1));
        EngineHost.Frames(2);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Stick"), g => g.name == "L1Stick1");
        Assert.True(Go("L1Stick2").activeSelf);
    }

    [Fact]
    public void LosingFocusSavesTheLevelSoASecondStartKeepsThePickedBushBare()
    {
        StartGame(Berries);
        Place(new Vector3(-6, 0, 5));
        Collect();
        // Losing focus is the only save step here before Restart reads the same folder.
        EngineHost.Focus(false);
        Restart();
        Assert.Equal("BushBare", Go("L1Bush1").GetComponent<Renderer>().sharedMaterial.name);
        Assert.Equal(0, Go("L1Bush1").layer);
    }

    [Fact]
    public void BareBushesFarFromThePlayerGrowBerriesAgain()
    {
        // With BushesUnlocked saved, L1Bush3 starts bare at Quake. Sixty seconds near it do not
        // regrow it, but 600 seconds with the player far off at (29, 0, 29) do.
        StartGame(Quake, save => save.BushesUnlocked = true);
        var bush = Go("L1Bush3");
        Assert.Equal("BushBare", bush.GetComponent<Renderer>().sharedMaterial.name);
        Seconds(60);
        Assert.Equal("BushBare", bush.GetComponent<Renderer>().sharedMaterial.name);
        Place(new Vector3(29, 0, 29));
        Seconds(600);
        Assert.Equal("BushWithBerries", bush.GetComponent<Renderer>().sharedMaterial.name);
        Assert.Equal(LayerMask.NameToLayer("Collectable"), bush.layer);
    }

    [Fact]
    public void TheChainRunsFromTheFirstMissionAndSurvivesARestart()
    {
        // With the default mission, the parents' dialog opens at once. Two presses end it, start
        // both parents' TigerWalk and begin Sticks.
        StartGame();
        Assert.Equal("Meet your parents", TextOf("MissionText"));
        Assert.Equal("Mother", TextOf("DialogName"));
        Press("DialogNextButton");
        Press("DialogNextButton");
        var parents = Go("parents(Clone)").transform;
        for (int i = 0; i < 2; i++)
        {
            Assert.True(parents.GetChild(i).GetComponent<Animator>().enabled);
            Assert.Equal("TigerWalk", parents.GetChild(i).GetChild(0).GetComponent<Animator>().state);
        }
        Assert.False(Go("DialogPanel").activeSelf);
        Assert.Equal(Sticks, Missions.CurrentMissionId);
        Assert.Equal("Collect 3 sticks", TextOf("MissionText"));

        // Two sticks and a frame leave a progress of 2 that survives the restart, so one more
        // stick completes the mission.
        EngineHost.Run(() => Player.TryChangeItemsCount(ObjectGroup.Stick, 2));
        EngineHost.Frame();
        Restart();
        Assert.Equal(Sticks, Missions.CurrentMissionId);
        Assert.Equal(2, Current.MissionProgress);
        EngineHost.Run(() => Player.CollectItem(ObjectGroup.Stick));
        Assert.Equal(Elder, Missions.CurrentMissionId);
        Assert.Equal("Thank you for the sticks.", TextOf("DialogText"));
    }

    [Fact]
    public void TheEndOfPhaseOneReloadsTheFirstLevelAtTheNextMission()
    {
        // The saved false is set back to true at Phase1. Ending the dialog reloads Level1, which
        // shows as its second load message, puts the player at the origin and saves Crystals.
        StartGame(Phase1, save => save.SpawnToNextLevel = false);
        Assert.True(Current.SpawnToNextLevel);
        Place(new Vector3(5, 0, 5));
        Press("DialogNextButton");
        EngineHost.Frames(2);
        Assert.Equal(2, Count("Scene loaded: 1 Level1"));
        Assert.Equal(Crystals, Missions.CurrentMissionId);
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.Equal(Crystals, new SaveManager().Load<SaveDataGame.Data>("gameData.json").currentMainMission);
    }

    [Fact]
    public void LoadingALevelSavesAndPutsThePlayerAtTheSpawnOfItsSide()
    {
        StartGame(Elder);
        // The save is written within the LoadLevel call, before any frame runs; the next frames
        // bring level 2 with the player at (20, 0, -20).
        EngineHost.Run(() =>
        {
            Current.SpawnToNextLevel = false;
            LoadingManager.LoadLevel(2);
        });
        Assert.False(new SaveManager().Load<SaveDataGame.Data>("gameData.json").spawnToNextLevel);
        EngineHost.Frames(2);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(new Vector3(20, 0, -20), Player.transform.position);
        Assert.True(LoadingManager.IsLevevelLast);
        Assert.True(File.Exists(Path.Combine(dataPath, "objects_1.json")));
    }

    [Fact]
    public void TalkingStartsTheCurrentMissionsDialogOrAnEmptyOneAndItsEndCompletesTheMission()
    {
        StartGame(Sticks);
        var elder = Go("Elder").GetComponent<TalkativeNPC>();
        // Before his mission the elder gives a one-line "..." dialog that leaves Sticks unchanged.
        // Once Elder is current, his dialog sets NPC.CurrentNPC, and two presses clear it and move
        // the chain to Berries, which a restart keeps.
        EngineHost.Run(() => elder.Interact());
        Assert.Equal("Elder", TextOf("DialogName"));
        Assert.Equal("...", TextOf("DialogText"));
        Press("DialogNextButton");
        Assert.False(Go("DialogPanel").activeSelf);
        Assert.Equal(Sticks, Missions.CurrentMissionId);

        EngineHost.Run(() => Player.CollectItem(ObjectGroup.Stick, 3));
        Assert.Equal(Elder, Missions.CurrentMissionId);
        EngineHost.Run(() => elder.Interact());
        Assert.Equal(elder, NPC.CurrentNPC);
        Assert.Equal("Thank you for the sticks.", TextOf("DialogText"));
        Press("DialogNextButton");
        Press("DialogNextButton");
        Assert.Null(NPC.CurrentNPC);
        Assert.Equal(Berries, Missions.CurrentMissionId);
        EngineHost.Frame();
        Restart();
        Assert.Equal(Berries, Missions.CurrentMissionId);
    }

    [Fact]
    public void AMissionsEventShakesTheCamera()
    {
        StartGame(Quake);
        var camera = Go("Main Camera").transform;
        // Three frames in a row give three different camera rotations during the quake; ending the
        // dialog leaves the camera at Euler(45, 0, 0).
        var turns = Enumerable.Range(0, 3).Select(i => { EngineHost.Frame(); return camera.rotation; }).ToList();
        Assert.NotEqual(turns[0], turns[1]);
        Assert.NotEqual(turns[1], turns[2]);
        Press("DialogNextButton");
        Assert.Equal(Quaternion.Euler(45, 0, 0), camera.rotation);
    }

    [Fact]
    public void ThePetFollowsAndTheMinimapShowsWhatIsNear()
    {
        StartGame(Sticks);
        var pet = Go("Pet").transform;
        Place(new Vector3(6, 0, 0));
        // Three seconds after the player moves 6 units, the pet is within 4 units of it. After a
        // jump to (-20, 0, -20), one frame puts the pet 2 units above that point.
        Seconds(3);
        Assert.True((pet.position - Player.transform.position).magnitude < 4, pet.position.ToString());
        Place(new Vector3(-20, 0, -20));
        EngineHost.Frame();
        Assert.Equal(new Vector3(-20, 2, -20), pet.position);

        // The minimap shows what lies within 15 units: here only the rock at (-10, -9).
        EngineHost.Frame();
        var icons = Go("MinimapIcons").transform;
        var shown = Enumerable.Range(0, icons.childCount).Select(icons.GetChild).Where(t => t.gameObject.activeSelf && t.name != "MinimapPlayer").ToList();
        Assert.Single(shown);
        // The rock at (-10, -9) minus the player at (-20, -20) gives x 10 and z 11, shown as the
        // icon's x and y.
        Assert.Equal(new Vector3(10, 11, 0), shown[0].localPosition);
    }

    [Fact]
    public void AButtonPlaysItsSound()
    {
        StartGame(Sticks);
        Press("DialogNextButton");
        // Count tallies the whole log, so one press must log the tap sound exactly once.
        Assert.Equal(1, Count("Sound: buttonTap"));
    }
}
