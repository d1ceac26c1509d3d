// Stand-in for Unity Analytics (UnityEngine.Analytics); no analytics service here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// Unlike Unity Analytics, which sends the event to the analytics service, this stub only
        /// writes the name and data to the console and always returns Ok.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("[Analytics] " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
