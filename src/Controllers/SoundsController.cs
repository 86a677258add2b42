using DG.Tweening;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using MainApplication.Views;
using Sirenix.OdinInspector;
using UnityEngine;
using static MainApplication.Models.Sounds;

namespace MainApplication.Controllers
{
    /// <summary>
    /// Plays the one-shot sounds through the Sound pool while sounds are on, and crossfades the
    /// kitchen (menu) and game music while music is on.
    /// </summary>
    public class SoundsController : UnitySingleton<SoundsController>
    {
        [Required, SceneObjectsOnly] public AudioSource MusicKitchen;
        [Required, SceneObjectsOnly] public AudioSource MusicGame;
        public float DurationFade = 1f;

        private Sequence _fade;

        public void Play(SoundType type)
        {
            PlaySound(type, false);
        }

        /// <summary>
        /// Null while sounds are off. The Sound goes back to the pool when it ends or is stopped.
        /// </summary>
        public Sound PlaySound(SoundType type, bool loop)
        {
            if (!Singleton<Prefs>.Instance.SoundActivity)
                return null;
            var pool = UnitySingleton<PoolController>.Instance.SoundsPool;
            var sound = pool.Pop();
            sound.Play(UnitySingleton<Sounds>.Instance.GetClip(type), loop, () => pool.Push(sound));
            return sound;
        }

        public void MusicGameDoFadeKitchen()
        {
            Fade(MusicGame, MusicKitchen);
        }

        public void MusicKitchenDoFadeGame()
        {
            Fade(MusicKitchen, MusicGame);
        }

        public void MusicStop()
        {
            _fade?.Kill();
            MusicKitchen.Stop();
            MusicGame.Stop();
        }

        private void Fade(AudioSource fadeIn, AudioSource fadeOut)
        {
            if (!Singleton<Prefs>.Instance.MusicActivity)
            {
                MusicStop();
                return;
            }
            _fade?.Kill();
            if (!fadeIn.isPlaying)
            {
                fadeIn.volume = 0f;
                fadeIn.loop = true;
                fadeIn.Play();
            }
            _fade = DOTween.Sequence()
                .Join(DOTween.To(v => fadeIn.volume = v, fadeIn.volume, 1f, DurationFade))
                .Join(DOTween.To(v => fadeOut.volume = v, fadeOut.volume, 0f, DurationFade))
                .AppendCallback(fadeOut.Stop);
        }
    }
}
