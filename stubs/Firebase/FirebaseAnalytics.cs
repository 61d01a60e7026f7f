// Replacement for Firebase Analytics: each event and screen is written with its parameters as one line on
// standard output instead of being sent to a server.
using System;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue) : this(parameterName, (object)parameterValue)
        {
        }

        public Parameter(string parameterName, long parameterValue) : this(parameterName, (object)parameterValue)
        {
        }

        public Parameter(string parameterName, double parameterValue) : this(parameterName, (object)parameterValue)
        {
        }

        private Parameter(string parameterName, object parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString() => name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventUnlockAchievement = "unlock_achievement";
        public const string ParameterAchievementId = "achievement_id";
        public const string ParameterCharacter = "character";
        public const string ParameterCurrency = "virtual_currency_name";
        public const string ParameterItemId = "item_id";
        public const string ParameterLevel = "level";
        public const string ParameterScore = "score";

        public static void LogEvent(string name, params Parameter[] parameters) =>
            Console.WriteLine(string.Join(" ", new[] { "analytics: event", name }.Concat(parameters.Select(p => p.ToString()))));

        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, long parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void SetCurrentScreen(string screenName, string screenClass) =>
            Console.WriteLine("analytics: screen " + screenName + " class=" + screenClass);
    }
}
