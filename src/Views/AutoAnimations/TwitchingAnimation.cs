/*
 * Gives its transform a punch rotation, then schedules the next punch after a random wait, and
 * repeats this for the object's lifetime. Disabling the object pauses the current sequence and
 * enabling resumes it.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = System.Random;

namespace MainApplication.Views.AutoAnimations
{
    public class TwitchingAnimation : MonoBehaviour
    {
        private Sequence _animation;

        [BoxGroup("Settings")] public Vector3 PunchRotate;
        [BoxGroup("Settings")] public float Duration;
        [BoxGroup("Settings")] public int MinRandomSeconds;
        [BoxGroup("Settings")] public int MaxRandomSeconds;

        [BoxGroup("Settings")] public int Vibrato = 10;

        [BoxGroup("Settings")] [MinValue(0)] [MaxValue(1)] public float Elastic = 1;

        private readonly Random _random = new Random();

        private void Start()
        {
            Play();
        }

        private void Play()
        {
            _animation = DOTween.Sequence().Append(
                    transform
                        .DOPunchRotation(PunchRotate, Duration, Vibrato, Elastic)
                )
                .InsertCallback(Duration + _random.Next(MinRandomSeconds, MaxRandomSeconds), Play);
        }

        private void OnEnable()
        {
            if (_animation != null)
            {
                _animation.Play();
            }
        }

        private void OnDisable()
        {
            if (_animation != null)
            {
                _animation.Pause();
            }
        }
    }
}
