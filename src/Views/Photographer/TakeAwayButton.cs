/*
 * Play records the button's anchored position and slides the button down to y = -240 over 0.3
 * seconds. Clear kills that tween, stops the Breath animation and restores the recorded position,
 * so Play must run before Clear for the restore to hold a real position.
 */
using DG.Tweening;
using MainApplication.Views.Animations;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Photographer
{
	public class TakeAwayButton : MonoBehaviour
	{
		[Required, SceneObjectsOnly]
		public RectTransform TakeAwayButtonRectTransform;
		[Required, SceneObjectsOnly]
		public Breath Breath;

		Vector2 _anchorPos;
		Sequence _sequence;

		public void Play()
		{
			_anchorPos = TakeAwayButtonRectTransform.anchoredPosition;

			_sequence = DOTween.Sequence().
				Append(TakeAwayButtonRectTransform.DOAnchorPos(new Vector2(_anchorPos.x, -240f), 0.3f));
		}

		public void Clear()
		{
			if (_sequence != null)
			{
				_sequence.Kill();
				_sequence = null;
			}

			Breath.Clear();
			// Before any Play call, _anchorPos is still Vector2.zero, and the button would be
			// moved there.
			TakeAwayButtonRectTransform.anchoredPosition = _anchorPos;
		}
	}
}
