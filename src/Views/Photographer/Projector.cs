/*
 * Animates a projector light while it is shown. Show stores a colour list, switches the light
 * object on and starts two self-repeating DOTween sequences. One rotates the projector to a random
 * angle around RotationValue every half second. The other fades the image to a randomly picked
 * colour over 0.5 to 2 seconds. Each sequence's final callback starts the next round and stores it
 * in a field, so Hide kills whichever round is current and the loop stops.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Photographer
{
	public class Projector : MonoBehaviour
	{
		[Required, SceneObjectsOnly]
		public RectTransform ProjectorRectTransform;
		[Required, SceneObjectsOnly]
		public RectTransform LightRectTransform;
		[Required, SceneObjectsOnly]
		public Image ProjectImage;

		/// <summary>
		/// The inspector calls ChangeRotationValue when this value is edited; it keeps the x and y
		/// angles and replaces only z.
		/// </summary>
		[OnValueChanged("ChangeRotationValue")]
		public float RotationValue;
		public Vector2 MinMaxRotation;

		Sequence _sequence;
		List<Color> _colors;
		int _currentIdColor;
		Sequence _sequenceDoColor;

		void ChangeRotationValue()
		{
			var eulerAngles = ProjectorRectTransform.localEulerAngles;
			ProjectorRectTransform.localRotation = Quaternion.Euler(new Vector3(eulerAngles.x, eulerAngles.y, RotationValue));
		}

		public void Show(List<Color> colors)
		{
			_colors = colors;
			LightRectTransform.gameObject.SetActive(true);
			DoRotate();
			DoColor();
		}

		void DoColor()
		{
			// The integer overload of Random.Range excludes its upper bound, so this picks an
			// index from 0 to Count - 1; an empty list makes the indexing below throw.
			_currentIdColor = UnityEngine.Random.Range(0, _colors.Count);

			_sequenceDoColor = DOTween.Sequence().
											Append(ProjectImage.DOColor(_colors[_currentIdColor], UnityEngine.Random.Range(0.5f, 2f))).
											AppendCallback(DoColor);
		}

		void DoRotate()
		{
			// The target z is a random value inside MinMaxRotation offset by RotationValue; for
			// example, range (-10, 10) with RotationValue 5 gives a target between -5 and 15
			// degrees.
			_sequence = DOTween.Sequence().
						Append(ProjectorRectTransform.DORotate(new Vector3(0f, 0f, UnityEngine.Random.Range(MinMaxRotation.x, MinMaxRotation.y) + RotationValue), 0.5f)).
						AppendCallback(DoRotate);
		}

		public void Hide()
		{
			LightRectTransform.gameObject.SetActive(false);

			if (_sequence != null)
			{
				_sequence.Kill();
				_sequence = null;
			}

			if (_sequenceDoColor != null)
			{
				_sequenceDoColor.Kill();
				_sequenceDoColor = null;
			}
		}
	}
}
