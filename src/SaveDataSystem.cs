/*
 * Holds the system section of the save: two consent flags, a quality setting and a saved level.
 * Each is written through the base helpers, so Changed tracks real changes.
 */
using System;

[Serializable]
public class SaveDataSystem : SaveData<SaveDataSystem.Data>
{
    public SaveDataSystem()
    {
        data = new Data();
    }

    public bool IsOptin { get => data.isOptin; set => SetBoolValue(ref data.isOptin, ref value); }
    public bool IsGdpr { get => data.isGdpr; set => SetBoolValue(ref data.isGdpr, ref value); }
    public int Quality { get => data.quality; set => SetIntValue(ref data.quality, ref value); }
    public int SavedLevel { get => data.savedLevel; set => SetIntValue(ref data.savedLevel, ref value); }

    [Serializable]
    public class Data
    {
        public bool isGdpr;
        public bool isOptin;
        public int quality = -1;
        public int savedLevel = -1;
    }
}
