/*
 * Arranges pooled letter views on a circle, reveals them one by one and tracks a swipe across
 * them. Touched letters go to Podnos, and PathDrawer draws a line through their positions. Update
 * turns mouse or touch input into the _activity and _block flags, and Up ends a swipe and resets
 * the collected state. Mix shuffles the stored circle slots and animates every letter through the
 * centre to its new slot, with _blockMix holding off clicks and a second mix. FillCommonLetters
 * only appends to the lists, so ClearCommonLetters has to run before a refill.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using static MainApplication.Models.Sounds;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Game {
    [RequireComponent(typeof(Image))]
    public class Platter : MonoBehaviour {
        [Required, SceneObjectsOnly] public RectTransform PlatterRectTransform;
        /// <summary>
        /// Letters become children of this rect, and half its height sets the circle radius in
        /// FillCommonLetters.
        /// </summary>
        [Required, SceneObjectsOnly] public RectTransform LettersRectTransform;

        [Required, SceneObjectsOnly]
        //контролер пулов для переиспользования
        public PoolController PoolController;

        [Required, SceneObjectsOnly]
        //компонент для создания линии
        public PathDrawer PathDrawer;

        [Required, SceneObjectsOnly]
        //Основная камера
        public Camera MainCamera;

        [Required, SceneObjectsOnly]
        //подность для собранных букв
        public Podnos Podnos;

        [Required, SceneObjectsOnly]
        //алфавит
        public Alphabet Alphabet;

        [Required, SceneObjectsOnly]
        //главный контроллер
        public GameController GameController;


        //Элементы отображения для букв
        private readonly List<Letter> _lettersViews = new List<Letter>();

        //позиции букв для построения линии
        private readonly List<Vector3> _lettersPositions = new List<Vector3>();

        //Векторы буква для перемешивания
        private readonly List<Vector2> _commontLettersVectors = new List<Vector2>();

        //Блокировка для перемешивания букв
        private bool _blockMix;

        //Блок для контроля свайпа по букавам
        private bool _block = true;


        //случайная величина для определения порядка букв
        private System.Random _random;

        /// <summary>
        /// Created lazily and seeded with the current millisecond (0 to 999). It is used only for
        /// the small tilt angles.
        /// </summary>
        private System.Random Random {
            get { return _random ?? (_random = new System.Random(DateTime.Now.Millisecond)); }
        }

        //есть ли свайп по буквам
        private bool _activity;


        private SoundsController _soundsController;


        //Доступные звуки
        private readonly List<SoundType> _listSounds = new List<SoundType> {
            SoundType.SfxLetterIn1,

            SoundType.SfxLetterIn2,

            SoundType.SfxLetterIn3,

            SoundType.SfxLetterIn4,

            SoundType.SfxLetterIn5,

            SoundType.SfxLetterIn6,

            SoundType.SfxLetterIn7,
        };


        /// <summary>
        /// The cached controller is used by Mix, while ShowLetters fetches the singleton again on
        /// its own.
        /// </summary>
        void Awake() {
            _soundsController = UnitySingleton<SoundsController>.Instance;
        }


        /// <summary>
        /// Заполняем поднос буквами
        /// </summary>
        /// <param name="commonLetters"></param>
        /// <returns></returns>
        public List<RectTransform> FillCommonLetters(List<char> commonLetters) {
            // Spreads the letters evenly: 4 letters give 90 degrees apart. With an empty list the
            // loop never runs and an empty list is returned.
            float angleStep = 360.0f / commonLetters.Count;

            var radius = LettersRectTransform.rect.height / 2f;

            var angle = 0f;

            var listLetters = new List<RectTransform>();

            // The caller's list is handed to Logic<char>.SortRandom before slots are assigned, so
            // the order around the circle follows whatever that call leaves.
            Logic<char>.SortRandom(commonLetters);

            foreach (var c in commonLetters) {
                var letter = PoolController.LettersPool.Pop();

                letter.SetOnClick(LitterOnClick);

                letter.transform.SetParent(LettersRectTransform);

                // Angle is measured clockwise from the top, with sin for x and cos for y. At 0
                // degrees the letter sits at (0, r), and at 90 degrees at (r, 0).
                var rad = angle * System.Math.PI / 180.0;
                var vector = new Vector2((float) (radius * System.Math.Sin(rad)),
                    (float) (radius * System.Math.Cos(rad)));
                // Entry i is the slot of _lettersViews entry i, and Mix later reorders these
                // slots.
                _commontLettersVectors.Add(vector);
                letter.LetterRectTransform.anchoredPosition = vector;


                // Next() is never negative, so % 11 gives 0..10 and the tilt lands between -5 and
                // 5 degrees.
                letter.LetterRectTransform.eulerAngles = new Vector3(0, 0, Random.Next() % 11 - 5);

                letter.Character = c;
                letter.SetSpriteLetter(Alphabet.ReturnSpriteRus(c));

                _lettersViews.Add(letter);


                angle += angleStep;

                listLetters.Add(letter.LetterRectTransform);
            }

            return listLetters;
        }

        /// <summary>
        /// Покзываем буквы
        /// </summary>
        /// <param name="finish"></param>
        public void ShowLetters(Action finish) {
            // Each letter gets a 0.1 s slot: its sound plays at the slot start and Show runs 0.05
            // s later. For 3 letters the sounds fall at 0, 0.1 and 0.2 s, and finish runs at 0.3
            // s.
            float secondsSpan = 0.0f;
            var timeSlot = 0.1f;
            var soundController = UnitySingleton<SoundsController>.Instance;
            foreach (var letterView in _lettersViews) {
                DOTween.Sequence()
                    .InsertCallback(secondsSpan, () => {
                        // Range with int arguments excludes the upper bound, so any of the seven
                        // sounds can be picked.
                        soundController.Play(_listSounds[UnityEngine.Random.Range(0, _listSounds.Count)]);
                    })
                    .InsertCallback(secondsSpan + 0.05f, () => { letterView.Show(); });
                secondsSpan += timeSlot;
            }

            DOTween.Sequence()
                .InsertCallback(secondsSpan, () => {
                    if (finish != null)
                        finish();
                });
        }


        /// <summary>
        /// реагируем на поднятие пальца
        /// </summary>
        public void Up() {
            // Update calls Up on every frame without a pressed button. So a reset runs only on the
            // first Up after an active swipe, and later calls return at the next check. _block
            // starts true, so nothing is reset before the first swipe.
            if (_activity) _block = false;
            _activity = false;
            if (_block) return;
            _block = true;
            Podnos.ClearLittersRecruited();
            PathDrawer.ClearPath();
            _lettersPositions.Clear();

            foreach (var letter in _lettersViews) {
                // Letters ignore the swipe until beginSwipe activates them again.
                letter.Activity = false;
            }
        }


        /// <summary>
        /// Рисуем линию
        /// </summary>
        private void Update() {
            if (!GameController.GameActivity)
                return;
            // All letters are reactivated only on the first frame of a swipe. Letters already
            // taken by LitterOnClick stay inactive for the rest of it.
            var beginSwipe = new Action(() => {
                if (!_activity) {
                    foreach (var letter in _lettersViews) {
                        letter.Activity = true;
                    }
                }

                _activity = true;
            });
            // On Android only the Began and Ended phases of the first touch change state.
            // Elsewhere, holding the mouse button keeps the swipe going frame by frame.
            if (Application.platform == RuntimePlatform.Android) {
                if (Input.touchCount > 0) {
                    switch (Input.GetTouch(0).phase) {
                        case TouchPhase.Began:
                            beginSwipe();

                            break;
                        case TouchPhase.Ended:
                            Up();
                            break;
                    }
                }
            } else if (Input.GetMouseButton(0))
                beginSwipe();
            else
                Up();

            if (_activity) {
                // The free end of the line follows Input.mousePosition on every platform,
                // projected to world space and flattened to z 0.
                var worldPosition = MainCamera.ScreenToWorldPoint(Input.mousePosition);
                worldPosition = new Vector3(worldPosition.x, worldPosition.y, 0);
                PathDrawer.UpdatePath(_lettersPositions, worldPosition);
            }
        }


        /// <summary>
        /// Действия при клике на букву
        /// </summary>
        /// <param name="letterPosition"></param>
        /// <param name="letter"></param>
        private void LitterOnClick(Vector3 letterPosition, Letter letter) {
            // Clicks count only during a swipe, outside a mix and while the game is active.
            if (!_activity || _blockMix || !GameController.GameActivity)
                return;
            // Clearing Activity on this letter only. It is set again by the next beginSwipe.
            letter.Activity = false;
            _lettersPositions.Add(new Vector3(letterPosition.x, letterPosition.y, 0));
            Podnos.AddLitterRecruited(letter.Character);
        }


        /// <summary>
        /// The views stay in _lettersViews, and only ClearCommonLetters returns them to the pool.
        /// </summary>
        public void HideCommonLetters() {
            foreach (var letter in _lettersViews) {
                letter.Hide(0.3f);
            }
        }

        /// <summary>
        /// Every view goes back to the pool and all three lists are emptied. _blockMix is reset
        /// here even if a mix is still animating.
        /// </summary>
        public void ClearCommonLetters() {
            foreach (var letter in _lettersViews) {
                PoolController.LettersPool.Push(letter);
            }

            _lettersViews.Clear();
            _lettersPositions.Clear();
            _commontLettersVectors.Clear();
            _blockMix = false;
        }

        public void Mix(Action finish) {
            if (_blockMix) return;
            _blockMix = true;

            _soundsController.Play(SoundType.BMix);
            // After the shuffle, letter i moves to the slot now at index i.
            Logic<Vector2>.SortRandom(_commontLettersVectors);
            int index = 0;

            _soundsController.Play(SoundType.SfxMix);

            foreach (var letterView in _lettersViews) {
                // Wobble: rotate to -10 degrees over 0.1 s, then to +10 degrees at 0.2 s, looping
                // until OnComplete kills it.
                var rotate = DOTween.Sequence()
                    .Append(letterView.LetterRectTransform.DORotate(new Vector3(0f, 0, -10),
                        0.1f))
                    .Insert(0.2f, letterView.LetterRectTransform.DORotate(new Vector3(0f, 0, 10),
                        0.1f)).SetLoops(-1);


                // Each letter slides to the centre in 0.3 s, then from 0.4 s to its new slot, for
                // 0.7 s in all.
                DOTween.Sequence()
                    .Append(letterView.LetterRectTransform.DOLocalMove(Vector3.zero,
                        0.3f
                    ))
                    .Insert(0.4f,
                        letterView.LetterRectTransform.DOLocalMove(_commontLettersVectors[index++],
                            0.3f
                        ))
                    .OnComplete(() => {
                        // Stops the wobble and settles the letter at a fresh tilt of -5 to 5
                        // degrees.
                        rotate.Kill();
                        letterView.LetterRectTransform.DORotate(new Vector3(0, 0, Random.Next() % 11 - 5),
                            0.05f);
                        if (index == _commontLettersVectors.Count)
                            _blockMix = false;
                        // All callbacks share the captured finish. The first completion calls it
                        // and clears it, so with 5 letters finish still runs once.
                        if (finish != null) {
                            finish();
                            finish = null;
                        }
                    });
            }
        }
    }
}
