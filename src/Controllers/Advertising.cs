/*
 * Wraps the Appodeal ad SDK for the game. Initialized configures and starts the SDK and registers
 * this object as the listener for both video types. It requests banner and interstitial ads only
 * when Prefs.ActivityAds is set. The show methods check load state, and the interstitial also
 * checks level progress, a cooldown and a random chance. A finished rewarded video queues the
 * stored callback, and Update runs that callback on the main thread. Initialized must run first,
 * because ShowInterstitial and ShowBanner read _prefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Controllers
{
    public class Advertising : UnitySingleton<Advertising>, IInitialized, INonSkippableVideoAdListener, IRewardedVideoAdListener
    {
		public string AppKey;
		public bool Testing;
		[BoxGroup("Interstitial Settings")] public int StartLevelShowInterstitial;
		[BoxGroup("Interstitial Settings")] public int PropabilityShowInterstitial;
		[BoxGroup("Interstitial Settings")] public int CountMinutesNotInterstitial;

		/// <summary>
		/// Static, so every instance shares one queue; only Update drains it, on the main thread. Both
		/// sides lock it, since the listener may enqueue from another thread.
		/// </summary>
		private static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

		private Prefs _prefs;
		private Action _finishRewardVideo;
		private DateTime _showDateTimeInterstitial;
		private readonly System.Random _random = new System.Random();
		/// <summary>
		/// Turns true once enough levels are played and is never set back to false, so the level
		/// sum is not computed again after that.
		/// </summary>
		private bool _activityInterstitial;

		public void Initialized()
		{
			_prefs = Prefs.Instance;
			// new DateTime() is DateTime.MinValue, so the first cooldown check always passes.
			_showDateTimeInterstitial = new DateTime();

			// No permission check.
			Appodeal.disableLocationPermissionCheck();
			Appodeal.disableWriteExternalStoragePermissionCheck();
			Appodeal.setTesting(Testing); // If you use Appodeal Test mode, use only for debugging.

			// Disabled network
			Appodeal.disableNetwork("startapp");
			Appodeal.disableNetwork("chartboost");
			Appodeal.disableNetwork("inmobi");
			Appodeal.disableNetwork("applovin");

			if (_prefs.ActivityAds)
			{
				// Ad types are OR-ed bit flags, so one call requests all four types.
				Appodeal.initialize(AppKey, Appodeal.NON_SKIPPABLE_VIDEO | Appodeal.INTERSTITIAL | Appodeal.BANNER_BOTTOM | Appodeal.REWARDED_VIDEO);
			}
			else
			{
				// With ads turned off, only the video types are requested, so ShowBanner and
				// ShowInterstitial return false before touching the SDK.
				Appodeal.initialize(AppKey, Appodeal.NON_SKIPPABLE_VIDEO | Appodeal.REWARDED_VIDEO);
			}

			Appodeal.setNonSkippableVideoCallbacks(this);
			Appodeal.setRewardedVideoCallbacks(this);
		}

		public virtual void Update()
		{
			// Actions run while the lock is held. C# locks are reentrant, so an action that
			// enqueues on this thread adds to the same loop.
			lock (ExecuteOnMainThread)
			{
				while (ExecuteOnMainThread.Count > 0)
				{
					var action = ExecuteOnMainThread.Dequeue();
					action.Invoke();
				}
			}
		}

		public bool ShowInterstitial()
		{
			if (_prefs.ActivityAds)
			{
				if (!_activityInterstitial)
				{
					var languages = Enum.GetNames(typeof(Prefs.Language));
					// Sums the current level over every Prefs.Language name. With a threshold of
					// 10 and levels 4 and 7, the sum is 11 > 10, so interstitials become eligible.
					_activityInterstitial = languages.Sum(language => _prefs.GetCurrentLevel(language)) > StartLevelShowInterstitial;

					if (!_activityInterstitial)
						return false;
				}
				
				var now = DateTime.Now;
				// Random.Next(0, 100) yields 0..99, so a probability of 30 passes for 30 of 100
				// values. A value of 0 never passes and 100 always does. The conditions
				// short-circuit, so isLoaded is asked only after the cooldown and the chance pass.
				if (_showDateTimeInterstitial.AddMinutes(CountMinutesNotInterstitial) < now && _random.Next(0, 100) < PropabilityShowInterstitial && Appodeal.isLoaded(Appodeal.INTERSTITIAL))
				{
					_showDateTimeInterstitial = now;
					Appodeal.show(Appodeal.INTERSTITIAL);
					return true;
				}

				return false;
			}

			return false;
		}

		public bool ShowBanner()
		{
			if (!_prefs.ActivityAds)
				return false;
			if (!Appodeal.isLoaded(Appodeal.BANNER_BOTTOM))
				return false;
			
			Appodeal.show(Appodeal.BANNER_BOTTOM);
			return true;
		}

		public void HideBanner()
		{
			Appodeal.hide(Appodeal.BANNER_BOTTOM);
		}

		public bool IsLoadRewardedVideo()
		{
			return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
		}

		public bool ShowRewardedVideo(Action finish)
		{
			if (!Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
				return false;

			// Replaces any earlier callback; the finish event runs whichever callback was stored
			// last.
			_finishRewardVideo = finish;
			Appodeal.show(Appodeal.REWARDED_VIDEO);

			return true;
		}


		public void onNonSkippableVideoLoaded()
		{
			
		}

		public void onNonSkippableVideoFailedToLoad()
		{
			
		}

		public void onNonSkippableVideoShown()
		{
			
		}

		public void onNonSkippableVideoFinished()
		{
			
		}

		public void onNonSkippableVideoClosed(bool finished)
		{
			
		}

	    public void onRewardedVideoLoaded()
	    {
		    
	    }

	    public void onRewardedVideoFailedToLoad()
	    {
		    
	    }

	    public void onRewardedVideoShown()
	    {
		    
	    }

	    /// <summary>
	    /// amount and name are ignored. The lambda reads _finishRewardVideo when Update runs it,
	    /// not when it is enqueued.
	    /// </summary>
	    public void onRewardedVideoFinished(int amount, string name)
		{
			lock (ExecuteOnMainThread)
			{
				ExecuteOnMainThread.Enqueue(() =>
				{
					_finishRewardVideo?.Invoke();
				});
			}
	    }

	    public void onRewardedVideoClosed(bool finished)
	    {
		    
	    }
    }
}
