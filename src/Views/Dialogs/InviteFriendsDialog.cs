/*
 * Lists social friends the player can invite, loading them from the social platform one page of
 * CountAddFrineds at a time. The first page loads when Set is called, and the next one loads
 * whenever the list is scrolled to the bottom. Only one page loads at a time: _block is set during
 * a load and cleared once the loading indicator has stopped. Pooled rows appear 0.1 s apart. Clear
 * returns every row to the pool and bumps _clearCount, so callbacks from an earlier showing do
 * nothing.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Dialogs
{
	public class InviteFriendsDialog : Dialog
	{
		public int CountAddFrineds;

		[Required]
		public RectTransform FriendsPanelRectTransform;

		[Required]
		public RectTransform PanelScrollRectTransform;

		public float Spacing;
		public Vector2 DefaultSizeDeltaPanelRt;

		[Required]
		public ScrollRect ScrollRect;

		[Required]
		public CanvasGroup NotFriendsCanvasGroup;

		[Required]
		public LoadingProgress LoadingProgress;

		private BaseSocialPlatform _socialPlatform;

		/// <summary>
		/// Offset of the next page; it advances as soon as a request is sent, not when the reply
		/// arrives.
		/// </summary>
		private int _currentPosition;

		private PoolController _poolController;
		private Action<bool> _invite;

		private readonly List<InviteFriend> _friends = new List<InviteFriend>();
		/// <summary>
		/// Starts true, so no load happens before Set.
		/// </summary>
		private bool _block = true;
		private Prefs _prefs;

		private Sequence _sequence;
		/// <summary>
		/// Counts the clears, so a page that arrives or appears after the dialog was cleared is
		/// dropped.
		/// </summary>
		private int _clearCount;

		public override void Initialized()
		{
			base.Initialized();
			_socialPlatform = Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom();
			_poolController = UnitySingleton<PoolController>.Instance;
			_prefs = Singleton<Prefs>.Instance;
		}

		public void Set(Action<bool> invite)
		{
			_invite = invite;
			_block = false;
			LoadFriends();
		}

		public void ChangeScroll(Vector2 normalizedPosition)
		{
			// In a ScrollRect, a normalized y of 0 is the bottom of the list.
			if (normalizedPosition.y <= 0f)
			{
				LoadFriends();
			}
		}

		private void LoadFriends()
		{
			if (_block)
				return;

			_block = true;

			HideNotFriends(true);
			LoadingProgress.StartLoadingProgress();

			var clearCount = _clearCount;
			_socialPlatform.GetFriendsToInvite(CountAddFrineds, _currentPosition, friendsList =>
			{
				if (clearCount != _clearCount)
					return;

				var delay = 0f;

				foreach (var friendInfo in friendsList)
				{
					DOTween.Sequence()
						.InsertCallback(delay ,()=>
						{
							if (clearCount != _clearCount)
								return;

							var friend = _poolController.InvitesFriendsPool.Pop();
							friend.InviteFriendRectTransform.SetParent(FriendsPanelRectTransform);

							friend.Set(_socialPlatform, friendInfo, success =>
							{
								// An invite result is passed to _invite only after the dialog
								// finishes closing.
								EventCloseFinish += () =>
								{
									if (_invite != null)
										_invite(success);
								};
							});

							_friends.Add(friend);

							var rowStep = new Vector2(0, friend.InviteFriendRectTransform.rect.height + Spacing);
							UpdateNotFriends();

							var count = _friends.Count;
							
							// Rows 2 to 5 animate the outer panel to its default size plus one
							// step per extra row. Example: 3 rows of height 80 with Spacing 10 add
							// (0, 180). From the sixth row on, the scroll content grows instead.
							if (count > 5)
							{
								FriendsPanelRectTransform.sizeDelta += rowStep;
							}
							else
								if (count > 1)
								{
									if (_sequence != null)
										_sequence.Kill(false);

									_sequence = DOTween.Sequence()
										.Append(PanelRt.DOSizeDelta(DefaultSizeDeltaPanelRt + rowStep * (count - 1), 0.15f));
								}
						});
					
					delay += 0.1f;
				}
				
				// Runs after the last row's delay, or at once for an empty page, and unblocks
				// loading once the spinner stops.
				DOTween.Sequence().InsertCallback(delay, () =>
				{
					if (clearCount != _clearCount)
						return;

					LoadingProgress.StopLoadingProgress(() =>
					{
						UpdateNotFriends();
						_block = false;
					}, false);
				});
			});

			_currentPosition += CountAddFrineds;
		}

		private void UpdateNotFriends()
		{
			HideNotFriends(_friends.Count != 0);
		}

		private void HideNotFriends(bool hide)
		{
			NotFriendsCanvasGroup.DOKill(false);
			NotFriendsCanvasGroup.DOFade(hide ? 0 : 1, 0.3f);
		}

		protected override void Clear()
		{
			base.Clear();
			_block = true;
			_clearCount++;

			foreach (var friend in _friends)
			{
				_poolController.InvitesFriendsPool.Push(friend);
			}

			_friends.Clear();

			_currentPosition = 0;
			LoadingProgress.StopLoadingProgress(null, true);

			if (_sequence != null)
			{
				_sequence.Kill(false);
				_sequence = null;
			}

			HideNotFriends(true);
			PanelRt.sizeDelta = DefaultSizeDeltaPanelRt;
			FriendsPanelRectTransform.sizeDelta = Vector2.zero;
		}
	}
}
