/*
 * Holds the game-progress section of the save: tutorial and level flags, mission state, berry
 * count, totems, the chosen pet and collected items. Most properties write through the base
 * helpers, so Changed turns true only on a real change. The berry count also reports its signed
 * difference to the static berriesCountChanged delegate, and lists are kept as
 * underscore-terminated strings.
 */
using System.Text;
using System;

[Serializable]
public class SaveDataGame : SaveData<SaveDataGame.Data>
{
    public static Action<int> berriesCountChanged;

    public SaveDataGame()
    {
        data = new Data();
    }

    public bool Tuturial { get => data.tutorial; set => SetBoolValue(ref data.tutorial, ref value); }
    public bool BushesUnlocked { get => data.bushesUnlocked; set => SetBoolValue(ref data.bushesUnlocked, ref value); }
    public bool SpawnToNextLevel { get => data.spawnToNextLevel; set => SetBoolValue(ref data.spawnToNextLevel, ref value); }
    public int CurrentMainMission { get => data.currentMainMission; set => SetIntValue(ref data.currentMainMission, ref value); }
    public int MissionProgress { get => data.missionProgress; set => SetIntValue(ref data.missionProgress, ref value); }
    public int BerriesCount
    {
        get => data.berriesCount;
        set
        {
            if (value != data.berriesCount)
                Changed = true;
            // The delta is signed: going from 10 to 7 berries sends -3, and setting the same value
            // sends nothing.
            int changed = value - data.berriesCount;
            data.berriesCount = value;
            if (berriesCountChanged != null && changed != 0)
                berriesCountChanged.Invoke(changed);
        }
    }
    public int UnlockedTotems { get => data.unlockedTotems; set => SetIntValue(ref data.unlockedTotems, ref value); }
    public int SelectedPet { get => data.selectedPet; set => SetIntValue(ref data.selectedPet, ref value); }
    public string[] CollectedItems 
    {
        // Reading splits the string each time, so every get returns a new array. Editing that
        // array does not touch the save until it is assigned back.
        get => data.collectedItems.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        set
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                stringBuilder.Append(value[i]);
                stringBuilder.Append('_');
            }
            string newStr = stringBuilder.ToString();
            if (newStr != data.collectedItems)
                Changed = true;
            data.collectedItems = newStr;
        }
    }
    public int[] CollectedCounts { get => StringToIntArray(data.collectedCounts); set => SetIntArrayToString(ref data.collectedCounts, ref value); }
    public int[] BoughtPets { get => StringToIntArray(data.boughtPets); set => SetIntArrayToString(ref data.boughtPets, ref value); }

    [Serializable]
    public class Data
    {
        public bool tutorial = true;
        public bool spawnToNextLevel = true;
        public bool bushesUnlocked = false;
        public int currentMainMission = int.MinValue;
        public int missionProgress = 0;
        public int berriesCount = 0;
        public int unlockedTotems = 0;
        public int selectedPet = 0;
        public string collectedItems = string.Empty;
        public string collectedCounts = string.Empty;
        /// <summary>
        /// A fresh save reads BoughtPets as [0], because "0_" splits into one entry.
        /// </summary>
        public string boughtPets = "0_";
    }
}
