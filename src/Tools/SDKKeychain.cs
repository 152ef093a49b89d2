using System;
using System.Collections.Generic;
using System.IO;

namespace Tools
{
    /// <summary>
    /// The SDK keys and settings, read from SDKKeychain.txt beside the assembly: one "key=value" a
    /// line, '#' starts a comment. An absent key gives an empty string.
    /// </summary>
    public static class SDKKeychain
    {
        private static Dictionary<string, string> keys;

        public static void Parse()
        {
            keys = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, "SDKKeychain.txt");
            if (!File.Exists(path))
                return;
            foreach (var line in File.ReadAllLines(path))
            {
                int split = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || split < 0)
                    continue;
                keys[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
        }

        public static string GetKey(string key)
        {
            if (keys == null)
                Parse();
            string value;
            return keys.TryGetValue(key, out value) ? value : string.Empty;
        }
    }
}
