// Stand-in for Unity Analytics (UnityEngine.Analytics); no analytics service here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        static readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        /// <summary>For tests: the last 50 custom events (name, copy of its values), oldest first.</summary>
        public static IReadOnlyList<KeyValuePair<string, Dictionary<string, object>>> RecordedEvents => events;

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            if (events.Count == 50)
            {
                events.RemoveAt(0);
            }
            events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
            Console.WriteLine("[Analytics] " + customEventName + " {" + string.Join(", ", data.Select(p => p.Key + ": " + p.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
