// Stand-in for the Firebase SDK (Firebase.Analytics, Firebase.InstanceId): each event is written to the log, as it would be sent.
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }

        public override string ToString() => name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static class FirebaseAnalytics
    {
        public const string ParameterLevel = "level";
        public const string ParameterValue = "value";

        /// <summary>
        /// This only writes the event to the Unity log, where the Firebase SDK sends it to
        /// Analytics.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters) =>
            Debug.Log("Firebase Analytics event: " + name + (parameters.Length == 0 ? string.Empty : " {" + string.Join(", ", parameters.Select(p => p.ToString())) + "}"));

        public static void LogEvent(string name, string parameterName, string parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));
        public static void LogEvent(string name, string parameterName, long parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));
        public static void LogEvent(string name, string parameterName, int parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));
        public static void LogEvent(string name, string parameterName, double parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));
    }
}

namespace Firebase.InstanceId
{
    public sealed class FirebaseInstanceId
    {
        string token;

        public static FirebaseInstanceId DefaultInstance { get; } = new FirebaseInstanceId();

        /// <summary>The token is made once and kept.</summary>
        public Task<string> GetTokenAsync()
        {
            // This makes a random token once per run, where the Firebase SDK gets its token from
            // Firebase's servers.
            if (token == null)
                token = Guid.NewGuid().ToString("N");
            return Task.FromResult(token);
        }
    }
}
