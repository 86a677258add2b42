/*
 * Shows a friend's photo over a grayscale background. ReturnPool passes the view to whatever
 * release action SetActionClear registered; with none registered, ReturnPool does nothing.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Progress
{
	public class FriendView : MonoBehaviour
	{
		[Required]
		public RectTransform RectTransform;
		[Required]
		public Image Photo;
		[Required]
		public CanvasGroup BackgroundGrayscaleCanvasGroup;

		Action<FriendView> _clear;

		public void SetPhoto(Sprite sprite)
		{
			Photo.sprite = sprite;
		}

		public void SetActionClear(Action<FriendView> clear)
		{
			_clear = clear;
		}

		public void ReturnPool()
		{
			if (_clear != null)
			{
				_clear(this);
			}
		}

		public void Clear()
		{
		}
	}
}
