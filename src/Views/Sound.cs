using System;
using DG.Tweening;
using UnityEngine;

namespace MainApplication.Views
{
    /// <summary>
    /// A pooled sound player: plays one clip and hands itself back (finish) when the clip ends or
    /// on Stop.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class Sound : MonoBehaviour
    {
        private Action _finish;
        private Sequence _sequence;

        private AudioSource AudioSource => GetComponent<AudioSource>();

        public void Play(AudioClip clip, bool loop, Action finish)
        {
            _finish = finish;
            AudioSource.clip = clip;
            AudioSource.loop = loop;
            AudioSource.Play();
            if (!loop)
                _sequence = DOTween.Sequence().InsertCallback(clip.length, Stop);
        }

        public void Stop()
        {
            var finish = _finish;
            _finish = null;
            finish?.Invoke();
        }

        public void Clear()
        {
            _sequence?.Kill();
            _sequence = null;
            _finish = null;
            AudioSource.Stop();
            AudioSource.clip = null;
        }
    }
}
