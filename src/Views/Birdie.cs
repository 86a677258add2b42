/*
 * Flies a RectTransform across a band in a repeating cycle. After a 1 to 4 s delay it appears at x
 * MinMaxX.x at a random height within MinMaxY, waits another 0 to 10 s, then moves in a straight
 * line to MinMaxX.y at another random height. The flight time is random within MinMaxTime. At the
 * end the object hides and the next cycle begins.
 */
using DG.Tweening;
using UnityEngine;

namespace MainApplication.Views
{
    [RequireComponent(typeof(RectTransform))]
    public class Birdie : MonoBehaviour
    {
        private RectTransform _rectTransform;

        public Vector2 MinMaxX;
        public Vector2 MinMaxY;
        public Vector2 MinMaxTime;
        public RectTransform BirdieRectTransform => _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());
        private Sequence _sequence;

        public void StartAnimation()
        {
            _sequence = DOTween.Sequence()
                .InsertCallback(Random.Range(1f, 4f), () =>
                {
                    var startY = Random.Range(MinMaxY.x, MinMaxY.y);
                    var finishY = Random.Range(MinMaxY.x, MinMaxY.y);
                    BirdieRectTransform.gameObject.SetActive(true);
                    BirdieRectTransform.anchoredPosition = new Vector2(MinMaxX.x, startY);
                    // Replacing _sequence here means StopAnimation kills the flight instead of the
                    // finished delay. During the 0 to 10 s lead-in the object is visible but does
                    // not move.
                    _sequence = DOTween.Sequence()
                        .Insert(Random.Range(0f, 10f),
                            BirdieRectTransform
                                .DOAnchorPos(new Vector2(MinMaxX.y, finishY), Random.Range(MinMaxTime.x, MinMaxTime.y))
                                .SetEase(Ease.Linear))
                        .AppendCallback(() =>
                        {
                            BirdieRectTransform.gameObject.SetActive(false);
                            // Calling StartAnimation again starts the next delay, so the cycle
                            // only ends when StopAnimation is called.
                            StartAnimation();
                        });
                });
        }

        /// <summary>
        /// Kills the current sequence: the 1–4 s delay while it is pending, else the flight.
        /// </summary>
        public void StopAnimation()
        {
            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
            }

            BirdieRectTransform.anchoredPosition = new Vector2(MinMaxX.x, MinMaxY.x);
        }
    }
}
