// Stand-in for the Amplitude SDK: each event is written to the log, as it would be sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    string apiKey;
    bool sessionEvents;

    public static Amplitude Instance { get; } = new Amplitude();

    public bool logging;

    public void trackSessionEvents(bool enabled) => sessionEvents = enabled;

    public void init(string key)
    {
        apiKey = key;
        if (sessionEvents)
            logEvent("session_start");
    }

    public void logEvent(string name) => logEvent(name, null);

    public void logEvent(string name, IDictionary<string, object> properties)
    {
        if (apiKey == null)
            return;
        Debug.Log("Amplitude event: " + name + (properties == null || properties.Count == 0 ? string.Empty
            : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}"));
    }
}
