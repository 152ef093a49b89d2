/*
 * Generic base for save sections. It holds one data object and a Changed flag that the setter
 * helpers raise only when a value really differs; OnSaved clears the flag. Int arrays are stored
 * as strings with each value followed by an underscore, so [3,7] becomes "3_7_".
 */
using UnityEngine;
using System.Text;
using System;

public class SaveData<T>
{
    public bool Changed { get; protected set; }

    protected T data;
    public T GetData() => data;
    /// <summary>
    /// Replacing the whole object leaves Changed as it was.
    /// </summary>
    public void SetData(T data) => this.data = data;
    public void OnSaved() => Changed = false;        
    protected void SetBoolValue(ref bool boolToSave, ref bool newValue)
    {
        if (boolToSave != newValue)
            Changed = true;
        boolToSave = newValue;
    }
    protected void SetIntValue(ref int intToSave, ref int newValue)
    {
        if (intToSave != newValue)
            Changed = true;
        intToSave = newValue;
    }
    protected void SetIntArrayToString(ref string stringToSave, ref int[] intArray)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < intArray.Length; i++)
        {
            builder.Append(intArray[i]);
            builder.Append('_');
        }
        string newStr = builder.ToString();
        if (newStr != stringToSave)
            Changed = true;
        stringToSave = newStr;
    }
    protected int[] StringToIntArray(string str)
    {
        var splited = str.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        if (splited.Length == 1 && splited[0] == string.Empty)
            return new int[0];
        int[] result = new int[splited.Length];
        for (int i = 0; i < splited.Length; i++)
            int.TryParse(splited[i], out result[i]);
        return result;
    }
}
