// Stand-in for Firebase Analytics (Firebase.Analytics): a plain analytics stand-in that prints each call as
// "[firebase] ...".
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        private readonly string _text;
        public Parameter(string parameterName, string parameterValue) { _text = parameterName + "=" + parameterValue; }
        public Parameter(string parameterName, long parameterValue) { _text = parameterName + "=" + parameterValue; }
        public override string ToString() => _text;
    }

    public static class FirebaseAnalytics
    {
        public const string ParameterLevel = "level";

        private static void Record(string text) => UnityEngine.Runtime.Log("[firebase] " + text);

        public static void LogEvent(string name) => Record("event " + name);

        public static void LogEvent(string name, string parameterName, int parameterValue) => Record($"event {name} {parameterName}={parameterValue}");

        public static void LogEvent(string name, string parameterName, string parameterValue) => Record($"event {name} {parameterName}={parameterValue}");

        public static void LogEvent(string name, params Parameter[] parameters) => Record($"event {name} {string.Join(" ", parameters.Select(p => p.ToString()))}");

        public static void SetUserProperty(string name, string property) => Record($"user property {name}={property}");
    }
}
