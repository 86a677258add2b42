/*
 * Singleton of values set in the inspector. Awake applies the frame rate and multi-touch setting
 * and keeps the screen from sleeping. The URL properties join a base URL with an id.
 */
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Models
{
	public class Settings : UnitySingleton<Settings>
	{
		[BoxGroup("Call in Awake")] public int TargetFrameRate;

		[BoxGroup("Call in Awake")] public bool MultiTouchEnabled;

		[BoxGroup("Uniform Resource Locator")] public string GooglePlay;

		[BoxGroup("Uniform Resource Locator")] public string VkUrl;

		public int LevelStartBeggar;
		public int RepeartBeggar;
		/// <summary>
		/// Upper bound on entries kept from a score list reply in ScoreListRequest.
		/// </summary>
		public int ProgressArcMaxFriendsCount;
		public string GameId;
		public string VkApplicationId;
		public string VkGamesId;

		public int AchievementManyCoins;
		
		private void Awake()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Application.targetFrameRate = TargetFrameRate;
			Input.multiTouchEnabled = MultiTouchEnabled;
		}

		public string UrlGooglePlayGame
		{
			// The store prefix followed by the running application's identifier.
			get { return GooglePlay + Application.identifier; }
		}

		public string VkApplicationUrl
		{
			get { return VkUrl + VkApplicationId; }
		}
		
		public string VkGamesUrl
		{
			get { return VkUrl + VkGamesId; }
		}
	}
}
