/*
 * Stores which objects of each of six groups have been collected on one level. Each group keeps
 * one underscore-terminated string in a serializable Data object. Each group maps to a fixed slot,
 * from 0 for Crystal to 5 for Bush, and reading splits a slot back into ids while dropping empty
 * pieces.
 */
using System.Text;
using System;

[Serializable]
public class SaveDataCollectedObjects : SaveData<SaveDataCollectedObjects.Data>
{
    public SaveDataCollectedObjects()
    {
        data = new Data();
    }
    public string[] GetCollectedItems(ObjectGroup objectGroup)
    {
        switch (objectGroup)
        {
            case ObjectGroup.Crystal: return data.items[0].Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            case ObjectGroup.Log: return data.items[1].Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            case ObjectGroup.Rock: return data.items[2].Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            case ObjectGroup.SmallStone: return data.items[3].Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            case ObjectGroup.Stick: return data.items[4].Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            case ObjectGroup.Bush: return data.items[5].Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

            // Any other group reads as empty.
            default: return new string[0];
        }
    }
    public void SetCollectedItems(ObjectGroup objectGroup, string[] items)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < items.Length; i++)
        {
            stringBuilder.Append(items[i]);
            stringBuilder.Append('_');
        }
        // The items are joined as "a_b_" before the switch. Changed is set below whether or not
        // the stored string differs.
        switch (objectGroup)
        {
            case ObjectGroup.Crystal: data.items[0] = stringBuilder.ToString(); break;
            case ObjectGroup.Log: data.items[1] = stringBuilder.ToString(); break;
            case ObjectGroup.Rock: data.items[2] = stringBuilder.ToString(); break;
            case ObjectGroup.SmallStone: data.items[3] = stringBuilder.ToString(); break;
            case ObjectGroup.Stick: data.items[4] = stringBuilder.ToString(); break;
            case ObjectGroup.Bush: data.items[5] = stringBuilder.ToString(); break;
        }
        Changed = true;
    }
    [Serializable]
    public class Data
    {
        /// <summary>
        /// Six empty slots, one per group, so a fresh level starts with nothing collected.
        /// </summary>
        public string[]  items = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
    }
}
