/*
 * Runs an animated chef that plays random Spine clips and slides out of view when the user presses
 * while scrolling, then comes back. Start hooks ChefAction to each clip's completion, so every
 * finished clip picks the next one. Update is a small state machine driven by the pointer and by
 * the scroll flag that ChangeScroll sets. Initialized must run before any sound plays, because it
 * fetches the sound controller.
 */
using System;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using Spine;
using Spine.Unity;
using UnityEngine;
using Input = UnityEngine.Input;
using Random = UnityEngine.Random;

namespace MainApplication.Views
{
    [RequireComponent(typeof(SkeletonGraphic), typeof(RectTransform))]
    public class Chef : MonoBehaviour, IInitialized
    {
        private SkeletonGraphic _skeletonGraphic;
        public AnimationCurve AnimationCurve;

        private RectTransform _rectTransform;

        public SkeletonGraphic ChefSkeletonGraphic => _skeletonGraphic ?? (_skeletonGraphic = GetComponent<SkeletonGraphic>());
        public RectTransform ChefRectTransform => _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());

        public RectTransform PlayRectTransform;
        /// <summary>
        /// x is the chef's shown anchored y and y is its hidden anchored y.
        /// </summary>
        public Vector2 LocalPositionNormalAndButtonPositionY;

        [SpineAnimation] public string Idle;
        [SpineAnimation] public string Cap;
        [SpineAnimation] public string Pizza;

        [Required] public GameObject Panel;

        /// <summary>
        /// These flags record the last random pick, so Pizza or Cap is never picked twice in a row.
        /// </summary>
        private bool _previousPizza;
        private bool _previousCap;

        private float _scrollX;

        /// <summary>
        /// While _block is set, Update only tracks mouse-up. After a hide, _block stays set until
        /// NotBlock or ShowChef clears it. A release seen during that time sets _show, which brings
        /// the chef back once the block is lifted.
        /// </summary>
        private bool _pressed;
        private bool _block;
        private bool _show;

        private bool _scrollActivity;

        private Sequence _sequenceSound;
        private Sequence _sequenceShowAndHide;

        private bool _down;
        private bool _processing;
        private SoundsController _soundsController;

        private void Start()
        {
            ChefSkeletonGraphic.AnimationState.Complete += entry => { ChefAction(); };
            ChefAction();
        }

        private void Update()
        {
            if (!_block)
            {
                // A press (_down) followed by a scrolling frame hides the chef and marks the press
                // as still held.
                if (_scrollActivity && _down)
                {
                    _down = false;
                    _pressed = true;
                    _block = true;
                    _processing = true;
                    HideChefAnimation(() => { _processing = false; });
                }
                else if (Input.GetKeyDown(KeyCode.Mouse0) && !_pressed)
                {
                    _down = true;
                }
                else if (Input.GetKeyUp(KeyCode.Mouse0) && _pressed || !_pressed && _show)
                {
                    _pressed = false;
                    _block = true;
                    _processing = true;
                    ShowChefAnimation(() =>
                    {
                        _show = false;
                        _block = false;
                        _processing = false;
                    });
                }
            }
            else
            {
                if (Input.GetKeyUp(KeyCode.Mouse0))
                {
                    _pressed = false;
                    _show = true;
                }
            }
        }

        public void NotBlock()
        {
            // Does nothing while a slide is running or while the chef is visible. Otherwise it
            // restarts the clip cycle and lifts the block, so a pending _show can bring the chef
            // back.
            if (_processing || ChefSkeletonGraphic.enabled)
            {
                return;
            }

            ClearTracks();
            ChefAction();
            _block = false;
        }


        public void ChangeScroll(Vector2 normalizedPosition)
        {
            var scrollX = normalizedPosition.x;
            // A move from 0.50 to 0.505 does not count as scrolling, but a move from 0.50 to 0.52
            // does.
            _scrollActivity = Math.Abs(scrollX - _scrollX) > 0.01f;
            _scrollX = scrollX;
        }

        private void OnEnable()
        {
            ChefRectTransform.localScale = Vector3.one;
        }

        private void ClearTracks()
        {
            ChefSkeletonGraphic.AnimationState.ClearTracks();
            // Also kills any pending delayed sound and slide, so neither fires after the reset.
            ChefSkeletonGraphic.Skeleton.SetToSetupPose();
            if (_sequenceSound != null)
            {
                _sequenceSound.Kill();
                _sequenceSound = null;
            }

            if (_sequenceShowAndHide != null)
            {
                _sequenceShowAndHide.Kill();
                _sequenceShowAndHide = null;
            }
        }

