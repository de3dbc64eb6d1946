// Stand-in for the studio's ads and analytics kit (namespace OG). Ads are not rebuilt: a rewarded
// video is only reported on the console, then the callback runs as after a watched video.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OG
{
	public enum AdShowingType
	{
		USE_ORDER
	}

	public class AdsManagerV2 : MonoBehaviour
	{
		/// <summary>
		/// The manager in the scene, once it has woken.
		/// </summary>
		public static AdsManagerV2 Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		public void ShowRewardedVideoWithCallback(AdShowingType showingType, Action callback)
		{
			Console.WriteLine("ads: rewarded video shown");
			callback();
		}
	}

	public class AnalyticsParameterBuilder
	{
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public AnalyticsParameterBuilder Add(string key, object value)
		{
			parameters[key] = value;
			return this;
		}

		public Dictionary<string, object> Build()
		{
			return parameters;
		}
	}
}
