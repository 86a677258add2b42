using System;
using DG.Tweening;
using MainApplication.Models.Singletons;
using MainApplication.Views;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Controllers
{
    /// <summary>
    /// Switches the main, progress and game screens behind a curtain: start runs at once, the
    /// curtain covers, the panels swap and middle runs, the curtain uncovers, then finish runs.
    /// Calls made while a switch runs are ignored.
    /// </summary>
    public class ScreensController : UnitySingleton<ScreensController>
    {
        public enum ScreensState { Main, Progress, Game }

        /// <summary>
        /// The screens' root panels, in ScreensState order.
        /// </summary>
        [Required, SceneObjectsOnly] public ScreenView[] ScreenViews;
        [Required, SceneObjectsOnly] public CanvasGroup CurtainCanvasGroup;
        public float DurationCurtain = 0.2f;

        private ScreensState _state;
        private ScreenView _current;
        private bool _busy;

        /// <summary>
        /// The first screen is Main unless ApplicationController already chose one.
        /// </summary>
        void Start()
        {
            if (_current == null)
                SetStateMoment(ScreensState.Main);
        }

        public void SetStateMoment(ScreensState state)
        {
            Swap(state);
            _current.Interface.ShowFinishScreen();
            _current.Interface.ShowDialogsActivity();
        }

        public void SetState(ScreensState state, Action start = null, Action middle = null, Action finish = null)
        {
            if (_busy)
                return;
            _current.Interface.HideStartScreen();
            PlayTransitionBetweenScreens(start, () =>
            {
                Swap(state);
                middle?.Invoke();
            }, () =>
            {
                _current.Interface.ShowFinishScreen();
                _current.Interface.ShowDialogsActivity();
                finish?.Invoke();
            });
        }

        public void PlayTransitionBetweenScreens(Action start, Action middle, Action finish = null)
        {
            if (_busy)
                return;
            _busy = true;
            start?.Invoke();
            CurtainCanvasGroup.alpha = 0f;
            CurtainCanvasGroup.gameObject.SetActive(true);
            DOTween.Sequence()
                .Append(CurtainCanvasGroup.DOFade(1f, DurationCurtain))
                .AppendCallback(() => middle())
                .Append(CurtainCanvasGroup.DOFade(0f, DurationCurtain))
                .AppendCallback(() =>
                {
                    CurtainCanvasGroup.gameObject.SetActive(false);
                    _busy = false;
                    finish?.Invoke();
                });
        }

        /// <summary>
        /// The hardware back key: Game goes to Progress and Progress to Main, when the screen lets
        /// itself be hidden.
        /// </summary>
        public void Back()
        {
            if (_state == ScreensState.Main || !_current.Interface.LetHide())
                return;
            SetState(_state == ScreensState.Game ? ScreensState.Progress : ScreensState.Main);
        }

        private void Swap(ScreensState state)
        {
            var old = _current;
            _state = state;
            _current = ScreenViews[(int)state];
            foreach (var screenView in ScreenViews)
                screenView.gameObject.SetActive(screenView == _current);
            if (old != null)
                old.Interface.HideFinishScreen();
            _current.Interface.ShowStartScreen();
        }
    }
}
