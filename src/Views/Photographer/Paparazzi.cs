/*
 * Flashes the paparazzi camera sparks in a loop that reschedules itself until stopped. Each Play
 * plays one of four photo sounds at random, shows a random spark with its background for 0.1
 * seconds, then schedules the next Play. Once the chain is running, the newest sequence holds the
 * only pending step, which is the one Stop kills.
 */
using System.Collections.Generic;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Photographer
{
    public class Paparazzi : MonoBehaviour
    {
        [Required, SceneObjectsOnly] public GameObject[] Sparks;
        [Required, SceneObjectsOnly] public GameObject SparkBackground;
        private Sequence _sequence;
        private int _randomIndex;

        private readonly List<Sounds.SoundType> _soundsType = new List<Sounds.SoundType>
        {
            Sounds.SoundType.SfxPhoto1,
            Sounds.SoundType.SfxPhoto2,
            Sounds.SoundType.SfxPhoto3,
            Sounds.SoundType.SfxPhoto4
        };

        public void PlaySparks()
        {
            Play();
        }

        private void Play()
        {
            UnitySingleton<SoundsController>.Instance.Play(_soundsType[Random.Range(0, _soundsType.Count)]);

            _randomIndex = Random.Range(0, Sparks.Length);
            Sparks[_randomIndex].gameObject.SetActive(true);
            SparkBackground.gameObject.SetActive(true);

            // The next flash comes 0.4 to 1.1 seconds after this one. _randomIndex is kept so that
            // the hide callback and Stop both hide the spark that was actually shown.
            _sequence = DOTween.Sequence().InsertCallback(0.1f, () =>
            {
                Sparks[_randomIndex].gameObject.SetActive(false);
                SparkBackground.gameObject.SetActive(false);
            }).InsertCallback(0.1f + Random.Range(0.3f, 1f), Play);
        }

        public void Stop()
        {
            // Nothing happens when no flash sequence is stored, so only a running loop gets its
            // objects hidden.
            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
                SparkBackground.gameObject.SetActive(false);
                Sparks[ _randomIndex].gameObject.SetActive(false);
            }
        }
    }
}