        private void ChefAction()
        {
            // chance runs from 0 to 99. Values 0 to 14 pick Pizza unless Pizza was last; values
            // below 30 otherwise pick Cap unless Cap was last; anything else picks Idle. For
            // example, chance 10 right after a Pizza gives Cap.
            var chance = Random.Range(0, 100);

            string animation;
            if (chance < 15 && !_previousPizza)
            {
                _previousPizza = true;
                _previousCap = false;
                SoundPizza();
                animation = Pizza;
            }
            else if (chance < 30 && !_previousCap)
            {
                animation = Cap;
                _previousPizza = false;
                _previousCap = true;
                _sequenceSound = DOTween.Sequence().InsertCallback(1.1f, () =>
                {
                    PlaySound(Models.Sounds.SoundType.SfxOops);
                });
            }
            else
            {
                animation = Idle;
                _previousPizza = _previousCap = false;
            }

            // The clip does not loop, so its completion triggers the Complete handler from Start.
            ChefSkeletonGraphic.AnimationState.SetAnimation(0, animation, false);
        }

        private void PlaySound(Models.Sounds.SoundType soundType)
        {
            // Drops the sound while the chef is hidden or inactive, including delayed sound
            // callbacks that fire after a hide.
            if (ChefSkeletonGraphic.enabled && gameObject.activeInHierarchy)
            {
                _soundsController.PlaySound(soundType, false);
            }
        }

        public void HideChefAnimation(Action finish)
        {
            PlaySound(Models.Sounds.SoundType.SfxCookDown);
            PlayRectTransform.gameObject.SetActive(true);
            // Over 0.5 s the chef slides to its hidden y and the play button rises to y 80, while
            // the chef's scale punches. Only after the slide are the skeleton disabled and the
            // panel hidden.
            _sequenceShowAndHide = DOTween.Sequence()
                .Append(ChefRectTransform
                    .DOAnchorPosY(LocalPositionNormalAndButtonPositionY.y, .5f)
                    .SetEase(AnimationCurve)
                )
                .Join(PlayRectTransform
                    .DOAnchorPosY(80, .5f)
                    .SetEase(AnimationCurve)
                )
                .Join(ChefRectTransform.DOPunchScale(new Vector3(0.15f, 0.2f, 0), .5f, 3, 1)
                    .SetEase(AnimationCurve)
                )
                .AppendCallback(() =>
                {
                    ClearTracks();
                    ChefSkeletonGraphic.enabled = false;
                    Panel.gameObject.SetActive(false);
                    if (finish != null) finish();
                });
        }

        public void HideChef()
        {
            // Hides at once, with no sound or tween, and leaves _block set.
            _block = true;
            ClearTracks();
            ChefRectTransform.anchoredPosition = new Vector2(ChefRectTransform.anchoredPosition.x, LocalPositionNormalAndButtonPositionY.y);
            ChefSkeletonGraphic.enabled = false;
            Panel.gameObject.SetActive(false);
        }

        private void SoundPizza()
        {
            _sequenceSound = DOTween.Sequence().InsertCallback(0.85f, () =>
            {
                PlaySound(Models.Sounds.SoundType.SfxPizzaThrow);
            });
        }

        private void ShowChefAnimation(Action finish)
        {
            // Calls the controller directly: PlaySound would drop this sound, because the skeleton
            // is only enabled on the next line.
            _soundsController.Play(Models.Sounds.SoundType.SfxCookUp);
            ChefSkeletonGraphic.enabled = true;
            Panel.gameObject.SetActive(true);
            _sequenceShowAndHide = DOTween.Sequence()
                .Append(ChefRectTransform
                    .DOAnchorPosY(LocalPositionNormalAndButtonPositionY.x, .5f)
                    .SetEase(AnimationCurve))
                .Join(PlayRectTransform
                    .DOAnchorPosY(-80, .5f)
                    .SetEase(AnimationCurve))
                .Join(ChefRectTransform.DOPunchScale(new Vector3(0.15f, 0.2f, 0), .5f, 3, 1)
                    .SetEase(AnimationCurve))
                .AppendCallback(() =>
                {
                    PlayRectTransform.gameObject.SetActive(false);
                    if (finish != null) finish();
                });
        }

        public void ShowChef(Action finish)
        {
            // Forces a Pizza clip with its throw sound and marks Pizza as last. After the slide
            // in, the input flags are cleared so Update starts fresh.
            _previousPizza = true;
            SoundPizza();
            ChefSkeletonGraphic.AnimationState.SetAnimation(0, Pizza, false);
            ShowChefAnimation(() =>
            {
                if (finish != null) finish();
                _block = false;
                _pressed = false;
                _show = false;
            });
        }

        public void Initialized()
        {
            _soundsController = UnitySingleton<SoundsController>.Instance;
        }
    }
}
