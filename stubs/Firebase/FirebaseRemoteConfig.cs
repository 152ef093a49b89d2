// Stand-in for the Firebase SDK (Firebase.RemoteConfig): the config server is a local JSON file named by the setting FIREBASE_REMOTE_CONFIG_FILE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        readonly string text;

        internal ConfigValue(string text) { this.text = text ?? string.Empty; }

        public string StringValue => text ?? string.Empty;
        public long LongValue => long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : (long)DoubleValue;
        public double DoubleValue => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
        public bool BooleanValue => StringValue.Equals("true", StringComparison.OrdinalIgnoreCase) || StringValue == "1";
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        static Dictionary<string, string> fetched;
        static Dictionary<string, string> active = new Dictionary<string, string>();

        public static TimeSpan DefaultCacheExpiration => TimeSpan.FromHours(12);

        static string Text(object value) => value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);

        public static void SetDefaults(IDictionary<string, object> values)
        {
            defaults.Clear();
            foreach (var pair in values)
                defaults[pair.Key] = Text(pair.Value);
        }

        /// <summary>Reads the values from the file the setting names; with no file, nothing is fetched.</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            // This reads a local JSON file named by an environment variable and ignores
            // cacheExpiration, where the Firebase SDK fetches from its servers and honours that
            // expiration.
            string file = Environment.GetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return Task.CompletedTask;
            try
            {
                var values = new Dictionary<string, string>();
                using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                    foreach (var p in doc.RootElement.EnumerateObject())
                        values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                fetched = values;
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        /// <summary>Makes the fetched values active; false when nothing new was fetched.</summary>
        public static bool ActivateFetched()
        {
            if (fetched == null)
                return false;
            active = fetched;
            fetched = null;
            return true;
        }

        /// <summary>
        /// namespace_ is ignored here, unlike the Firebase SDK, which keeps each namespace's values
        /// apart.
        /// </summary>
        public static ConfigValue GetValue(string key, string namespace_)
        {
            if (active.TryGetValue(key, out var value) || defaults.TryGetValue(key, out value))
                return new ConfigValue(value);
            return new ConfigValue(string.Empty);
        }
    }
}
