// Stand-in for Unity Analytics (UnityEngine.Analytics): writes each custom event and its
// parameters to the console instead of sending them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName)
		{
			CustomEvent(customEventName, new Dictionary<string, object>());
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine("analytics: " + customEventName + string.Concat(eventData.Select(p => " " + p.Key + "=" + p.Value)));
		}
	}
}
