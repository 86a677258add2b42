/*
 * Parses the server's progress string into a name-to-number dictionary and writes it back in the
 * same format. A GameState built from GetParametersString's output holds the same pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MainApplication.Models.Data
{
    /// <summary>
    /// Progress kept on the server as named numbers, written "name=value;name=value".
    /// </summary>
    public class GameState
    {
        public readonly Dictionary<string, int> Parameters = new Dictionary<string, int>();

        public GameState(string data)
        {
            // Empty entries are dropped, so an empty string or a trailing ';' adds nothing, and a
            // repeated name keeps its last value.
            foreach (string parameter in data.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = parameter.Split('=');
                // For example, "coins=50" stores coins as 50. An entry without '=' or with a
                // non-integer value makes the constructor throw.
                Parameters[pair[0]] = int.Parse(pair[1]);
            }
        }

        public int Get(string name, int defaultValue)
        {
            return Parameters.GetValueOrDefault(name, defaultValue);
        }

        public string GetParametersString()
        {
            return string.Join(";", Parameters.Select(p => p.Key + "=" + p.Value));
        }
    }
}
