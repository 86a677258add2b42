/*
 * Collects the indexes of extra words the player types, saves them through Prefs and shows a
 * "count/CountStep" counter. Once CountStep words are stored, the counter swaps to a filled state
 * with breathing, a looping punch and a sound. AccidentallyTyped adds a word with sound and
 * particles. OnClickNotebook opens a dialog with the stored words, and when it closes, every whole
 * group of CountStep words is removed. Initialized must run first: it gets the singletons, passes
 * the settings to the dialog, loads the list and sets the starting state. _sequencePunch and
 * _sound are shared by both branches of UpdateShowNotebook, so leaving the filled state stops
 * them.
 */
using System;
using System.Collections.Generic;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using static MainApplication.Models.Sounds;
using MainApplication.Views.Animations;
using Sirenix.OdinInspector;
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace MainApplication.Views.Game
{
    [RequireComponent(typeof(RectTransform), typeof(Breath))]
    public class Notebook : MonoBehaviour, IInitialized
    {
        RectTransform _rectTransform;

        Breath _breath;

        public RectTransform NotebookRectTransform
        {
            get { return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>()); }
        }

        public Breath Breath
        {
            get { return _breath ?? (_breath = GetComponent<Breath>()); }
        }

        [Required, SceneObjectsOnly]
        public GameController GameController;

        [Required, SceneObjectsOnly]
        public TextMeshProUGUI Text;

        [Required, SceneObjectsOnly]
        public RectTransform FilledRectTransform;

        [Required, SceneObjectsOnly]
        public RectTransform HintRectTransform;

        [Required, SceneObjectsOnly]
        public UiMoneyView UiMoneyView;

        [Required, SceneObjectsOnly]
        public RectTransform TakeTextRectTransform;

        /// <summary>
        /// Words needed for one full notebook. It is an integer divisor when the dialog closes, so
        /// zero would throw there.
        /// </summary>
        [BoxGroup("Setting")]
        public int CountStep;

        /// <summary>
        /// Only passed to the notebook dialog in Initialized.
        /// </summary>
        [BoxGroup("Setting")]
        public int CountHints;

        Prefs _prefs;
        DialogController _dialogController;
        GameWords _gameWords;
        PoolController _poolController;
        /// <summary>
        /// The infinite loop started in the filled state. It is kept so the empty-state branch can
        /// kill it.
        /// </summary>
        Sequence _sequencePunch;
        /// <summary>
        /// Handle of the last looping sound, stopped when the notebook drops below CountStep.
        /// </summary>
        Sound _sound;

        /// <summary>
        /// Word indexes in the order they were added. Duplicates are only avoided if callers check
        /// Contains first.
        /// </summary>
        readonly List<int> _notebookList = new List<int>();

        Advertising _advertising;

        /// <summary>
        /// Does nothing unless the game is active. The banner is hidden while the dialog is open
        /// and shown again in the close callback.
        /// </summary>
        public void OnClickNotebook()
        {
            if (GameController.GameActivity)
            {
                UnitySingleton<SoundsController>.Instance.Play(SoundType.BExtraword);
                _advertising.HideBanner();
                Singleton<Analytics>.Instance.TrackEvent(_notebookList.Count >= CountStep
                    ? Analytics.EventNames.ExtraWordsCompletedClick
                    : Analytics.EventNames.ExtraWordsIncompletedClick);
                _dialogController.ShowNotebookDialog(_gameWords.GetWords(_notebookList), () =>
                {
                    // Only complete groups are removed. With CountStep 5, 12 words give 12/5*5 =
                    // 10 removed and 2 kept. With 3 words, none are removed.
                    _notebookList.RemoveRange(0, _notebookList.Count / CountStep * CountStep);
                    _prefs.NoteBookList = _notebookList;
                    UpdateText();
                    UpdateShowNotebook();
                    _advertising.ShowBanner();
                }, HintRectTransform, UiMoneyView);
            }
        }

        /// <summary>
        /// Replaces the in-memory list with the one stored in Prefs and refreshes the counter. It
        /// does not change the filled or empty visuals.
        /// </summary>
        public void UpdateLanguage()
        {
            _notebookList.Clear();
            _notebookList.AddRange(_prefs.NoteBookList);
            UpdateText();
        }

        /// <summary>
        /// Takes an effect from the pool, centres it on the notebook and returns it to the pool
        /// when it finishes.
        /// </summary>
        void StartPaticleSystem(Effects.TypeEffects typeEffects)
        {
            var fireWork = _poolController.EffectsPool.Pop();
            fireWork.FireWorkRectTransform.SetParent(NotebookRectTransform);
            fireWork.FireWorkRectTransform.anchoredPosition = Vector2.zero;
            fireWork.StartFireWork(typeEffects, () =>
            {
                _poolController.EffectsPool.Push(fireWork);
            });
        }

        void UpdateShowNotebook(bool playEffect = false)
        {
            if (playEffect)
            {
                // Effect One plays only on the word that reaches exactly CountStep. Every other
                // added word uses Two.
                StartPaticleSystem(_notebookList.Count == CountStep
                    ? Effects.TypeEffects.One
                    : Effects.TypeEffects.Two);
            }

            // Each call pulses the notebook to 110% of its current size for 0.1 s and back,
            // including the first call from Initialized.
            var size = NotebookRectTransform.sizeDelta;
            DOTween.Sequence()
                .Append(NotebookRectTransform.DOSizeDelta(size * 1.1f, 0.1f))
                .Append(NotebookRectTransform.DOSizeDelta(size, 0.1f));
            // The activeInHierarchy checks make each change happen once. The fill animation starts
            // only while the filled view is hidden, and the counter returns only while its text is
            // hidden.
            if (_notebookList.Count >= CountStep)
            {
                if (!FilledRectTransform.gameObject.activeInHierarchy)
                {
                    FilledRectTransform.gameObject.SetActive(true);
                    TakeTextRectTransform.gameObject.SetActive(true);
                    // The counter text shrinks away in 0.3 s and is disabled. The filled and
                    // "take" views then grow to 1.1 in 0.3 s and settle to 1 in 0.1 s. Only after
                    // that do breathing and the loop start.
                    DOTween.Sequence()
                        .Append(Text.rectTransform.DOScale(Vector3.zero, 0.3f))
                        .AppendCallback(() => { Text.rectTransform.gameObject.SetActive(false); })
                        .Append(FilledRectTransform.DOScale(Vector3.one * 1.1f, 0.3f))
                        .Join(TakeTextRectTransform.DOScale(Vector3.one * 1.1f, 0.3f))
                        .Append(FilledRectTransform.DOScale(Vector3.one, 0.1f))
                        .Join(TakeTextRectTransform.DOScale(Vector3.one, 0.1f))
                        .AppendCallback(() =>
                        {
                            Breath.Play();
                            var controller = UnitySingleton<SoundsController>.Instance;
                            // Each loop lasts 5 s plus Breath.Duration: the sound starts at 4.6 s
                            // and a 15-degree punch rotation starts at 5 s. SetLoops(-1) repeats
                            // it until it is killed.
                            _sequencePunch = DOTween.Sequence()
                                .InsertCallback(4.6f, () => { _sound = controller.PlaySound(SoundType.SfxExtraWord, false); })
                                .Insert(5f, Breath.AnimationRectTransform.DOPunchRotation(new Vector3(0f, 0f, 15f), Breath.Duration, 10))
                                .SetLoops(-1);
                        });
                }
            }
            else
            {
                if (!Text.rectTransform.gameObject.activeInHierarchy)
                {
                    Text.rectTransform.gameObject.SetActive(true);
                    Breath.Clear();
                    // Breathing, the loop and its sound are stopped before the shrink, so nothing
                    // keeps running on the hidden filled view.
                    _sequencePunch?.Kill();
                    if (_sound != null)
                    {
                        _sound.Stop();
                    }
                    DOTween.Sequence()
                        .Append(FilledRectTransform.DOScale(Vector3.zero, 0.3f))
                        .Join(TakeTextRectTransform.DOScale(Vector3.zero, 0.3f))
                        .AppendCallback(() =>
                        {
                            FilledRectTransform.gameObject.SetActive(false);
                            TakeTextRectTransform.gameObject.SetActive(false);
                        })
                        .Append(Text.rectTransform.DOScale(Vector3.one * 1.1f, 0.3f))
                        .Append(Text.rectTransform.DOScale(Vector3.one, 0.1f));
                }
            }
        }

        void UpdateText()
        {
            // The count is not capped, so with CountStep 5 and 7 stored words the text reads
            // "7/5".
            Text.text = $"{_notebookList.Count}/{CountStep}";
        }

        public void Initialized()
        {
            _advertising = UnitySingleton<Advertising>.Instance;
            _gameWords = Singleton<GameWords>.Instance;
            _dialogController = UnitySingleton<DialogController>.Instance;
            // The dialog settings are passed before anything else, so the dialog uses this
            // component's CountStep and CountHints.
            _dialogController.NoteBookDialog.CountStep = CountStep;
            _dialogController.NoteBookDialog.HintsNoteBook = CountHints;
            _prefs = Singleton<Prefs>.Instance;
            _poolController = UnitySingleton<PoolController>.Instance;
            // The list must be loaded before UpdateShowNotebook decides between the filled and
            // empty state.
            UpdateLanguage();
            UpdateShowNotebook();
        }

        public bool Contains(int indexWord)
        {
            return _notebookList.Contains(indexWord);
        }

        public void AccidentallyTyped(int indexWord)
        {
            // The sound is chosen before the add, so Count + 1 is the new count. With CountStep 5
            // and 4 stored words, the completing sound plays; every other add plays the bonus
            // sound.
            UnitySingleton<SoundsController>.Instance.Play(_notebookList.Count + 1 == CountStep
                ? SoundType.FCompleteNotebook
                : SoundType.FBonusNotebook);
            _notebookList.Add(indexWord);
            // Saves the list right away, so the word stays stored even if the dialog is never
            // opened.
            _prefs.NoteBookList = _notebookList;
            UpdateText();
            UpdateShowNotebook(true);
        }
    }
}
