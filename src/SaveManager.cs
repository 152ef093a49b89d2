/*
 * Owns the three save sections and moves them to and from JSON files under
 * Application.persistentDataPath. Game and system data each use one file, and collected objects
 * use one file per level. Loading replaces a section's data only when its file exists, except that
 * objects reset to empty. Saving writes pretty-printed JSON and then clears the section's Changed
 * flag.
 */
using UnityEngine;
using System.IO;

public class SaveManager
{
    public SaveDataSystem dataSystem;
    public SaveDataGame dataGame;
    public SaveDataCollectedObjects dataObjects;

    public SaveManager()
    {
        dataSystem = new SaveDataSystem();
        dataGame = new SaveDataGame();
        dataObjects = new SaveDataCollectedObjects();
    }

    private string GetPath(string fileName = "saveData.json") 
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }
    public void LoadGameData()
    {
        SaveDataGame.Data data = Load<SaveDataGame.Data>("gameData.json");
        // A missing file keeps the defaults from the constructor or from an earlier load.
        if (data != null)
            dataGame.SetData(data);
    }
    public void LoadSystemData()
    {
        SaveDataSystem.Data data = Load<SaveDataSystem.Data>("systemData.json");
        if (data != null)
            dataSystem.SetData(data);
    }
    /// <summary>
    /// One file per level, for example objects_3.json for level 3. A level without a file starts
    /// with nothing collected.
    /// </summary>
    public void LoadObjectsData(int levelId)
    {
        SaveDataCollectedObjects.Data data = Load<SaveDataCollectedObjects.Data>($"objects_{levelId}.json");
        if (data != null)
            dataObjects.SetData(data);
        else
            dataObjects.SetData(new SaveDataCollectedObjects.Data());
    }
    public void SaveGameData()
    {
        Save(dataGame.GetData(), "gameData.json");
        // OnSaved runs after the write, so if WriteAllText throws, the section stays marked as
        // changed.
        dataGame.OnSaved();
    }
    public void SaveSystemData()
    {
        Save(dataSystem.GetData(), "systemData.json");
        dataSystem.OnSaved();
    }
    public void SaveObjectsData(int levelId)
    {
        Save(dataObjects.GetData(), $"objects_{levelId}.json");
        dataObjects.OnSaved();
    }
    public T Load<T>(string fileName = "saveData.json")
    {
        if (File.Exists(GetPath(fileName)))
        {
            string s = File.ReadAllText(GetPath(fileName));
            return JsonUtility.FromJson<T>(s);
        }
        else return default(T);
    }
    public void Save<T>(T data, string fileName = "saveData.json")
    {
        var s = JsonUtility.ToJson(data, true);
        File.WriteAllText(GetPath(fileName), s);
    }
}
