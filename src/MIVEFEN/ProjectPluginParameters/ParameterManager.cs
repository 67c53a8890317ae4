/*
 * Lazily created singleton that loads a ParameterConfig from Unity Resources and offers typed
 * reads. Loading takes two steps: a text asset at ResourceCurrentPlatformPath supplies a name, and
 * that text is appended to ResourceConfigPath to find the JSON asset. Both assets are unloaded
 * after being read. Every typed getter goes through Get and so through ParameterConfig.Get.
 */
using MIVEFEN;
using MIVEFEN.Common;
using UnityEngine;
using MIVEFEN.ProjectPluginParameters;
using System.Collections.Generic;
using System;

namespace MIVEFEN.ProjectPluginParameters
{
    public class ParameterManager
    {
        public const string ResourceConfigPath = "project-plugin-params-config-";
        public const string ResourceCurrentPlatformPath = "project-plugin-params-current";

        static ParameterManager instance;

        /// <summary>
        /// Reading Instance is enough to construct the manager and load the config.
        /// </summary>
        public static ParameterManager Instance { get { EnsureInstance(); return instance; } }

        public ParameterConfig currentConfig;

        public ParameterManager()
        {
            // LoadConfig returns null when no matching asset exists, and currentConfig then stays
            // null.
            currentConfig = LoadConfig();
        }

        public static void EnsureInstance()
        {
            if (instance == null)
                instance = new ParameterManager();
        }

        public string Get(string key)
        {
            return currentConfig.Get(key);
        }

        public bool GetBool(string key)
        {
            var text = Get(key);

            // Only the exact strings "YES" and "true" count as true; "True" or "1" give false.
            return text == "YES" || text == "true";
        }

        public int GetInt(string key)
        {
            var valueString = Get(key);
            int result = 0;
            // A value that cannot be parsed yields 0, because TryParse sets result to 0 on
            // failure.
            int.TryParse(valueString, out result);

            return result;
        }

        public Dictionary<string, string> GetAll(Predicate<string> predicate)
        {
            return currentConfig.GetAll(predicate);
        }

        static string GetCurrentPlatformString()
        {
            var currentPlatformAsset = Resources.Load<TextAsset>(ResourceCurrentPlatformPath);

            var result = string.Empty;

            // Uses Unity's implicit object-to-bool test. A missing asset leaves the result empty,
            // so the config path becomes the bare prefix.
            if (currentPlatformAsset)
            {
                result = currentPlatformAsset.text;
                Resources.UnloadAsset(currentPlatformAsset);
            }

            return result;
        }

        public static ParameterConfig LoadConfig()
        {
            var fileName = GetCurrentPlatformString();
            // The asset text is used verbatim: a platform text X loads ResourceConfigPath + X,
            // including any trailing whitespace in X.
            var textAsset = Resources.Load<TextAsset>(ResourceConfigPath + fileName);
            if (!textAsset)
            {
                return null;
            }

            var config = ParameterConfig.FromJson(textAsset.text);
            Resources.UnloadAsset(textAsset);

            return config;
        }
    }
}
