using System;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;
using static MainApplication.Models.Sounds;

namespace MainApplication.Views.Dialogs
{
    /// <summary>
    /// Base of every dialog: the panel pops in on Show and out on Close. A dialog closing itself
    /// (Close() or Close(false)) goes through DialogController, which takes it off its stack and
    /// calls Close(true).
    /// </summary>
    public class Dialog : MonoBehaviour, IInitialized
    {
        [Required] public RectTransform PanelRt;
        [Required] public RectTransform BackgroundRt;
        public float Duration = 0.2f;

        /// <summary>
        /// True makes the back key do nothing while this dialog is on top.
        /// </summary>
        public bool ReactionPlayer { get; protected set; }
        public bool ActivitySoundClose { get; protected set; } = true;
        protected SoundsController SoundsController { get; private set; }

        public event Action EventShowStart;
        public event Action EventShowFinish;
        public event Action EventCloseStart;
        public event Action EventCloseFinish;

        private bool _shown;
        private Tween _tween;

        public virtual void Initialized()
        {
            SoundsController = UnitySingleton<SoundsController>.Instance;
        }

        public virtual void Show()
        {
            _shown = true;
            _tween?.Kill();
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
            EventShowStart?.Invoke();
            PanelRt.localScale = Vector3.zero;
            _tween = PanelRt.DOScale(Vector3.one, Duration).SetEase(Ease.OutCubic)
                .OnComplete(() => EventShowFinish?.Invoke());
        }

        /// <summary>
        /// The close (X) button.
        /// </summary>
        public void OnClickClose()
        {
            Close();
        }

        public virtual void Close(bool fromController = false)
        {
            if (!fromController)
            {
                UnitySingleton<DialogController>.Instance.Close(this);
                return;
            }
            if (!_shown)
                return;
            _shown = false;
            EventCloseStart?.Invoke();
            if (ActivitySoundClose)
                SoundsController.Play(SoundType.PopUpOut);
            _tween?.Kill();
            _tween = PanelRt.DOScale(Vector3.zero, Duration).SetEase(Ease.InCubic).OnComplete(() =>
            {
                gameObject.SetActive(false);
                EventCloseFinish?.Invoke();
                Clear();
            });
        }

        /// <summary>
        /// Runs after the close finished: drops the handlers that each show adds again.
        /// </summary>
        protected virtual void Clear()
        {
            EventShowStart = EventShowFinish = EventCloseStart = EventCloseFinish = null;
            ActivitySoundClose = true;
        }
    }
}
