using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : EngineTest
{
    [Fact]
    public void SavedValuesSurviveANewSaveManager()
    {
        var saves = new SaveManager();
        saves.LoadGameData();
        saves.LoadSystemData();
        saves.LoadObjectsData(2);
        // With no files yet, loading gives these starting values: tutorial on, only pet 0 bought,
        // SavedLevel -1.
        Assert.True(saves.dataGame.Tuturial);
        Assert.Equal(new[] { 0 }, saves.dataGame.BoughtPets);
        Assert.Equal(-1, saves.dataSystem.SavedLevel);

        saves.dataGame.BerriesCount = 5;
        saves.dataGame.BoughtPets = new[] { 0, 2 };
        saves.dataSystem.IsGdpr = true;
        saves.dataObjects.SetCollectedItems(ObjectGroup.Rock, new[] { "a", "b" });
        saves.SaveGameData();
        saves.SaveSystemData();
        saves.SaveObjectsData(2);

        // Each save writes its own file, and the objects file carries the level number, as
        // objects_2.json for level 2.
        foreach (var file in new[] { "gameData.json", "systemData.json", "objects_2.json" })
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, file)), file);
        // A separate manager must see every value after loading, so each one has to come back from
        // the saves.
        var again = new SaveManager();
        again.LoadGameData();
        again.LoadSystemData();
        again.LoadObjectsData(2);
        Assert.Equal(5, again.dataGame.BerriesCount);
        Assert.Equal(new[] { 0, 2 }, again.dataGame.BoughtPets);
        Assert.True(again.dataSystem.IsGdpr);
        Assert.Equal(new[] { "a", "b" }, again.dataObjects.GetCollectedItems(ObjectGroup.Rock));
        Assert.Empty(again.dataObjects.GetCollectedItems(ObjectGroup.Bush));

        // A level without a file of its own has nothing collected, whatever the last level had.
        again.LoadObjectsData(3);
        Assert.Empty(again.dataObjects.GetCollectedItems(ObjectGroup.Rock));
    }

    [Fact]
    public void ChangedIsSetByARealChangeAndClearedByASave()
    {
        var saves = new SaveManager();
        // Assigning values that are already held, an empty array included, is not a change and
        // leaves Changed false.
        saves.dataGame.BerriesCount = 0;
        saves.dataGame.CollectedCounts = new int[0];
        saves.dataSystem.Quality = -1;
        Assert.False(saves.dataGame.Changed);
        Assert.False(saves.dataSystem.Changed);

        int berriesDelta = 0;
        // The handler is static, so it is cleared right after use to keep it out of other tests;
        // the delta is 15 - 0.
        SaveDataGame.berriesCountChanged = d => berriesDelta = d;
        saves.dataGame.BerriesCount = 15;
        SaveDataGame.berriesCountChanged = null;
        Assert.Equal(15, berriesDelta);
        Assert.True(saves.dataGame.Changed);
        // Saving clears Changed.
        saves.SaveGameData();
        Assert.False(saves.dataGame.Changed);

        saves.dataGame.CollectedCounts = new[] { 1, 2 };
        Assert.True(saves.dataGame.Changed);
        Assert.Equal(new[] { 1, 2 }, saves.dataGame.CollectedCounts);
    }
}
