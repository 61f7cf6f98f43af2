// Stands in for the Unity Analytics service: each custom event is printed through Host.Print as
// "analytics NAME key=value, key=value".
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        InvalidData
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> parts = new List<string>();
            if (eventData != null)
                foreach (KeyValuePair<string, object> kv in eventData)
                    parts.Add(kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            // Prints the event instead of sending it to the Analytics service.
            Host.Print("analytics " + customEventName + (parts.Count > 0 ? " " + string.Join(", ", parts) : ""));
            // Always Ok here, whereas Unity can return other results, such as NotInitialized or
            // AnalyticsDisabled.
            return AnalyticsResult.Ok;
        }
    }
}
