/*
 * Shows a dialog with rate and later buttons. It loops a Spine clip and plays a sound on a
 * repeating timer. Each button runs its stored action and then closes the dialog.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace MainApplication.Views.Dialogs
{
    public class BeggarDialog : Dialog
    {
        public SkeletonGraphic SkeletonGraphic;

        [SpineAnimation] public string Thumbsub;

        private Action _rate;
        private Action _later;

        private Sequence _sequence;

        public void LaterOnClick()
        {
            if (_later != null)
            {
                _later();
            }

            // The close action given to SetBeggar is not called here; it runs from the
            // EventCloseFinish handler.
            Close(false);
        }

        public void RateOnClick()
        {
            if (_rate != null)
            {
                _rate();
            }

            Close(false);
        }

        public void SetBeggar(Action rate, Action later, Action close)
        {
            _rate = rate;
            _later = later;
            SkeletonGraphic.AnimationState.ClearTracks();
            SkeletonGraphic.AnimationState.SetAnimation(0, Thumbsub, true);
            var firstLoop = true;
            // Each loop lasts 2.5 s and rolls at 1 s. The first loop always plays the sound; later
            // loops play it when Random.Range(0, 2) returns 0, a 1-in-2 chance.
            _sequence = DOTween.Sequence()
                .InsertCallback(1f, () =>
                {
                    if (UnityEngine.Random.Range(0, 2) == 0 || firstLoop)
                    {
                        firstLoop = false;
                        SoundsController.Play(Models.Sounds.SoundType.SfxThumbsUp1);
                    }
                })
                .InsertCallback(2.5f, () => { })
                .SetLoops(-1);
            // The handler runs the caller's close action, then kills the sound loop.
            EventCloseFinish += () =>
            {
                if (close != null)
                {
                    close();
                }
                
                if (_sequence != null)
                {
                    _sequence.Kill();
                    _sequence = null;
                }
            };
        }
    }
}
