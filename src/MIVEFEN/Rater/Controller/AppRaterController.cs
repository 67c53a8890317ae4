/*
 * Static controller that decides whether the app rater prompt may open. Init loads every
 * "apprater_" parameter from ParameterManager as defaults, then downloads a remote JSON config.
 * That config replaces the values only if every required key is present and non-empty; otherwise
 * the defaults are reloaded. Host code supplies callbacks for launching, already-rated,
 * skipped-too-much and window readiness, and registers named conditions that compare game values
 * with targets from the config. ShowAppRater runs CanShowRaterForTrigger's checks and, on success,
 * marks the session, raises RaterWillOpen and calls the launch callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MIVEFEN;
using MIVEFEN.LitJson;
using MIVEFEN.Rater.Controller;
using MIVEFEN.ProjectPluginParameters;

namespace MIVEFEN.Rater.Controller
{
    public class AppRaterController : MonoBehaviour
    {

        private const string Tag = "[AppRaterController] ";

        /// <summary>
        /// Raised only when every check passes, just before the launch callback runs.
        /// </summary>
        public static event Action RaterWillOpen;

        private static string raterTrigger = string.Empty;

        private static string jsonUrl = string.Empty;
        private static string jsonUrlOverride = string.Empty;

        private static bool raterEnabled = true;
        private static string currentConfigName = string.Empty;
        /// <summary>
        /// Set when the rater opens and never reset in this class, so the prompt opens at most once
        /// while these statics live.
        /// </summary>
        private static bool ShownInSession = false;

        /// <summary>
        /// Keyed by condition name; the same name is used to read the target from targetValues, so
        /// it must match a "_cond_" key loaded from the config.
        /// </summary>
        private static Dictionary<string, ICondition> conditions = new Dictionary<string, ICondition>();
        private static Dictionary<string, IComparable> targetValues = new Dictionary<string, IComparable>();

        /// <summary>
        /// Keys the downloaded JSON must contain with non-empty values. LoadValues appends every
        /// "_cond_" key it meets, so the list grows to cover conditions named in defaults or in an
        /// earlier config.
        /// </summary>
        private static List<string> requiredKeys = new List<string>()
        {
            "apprater_config_id",
            "apprater_cond_gamesession",
            "apprater_cond_game_counter",
            "apprater_cond_minimum_game_balance",
            "apprater_cond_minimum_win_in_row",
            "apprater_trigger",
            "apprater_enabled",
            "apprater_config_url",
            "apprater_link"
        };



        public class AnalyticsEvent
        {
            public string category;
            public string action;
            public AnalyticsEvent(string joinedString)
            {
                // Expects "category|action". Text without '|' makes parts[1] throw
                // IndexOutOfRangeException, and anything after a second '|' is ignored.
                var parts = joinedString.Split('|');
                category = parts[0];
                action = parts[1];
            }

            public AnalyticsEvent(string category, string action)
            {
                this.category = category;
                this.action = action;
            }
        }

        private static AnalyticsEvent analyticsEventLater;
        private static AnalyticsEvent analyticsEventLow;
        private static AnalyticsEvent analyticsEventHigh;
        private static AnalyticsEvent analyticsEventCameBackAfterHigh;

        /// <summary>
        /// Null while a download is pending or before Init, true once the success callback runs
        /// (even if the JSON is rejected), and false after a download failure.
        /// </summary>
        public static System.Nullable<bool> ConfigReceived {  get { return configReceived; } }

        private static Func<bool> isRaterWindowReady;
        private static Action launchRaterWindow;
        private static Func<bool> alreadyRated;
        private static Func<bool> skippedTooMuchTimes;
        /// <summary>
        /// Filled from "apprater_not_now_never_show"; it falls back to 0 when that key is missing
        /// or not an integer.
        /// </summary>
        public static int maxSkipsToDisable = 0;

        // Nullable cause of receive config has three states
        private static System.Nullable<bool> configReceived;
        // Debug information for config downloader - it has 2 Nullable cause it has 3 states
        public static System.Nullable<bool> debugConfigValid;

        /// <summary>
        /// LoadInitialValues must run first because it sets jsonUrl, which DownloadConfig then
        /// reads.
        /// </summary>
        public static void Init()
        {
            LoadInitialValues();
            DownloadConfig();
        }

        public static void SetRaterLaunchAction(Action raterLaunchAction)
        {
            launchRaterWindow = raterLaunchAction;
        }

        public static void SetRaterHasRatedFunc(Func<bool> raterHasRatedFunc)
        {
            alreadyRated = raterHasRatedFunc;
        }

        public static void SetRaterHasSkippedTooMuchTimes(Func<bool> skippedTooMuchFunc)
        {
            skippedTooMuchTimes = skippedTooMuchFunc;
        }

        public static void SetRaterWindowReadinessGetter(Func<bool> readyFunc)
        {
            isRaterWindowReady = readyFunc;
        }

        public static void SetConfigUrlOverride(string urlOverride)
        {
            jsonUrlOverride = urlOverride;
        }

        public static void SetCondition(string conditionName, Func<bool> conditionValueGetter, ConditionOperator comparisonOperator = ConditionOperator.GEqualThan)
        {
            // The target is read from targetValues each time the condition is evaluated, so a
            // config reload changes it without registering again. A missing key throws
            // KeyNotFoundException, and a stored value that is not a bool throws
            // InvalidCastException.
            conditions[conditionName] = new Condition<bool>(() => (bool)targetValues[conditionName], conditionValueGetter, comparisonOperator);
        }

        public static void SetCondition(string conditionName, Func<int> conditionValueGetter, ConditionOperator comparisonOperator = ConditionOperator.GEqualThan)
        {
            // Same lazy target lookup, cast to int. With the default GEqualThan, a game value of 5
            // against a target of 3 is satisfied.
            conditions[conditionName] = new Condition<int>(() => (int)targetValues[conditionName], conditionValueGetter, comparisonOperator);
        }

        public static AnalyticsEvent GetAnalyticsEventFor(RaterResult result)
        {
            switch (result)
            {
                case RaterResult.NotShown:
                    return null;
                case RaterResult.Later:
                    return analyticsEventLater;
                case RaterResult.Low:
                    return analyticsEventLow;
                case RaterResult.High:
                    return analyticsEventHigh;
                case RaterResult.CameBackAfterHigh:
                    return analyticsEventCameBackAfterHigh;
                // Any unlisted result reports the Later event.
                default:
                    return analyticsEventLater;
            }
        }

        private static void DownloadConfig()
        {
            // Both flags go back to null, so CanShowRaterForTrigger answers ConfigBeingDownloaded
            // until a callback sets configReceived.
            configReceived = null;
            debugConfigValid = null;
            // A non-empty override URL replaces the configured one.
            DownloadManager.GetText(new WWW(string.IsNullOrEmpty(jsonUrlOverride) ? jsonUrl : jsonUrlOverride), SetConfig, ConfigDownloadFailure);
        }

        private static void LoadInitialValues()
        {
            // LoadValues indexes apprater_config_id, apprater_trigger, apprater_config_url and
            // apprater_enabled directly, so a defaults set missing any of them throws
            // KeyNotFoundException.
            var values = ParameterManager.Instance.GetAll(key => key.StartsWith("apprater_"));

            LoadValues(values);
        }

        private static void LoadValues(Dictionary<string, string> vals)
        {
            foreach (var kvp in vals)
            {
                if (kvp.Key.Contains("_cond_"))
                {
                    if (!requiredKeys.Contains(kvp.Key))
                        requiredKeys.Add(kvp.Key);

                    // Parses each value in turn: exact "true" or "false" becomes a bool, then an
                    // integer string becomes an int, and anything else stays a string. For
                    // example, "12" becomes 12 and "True" stays the string "True".
                    if (kvp.Value == "true" || kvp.Value == "false")
                        targetValues[kvp.Key] = kvp.Value == "true";
                    else
                    {
                        int intResult;
                        if (int.TryParse(kvp.Value, out intResult))
                            targetValues[kvp.Key] = intResult;
                        else
                            targetValues[kvp.Key] = kvp.Value;
                    }
                }
            }

            currentConfigName = vals["apprater_config_id"];
            raterTrigger = vals["apprater_trigger"];
            jsonUrl = vals["apprater_config_url"];

            var enabledStr = vals["apprater_enabled"];
            raterEnabled = enabledStr == "true" || enabledStr == "YES";

            // When the key is absent, the short-circuit skips TryParse and the value is set to 0.
            if (!vals.ContainsKey("apprater_not_now_never_show") || !int.TryParse(vals["apprater_not_now_never_show"], out maxSkipsToDisable))
                maxSkipsToDisable = 0;

            LoadAnalyticsValues(vals);
        }

        private static void LoadAnalyticsValues(Dictionary<string, string> vals)
        {
            // Each analytics key is optional; a missing key leaves that event null.
            analyticsEventLater = !vals.ContainsKey("apprater_analytics_later") ? null : new AnalyticsEvent(vals["apprater_analytics_later"]);
            analyticsEventLow = !vals.ContainsKey("apprater_analytics_1-3") ? null : new AnalyticsEvent(vals["apprater_analytics_1-3"]);
            analyticsEventHigh = !vals.ContainsKey("apprater_analytics_4-5") ? null : new AnalyticsEvent(vals["apprater_analytics_4-5"]);
            analyticsEventCameBackAfterHigh = !vals.ContainsKey("apprater_analytics_back-4-5") ? null : new AnalyticsEvent(vals["apprater_analytics_back-4-5"]);
        }

        public static bool ShowAppRater(string trigger)
        {
            // Returns true only when the rater was actually launched.
            var result = CanShowRaterForTrigger(trigger);

            if (result == RaterShowResult.Success)
            {
                ShownInSession = true;
                if (RaterWillOpen != null)
                    RaterWillOpen();
                LaunchRater();
                return true;
            }
          
            return false;
        }

        public static RaterShowResult CanShowRaterForTrigger(string trigger)
        {
            // The first failing check decides the result. Only a pending download blocks here;
            // after a failed download configReceived is false, so checking continues with the
            // current values.
            if (null == configReceived)
            {
                return RaterShowResult.ConfigBeingDownloaded;
            }

            if (ShownInSession)
                return RaterShowResult.AlreadyShown;

            if (!raterEnabled)
                return RaterShowResult.IsNotEnabled;

            if (trigger != raterTrigger)
                return RaterShowResult.InactiveTrigger;

            // alreadyRated and skippedTooMuchTimes are called without a null test, so both setters
            // must have run before a matching trigger reaches this point; the readiness getter is
            // optional.
            if (alreadyRated())
                return RaterShowResult.AlreadyRated;

            if (skippedTooMuchTimes())
                return RaterShowResult.SkippedTooMuchTimes;

            if (isRaterWindowReady != null && !isRaterWindowReady())
                return RaterShowResult.WindowNotReady;
		
			bool satisfied = true;
            // Every registered condition must hold, and the loop stops at the first that fails;
            // with no conditions the result is satisfied.
            foreach (var kvp in conditions)
            {
                if (!kvp.Value.IsSatisfied())
                {
                    satisfied = false;
                    break;
                }
            }
			if (!satisfied)
				return RaterShowResult.ConditionsNotMet;

            return RaterShowResult.Success;
        }

        static void SetConfig(string json)
        {
            // Set before parsing, so even a rejected JSON counts as received and unblocks
            // CanShowRaterForTrigger.
            configReceived = true;
            try
            {
                var values = JsonMapper.ToObject<Dictionary<string, string>>(json);
                // Required keys are validated before LoadValues runs. Any exception from
                // validation or loading reloads the ParameterManager defaults and marks the config
                // invalid.
                foreach (var key in requiredKeys)
                {
                    string value;
                    if (!values.TryGetValue(key, out value))
                    {
                        throw new Exception("No required key in new config: " + key);
                    }
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new Exception("No value for required key in new config: " + key);
                    }
                }

                LoadValues(values);
                debugConfigValid = true;

            }
            catch (Exception ex)
            {
                LoadInitialValues();
                debugConfigValid = false;
            }
        }

        static void ConfigDownloadFailure(string error)
        {
            // Leaves the values loaded by Init in place, so the rater can still show with them.
            configReceived = false;
        }

        private static void LaunchRater()
        {
            // Throws NullReferenceException if SetRaterLaunchAction was never called.
            launchRaterWindow();
        }

        public static string GetDebugString()
        {
            string result = string.Empty;
            // A null flag is printed as "-".
            result += "Received config: " + (!ConfigReceived.HasValue ? "-" : ConfigReceived.ToString()) + "\n";
            result += "Config valid: " + (!debugConfigValid.HasValue ? "-" : debugConfigValid.ToString()) + "\n";
            result += "Config name: " + currentConfigName + "\n";
            result += "Condition count: " + conditions.Count + "\n";
            result += "Trigger: " + raterTrigger + "\n";
            foreach (KeyValuePair<string, ICondition> kvp in conditions)
            {
                result += kvp.Key + " => " + kvp.Value.GetDebugString() + "\n";
            }

            return result;
        }
    } 
}
