// Replacement for Firebase Remote Config: it keeps the defaults it is given and answers from them. There is no
// server, so a fetch brings nothing new and there is nothing to activate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly string text;

        internal ConfigValue(string text) => this.text = text ?? "";

        public string StringValue => text;

        public long LongValue => long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;

        public bool BooleanValue => text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

        static FirebaseRemoteConfig() => Engine.Cleared += defaults.Clear;

        public static void SetDefaults(IDictionary<string, object> values)
        {
            defaults.Clear();
            foreach (var pair in values)
                defaults[pair.Key] = pair.Value is bool b ? (b ? "true" : "false") : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
        }

        public static ConfigValue GetValue(string key) => GetValue(key, null);

        public static ConfigValue GetValue(string key, string configNamespace) =>
            new ConfigValue(defaults.TryGetValue(key, out var value) ? value : null);

        public static Task FetchAsync() => Task.CompletedTask;

        public static bool ActivateFetched() => false;
    }
}
