/*
 * Serializable map of string parameters, read from and written to JSON through LitJson's
 * JsonMapper. Lookups index the dictionary directly, filtering copies matching entries into a new
 * dictionary, and SetParams replaces the whole map.
 */
using System;
using MIVEFEN.LitJson;
using System.Text;
using System.Collections.Generic;

namespace MIVEFEN.ProjectPluginParameters
{
    [Serializable]
    public class ParameterConfig
    {
        public Dictionary<string, string> parameters = new Dictionary<string, string>();

        public string Get(string key)
        {
            // An absent key throws KeyNotFoundException rather than returning null.
            return parameters[key];
        }

        public Dictionary<string, string> GetAll(Predicate<string> predicate)
        {
            var result = new Dictionary<string, string>();

            // A null predicate gives an empty dictionary, not all entries.
            if (predicate != null)
                foreach (var kvp in parameters)
                    if (predicate(kvp.Key))
                        result[kvp.Key] = kvp.Value;

            return result;
        }

        public void SetParams(Dictionary<string, string> parameters)
        {
            // Stores the caller's dictionary reference, so later changes the caller makes to it
            // show through here.
            this.parameters = parameters;
        }

        public string GetDebugString()
        {
            var builder = new StringBuilder();
            foreach (var kvp in parameters)
            {
                // Each entry becomes one tab-indented "key: value" line.
                builder.Append("\t").Append(kvp.Key).Append(": ").Append(kvp.Value).AppendLine();
            }

            return builder.ToString();
        }

        public static ParameterConfig FromJson(string text)
        {
            return JsonMapper.ToObject<ParameterConfig>(text);
        }

        public string ToJson()
        {
            var builder = new StringBuilder();
            JsonMapper.ToJson(this, new JsonWriter(builder) { PrettyPrint = true });
            return builder.ToString();
        }
    }
}
