// Stand-in for the Facebook SDK's FB class: nothing is sent; each call is written to the log.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Here Init finishes at once and calls onInitComplete before returning, whereas the real
        /// SDK initializes asynchronously and calls back later.
        /// </summary>
        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            UnityEngine.Debug.Log("FB.Init");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            UnityEngine.Debug.Log("FB.ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            List<string> parts = new List<string>();
            parts.Add("FB.LogAppEvent " + logEvent);
            if (valueToSum.HasValue)
            {
                parts.Add(valueToSum.Value.ToString(CultureInfo.InvariantCulture));
            }
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    parts.Add(pair.Key + "=" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                }
            }
            UnityEngine.Debug.Log(string.Join(" ", parts));
        }

        // Lets the engine stand-in's world reset start the next run uninitialized.
        internal static void Reset()
        {
            IsInitialized = false;
        }
    }
}
