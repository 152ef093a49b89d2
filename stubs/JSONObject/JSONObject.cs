// Stand-in for the JSONObject library: an object built field by field; ToString gives its JSON text.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
    readonly bool isNull;

    public JSONObject() { }

    /// <summary>An object of string fields; a null dictionary gives JSON null.</summary>
    public JSONObject(Dictionary<string, string> dictionary)
    {
        isNull = dictionary == null;
        if (dictionary != null)
            foreach (var pair in dictionary)
                AddField(pair.Key, pair.Value);
    }

    public void AddField(string name, string value) =>
        fields.Add(new KeyValuePair<string, string>(name, value == null ? "null" : JsonSerializer.Serialize(value)));

    public void AddField(string name, JSONObject value) =>
        fields.Add(new KeyValuePair<string, string>(name, value == null ? "null" : value.ToString()));

    public override string ToString() =>
        isNull ? "null" : "{" + string.Join(",", fields.Select(f => JsonSerializer.Serialize(f.Key) + ":" + f.Value)) + "}";
}
