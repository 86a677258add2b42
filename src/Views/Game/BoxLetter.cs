/*
 * Drives one letter cell of a word grid in a Unity UI: it shows the cell's states as background
 * colours, fades and small pops, and takes in another BoxLetter tile flown into it. Colours come
 * from the Colors list indexed by State, and a box narrower than Size counts as small: it shows
 * TextChar instead of LetterImage and turns on the small Oriol background. SetBoxLetter records
 * the incoming tile in BoxLetterRecruited, tweens it onto this cell and reparents it here; it also
 * sets that tile's UpdateViewText flag, which the tile's Update handles on a later frame. Clear
 * kills the four stored sequences, returns the recruited tile to the pool and restores the rest
 * sizes, colour and alphas, so a cell can be reused.
 */
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Game
{
    public class BoxLetter : MonoBehaviour
    {
        [Sirenix.OdinInspector.Required] public CanvasGroup BoxLetterCanvasGroup;
        [Sirenix.OdinInspector.Required] public RectTransform BoxLetterRectTransform;
        [Sirenix.OdinInspector.Required] public Image BackgroundImage;
        [Sirenix.OdinInspector.Required] public CanvasGroup OriolCanvasGroup;
        [Sirenix.OdinInspector.Required] public RectTransform LetterRectTransform;
        [Sirenix.OdinInspector.Required] public CanvasGroup LetterCanvasGroup;
        [Sirenix.OdinInspector.Required] public CanvasGroup LetterTextCanvasGroup;
        [Sirenix.OdinInspector.Required] public TextMeshProUGUI TextChar;
        [Sirenix.OdinInspector.Required] public Image LetterImage;
        [Sirenix.OdinInspector.Required] public CanvasGroup CanvasGroupOriolSmailBackground;
        [Sirenix.OdinInspector.Required] public Image OriolSmailBackground;
        /// <summary>
        /// Rest sizes that Clear restores and that the SizeDelta setter scales from; the ratio of
        /// LetterSizeDelta to BoxSizeDelta is kept when scaling.
        /// </summary>
        public Vector2 BoxSizeDelta;
        public Vector2 LetterSizeDelta;
        /// <summary>
        /// Width threshold: a box whose sizeDelta.x is below this shows TextChar rather than
        /// LetterImage and turns on the small Oriol background.
        /// </summary>
        public float Size;
        /// <summary>
        /// One-shot flag read and cleared by Update; SetBoxLetter sets it on the incoming tile,
        /// midway through its flight or at once when not animated.
        /// </summary>
        public bool UpdateViewText;

        /// <summary>
        /// The tile placed into this cell by SetBoxLetter; Clear pushes it back to the
        /// BoxLettersPool and resets this to null.
        /// </summary>
        public BoxLetter BoxLetterRecruited { get; private set; }
        public char Character { get; set; }
        public bool FirstLetter { get; set; }
        /// <summary>
        /// LetterShow and SuccessfulResponse have the same test: true once a tile has been placed.
        /// </summary>
        public bool LetterShow => BoxLetterRecruited != null;
        public bool SuccessfulResponse => BoxLetterRecruited != null;
        /// <summary>
        /// True only while no tile is placed and ShowHint has not run since the last Clear.
        /// </summary>
        public bool Hint => BoxLetterRecruited == null && !this._showHint;

        /// <summary>
        /// Indexed by (int)State, so it needs an entry for every State used here, up to
        /// SmailSuccesBackground at index 9.
        /// </summary>
        public List<Color> Colors;
        /// <summary>
        /// Duration times the flight step of SetBoxLetter; DurationFadeAndColor times fades, colour
        /// changes and size pulses.
        /// </summary>
        public float Duration;
        public float DurationFadeAndColor;
        /// <summary>
        /// Used in the SizeDelta setter, where each scaled size grows by (1 - Percent) of itself: 1
        /// keeps the plain scale and 0.8 gives 1.2 times.
        /// </summary>
        public float Percent;

        private bool _showHint;
        private bool _hint;
        /// <summary>
        /// Kept so Clear can kill any running animation before the cell is reset.
        /// </summary>
        private Sequence _sequenceFailureExtra;
        private Sequence _sequenceSuccesHint;
        private Sequence _sequenceSetBox;
        private Sequence _sequenceSetBoxTwo;

        /// <summary>
        /// Handles the refresh that SetBoxLetter requests through UpdateViewText, one frame at a
        /// time, after the tween has changed this tile's size.
        /// </summary>
        private void Update()
        {
            if (UpdateViewText)
            {
                UpdateViewText = false;

                // Both the small-background toggle and the colour change act only on small tiles;
                // large tiles keep their current colour.
                CanvasGroupOriolSmailBackground.gameObject.SetActive(BoxLetterRectTransform.sizeDelta.x < Size);
                if (BoxLetterRectTransform.sizeDelta.x < Size)
                    BackgroundImage.DOColor(Colors[(int)State.SmailSuccesBackground], 0.1f);

                ActivityText();
            }
        }

        public void SetChar(char letter)
        {
            TextChar.text = letter.ToString();
        }

        public void SetSprite(Sprite sprite)
        {
            LetterImage.sprite = sprite;
        }

        /// <summary>
        /// Switches between the text and the sprite by width, so exactly one of them is active
        /// after each call.
        /// </summary>
        private void ActivityText()
        {
            bool activity = BoxLetterRectTransform.sizeDelta.x < Size;
            TextChar.gameObject.SetActive(activity);
            LetterImage.gameObject.SetActive(!activity);
        }

        /// <summary>
        /// Write-only: only value.x is read, and both rects scale by value.x / BoxSizeDelta.x.
        /// Example: BoxSizeDelta (100,100), LetterSizeDelta (80,80), value.x 50, Percent 0.9 give
        /// scale 0.5, a box of 50 + 5 = 55 and a letter of 40 + 4 = 44.
        /// </summary>
        public Vector2 SizeDelta
        {
            set
            {
                float scale = value.x / BoxSizeDelta.x;
                Vector2 scaledSize = this.BoxSizeDelta * scale;
                scaledSize += scaledSize * (1 - Percent);
                BoxLetterRectTransform.sizeDelta = scaledSize;

                scaledSize = this.LetterSizeDelta * scale;
                scaledSize += scaledSize * (1 - Percent);
                LetterRectTransform.sizeDelta = scaledSize;

                // Only the small background follows the new size here; text and image are not
                // switched until ActivityText runs.
                CanvasGroupOriolSmailBackground.gameObject.SetActive(BoxLetterRectTransform.sizeDelta.x < Size);
            }
        }

        /// <summary>
        /// A small box gets the SmailSuccesBackground colour and a large one the Succes colour; the
        /// Oriol background always takes SmailSuccessOriolBackground.
        /// </summary>
        public void ShowSucces(bool duration = true)
        {
            this.ShowState(BoxLetterRectTransform.sizeDelta.x < Size ? State.SmailSuccesBackground : State.Succes, duration, State.SmailSuccessOriolBackground);
        }

        /// <summary>
        /// Brings the letter and its text to full alpha and sets the background and the small Oriol
        /// background to the colours of state and smailState, either as a DurationFadeAndColor
        /// tween or at once.
        /// </summary>
        private void ShowState(State state, bool duration, State smailState, bool animation = false)
        {
            // Picks text or sprite first, so the right element is the one being faded in.
            ActivityText();

            if (duration)
            {
                this._sequenceSuccesHint = DOTween.Sequence().Append(LetterCanvasGroup.DOFade(1f, DurationFadeAndColor)).Join(LetterTextCanvasGroup.DOFade(1f, DurationFadeAndColor)).Join(BackgroundImage.DOColor(this.Colors[(int)state], DurationFadeAndColor)).Join(OriolSmailBackground.DOColor(this.Colors[(int)smailState], DurationFadeAndColor)).
                    Join(CanvasGroupOriolSmailBackground.DOFade(1f, DurationFadeAndColor));

                if (animation)
                {
                    Effects.Play(Effects.TypeEffects.Three, BoxLetterRectTransform);

                    // Join attaches to the last appended group, so the grow to 1.1 runs alongside
                    // the fades from the start; the shrink back to 1 is appended after that whole
                    // group.
                    _sequenceSuccesHint.Join(BoxLetterRectTransform.DOScale(Vector3.one * 1.1f, 0.1f)).Append(BoxLetterRectTransform.DOScale(Vector3.one, 0.1f));
                }
            }
            else
            {
                // Instant path: sets the same end values the tween would reach, with no effect or
                // pop.
                this.LetterCanvasGroup.alpha = 1f;
                this.LetterTextCanvasGroup.alpha = 1f;
                this.BackgroundImage.color = Colors[(int)state];
                this.OriolSmailBackground.color = this.Colors[(int)smailState];
                this.CanvasGroupOriolSmailBackground.alpha = 1f;
            }
        }

        public void ShowHint(bool duration = true)
        {
            // Setting this turns Hint false until the next Clear.
            this._showHint = true;
            this.ShowState(State.Hint, duration, State.SmailHintOriolBackground, true);
        }

        /// <summary>
        /// Resets the background to the Normal colour and fades the whole box back in, for example
        /// after Hide; with activityLetter it also shows the letter and text at full alpha at once.
        /// </summary>
        public void ShowNoraml(bool activityLetter = false)
        {
            if (activityLetter)
            {
                ActivityText();
                LetterCanvasGroup.alpha = 1f;
                LetterTextCanvasGroup.alpha = 1f;
            }

            this.BackgroundImage.color = this.Colors[(int)State.Normal];
            BoxLetterCanvasGroup.DOFade(1f, DurationFadeAndColor);
        }

        /// <summary>
        /// Tweens the background to the Failure colour while shaking LetterImage with a punch
        /// rotation of 10 degrees about z for 1 second; Clear resets eulerAngles afterwards.
        /// </summary>
        public void ShowFailure()
        {
            this.ShowState(State.Failure);
        }

        public void ShowTwoSucces()
        {
            // Uses the same field as the failure and extra animations, so Clear kills whichever of
            // them was started last.
            this._sequenceFailureExtra = DOTween.Sequence().Append(BackgroundImage.DOColor(Colors[(int)State.TwoSucces], DurationFadeAndColor));
        }

        private void ShowState(State state)
        {
            this._sequenceFailureExtra = DOTween.Sequence().Append(this.BackgroundImage.DOColor(this.Colors[(int)state], DurationFadeAndColor)).Join(LetterImage.rectTransform.DOPunchRotation(new Vector3(0f, 0f, 10f), 1f, 5));
        }

        public void ShowExtra()
        {
            this.ShowState(State.Extra);
        }

        /// <summary>
        /// The fade is not stored, so Clear does not stop it; finish runs only once the fade
        /// completes.
        /// </summary>
        public void Hide(Action finish = null)
        {
            DOTween.Sequence().Append(BoxLetterCanvasGroup.DOFade(0f, DurationFadeAndColor).OnComplete(() => finish?.Invoke()));
        }

        /// <summary>
        /// Order matters: sequences are killed first so no running tween or callback overwrites the
        /// reset values below.
        /// </summary>
        public void Clear()
        {
            if (this._sequenceFailureExtra != null)
            {
                this._sequenceFailureExtra.Kill();
                this._sequenceFailureExtra = null;
            }
            if (this._sequenceSuccesHint != null)
            {
                this._sequenceSuccesHint.Kill();
                this._sequenceSuccesHint = null;
            }
            if (this._sequenceSetBox != null)
            {
                this._sequenceSetBox.Kill();
                this._sequenceSetBox = null;
            }
            if (this._sequenceSetBoxTwo != null)
            {
                this._sequenceSetBoxTwo.Kill();
                this._sequenceSetBoxTwo = null;
            }
            if (this.BoxLetterRecruited != null)
            {
                // The recruited tile goes back to the shared pool rather than being destroyed.
                UnitySingleton<PoolController>.Instance.BoxLettersPool.Push(this.BoxLetterRecruited);
                this.BoxLetterRecruited = null;
            }
            this.FirstLetter = false;
            // Sizes are written directly, not through SizeDelta, so Percent is not applied here.
            this.BoxLetterRectTransform.sizeDelta = this.BoxSizeDelta;
            this.LetterRectTransform.sizeDelta = this.LetterSizeDelta;
            this.BackgroundImage.color = this.Colors[(int)State.Normal];
            this._showHint = false;
            this.LetterImage.gameObject.SetActive(false);
            this.TextChar.gameObject.SetActive(false);

            this.BoxLetterCanvasGroup.alpha = 1f;

            LetterCanvasGroup.alpha = 0f;
            LetterTextCanvasGroup.alpha = 0f;

            OriolCanvasGroup.gameObject.SetActive(false);
            OriolCanvasGroup.alpha = 0f;

            // Undoes any rotation left by the punch in ShowFailure.
            LetterImage.rectTransform.eulerAngles = Vector3.zero;

            CanvasGroupOriolSmailBackground.alpha = 0f;
            CanvasGroupOriolSmailBackground.gameObject.SetActive(false);
        }

        /// <summary>
        /// Moves recruitedWrapLettersView into this cell. With duration it is animated: if the cell
        /// is empty the tile flies in and is kept, otherwise the existing tile pulses and the new
        /// one is hidden and pooled. Without duration it is snapped in place at once; cellLetter
        /// runs only on the animated first-tile path.
        /// </summary>
        public void SetBoxLetter(BoxLetter recruitedWrapLettersView, bool duration = true, Action cellLetter = null)
        {
            float recruitedBoxSize = recruitedWrapLettersView.BoxLetterRectTransform.sizeDelta.x;
            // Both incoming sizes grow by a tenth for the lift-off pulse: a width of 100 becomes
            // 110.
            recruitedBoxSize += recruitedBoxSize / 10f;
            float recruitedLetterSize = recruitedWrapLettersView.LetterRectTransform.sizeDelta.x;
            recruitedLetterSize += recruitedLetterSize / 10f;

            float boxSize = this.BoxLetterRectTransform.sizeDelta.x;
            // The large sizes are 110% of this cell's current sizes and are used for the landing
            // pulse.
            float boxSizeLarge = boxSize + boxSize / 10f;
            float letterSize = this.LetterRectTransform.sizeDelta.x;
            float letterSizeLarge = letterSize + letterSize / 10f;

            // Shown before the tween so its fade has a visible object; the animated first-tile
            // path deactivates it again on completion.
            recruitedWrapLettersView.OriolCanvasGroup.gameObject.SetActive(true);

            if (duration)
            {
                if (this.BoxLetterRecruited == null)
                {
                    this.BoxLetterRecruited = recruitedWrapLettersView;
                    // Step 1 lifts the tile by 10%; step 2 moves it onto this cell over Duration
                    // while sizing the box to boxSize and the letter to letterSizeLarge; the
                    // callback at Duration/2 + DurationFadeAndColor, the midpoint of the flight,
                    // switches text or sprite; step 3 pulses to boxSizeLarge with Oriol fading in;
                    // cellLetter runs; step 4 returns to boxSize as Oriol fades out. Example:
                    // Duration 0.4 and DurationFadeAndColor 0.2 put the callback at 0.4, halfway
                    // through a flight running from 0.2 to 0.6.
                    _sequenceSetBox = DOTween.Sequence().
                        Append(recruitedWrapLettersView.BoxLetterRectTransform.DOSizeDelta(new Vector2(recruitedBoxSize, recruitedBoxSize), DurationFadeAndColor, false)).
                        Join(recruitedWrapLettersView.LetterRectTransform.DOSizeDelta(new Vector2(recruitedLetterSize, recruitedLetterSize), DurationFadeAndColor, false)).
                        Append(recruitedWrapLettersView.LetterRectTransform.DOSizeDelta(new Vector2(letterSizeLarge, letterSizeLarge), DurationFadeAndColor, false)).
                        Join(recruitedWrapLettersView.BoxLetterRectTransform.DOMove(this.BoxLetterRectTransform.position, this.Duration, false)).
                        Join(recruitedWrapLettersView.BoxLetterRectTransform.DOSizeDelta(new Vector2(boxSize, boxSize), this.Duration, false)).
                        InsertCallback(this.Duration / 2f + this.DurationFadeAndColor, () => recruitedWrapLettersView.UpdateViewText = true).
                        Append(recruitedWrapLettersView.BoxLetterRectTransform.DOSizeDelta(new Vector2(boxSizeLarge, boxSizeLarge), this.DurationFadeAndColor, false)).
                        Join(recruitedWrapLettersView.OriolCanvasGroup.DOFade(1f, DurationFadeAndColor)).
                        AppendCallback(() => cellLetter?.Invoke()).
                        Append(recruitedWrapLettersView.BoxLetterRectTransform.DOSizeDelta(new Vector2(boxSize, boxSize), DurationFadeAndColor, false)).
                        Join(recruitedWrapLettersView.OriolCanvasGroup.DOFade(0f, DurationFadeAndColor)).
                        OnComplete(
                        delegate
                        {
                            recruitedWrapLettersView.OriolCanvasGroup.gameObject.SetActive(false);
                            // Reparenting at the end keeps the placed tile moving with this cell
                            // afterwards.
                            this.BoxLetterRecruited.BoxLetterRectTransform.SetParent(BoxLetterRectTransform);
                        });
                }
                else
                {
                    // Already filled: both tiles flash the two-success colour, the incoming tile
                    // fades out and is pooled, and the kept tile pulses back to normal size. Kept
                    // apart from the first tile's flight, which may still be running, so Clear
                    // kills both.
                    BoxLetterRectTransform.SetAsLastSibling();
                    // This cell's own Oriol layer fades in during the flash and out again, then is
                    // turned off by the final callback.
                    OriolCanvasGroup.gameObject.SetActive(true);
                    _sequenceSetBoxTwo = DOTween.Sequence().
                        Append(recruitedWrapLettersView.BoxLetterRectTransform.DOSizeDelta(new Vector2(recruitedBoxSize, recruitedBoxSize), DurationFadeAndColor, false)).
                        Join(recruitedWrapLettersView.LetterRectTransform.DOSizeDelta(new Vector2(recruitedLetterSize, recruitedLetterSize), DurationFadeAndColor, false)).
                        Join(this.BoxLetterRecruited.BackgroundImage.DOColor(Colors[(int)State.TwoSucces], DurationFadeAndColor)).
                        Join(recruitedWrapLettersView.BackgroundImage.DOColor(Colors[(int)State.TwoSucces], DurationFadeAndColor)).
                        Join(OriolCanvasGroup.DOFade(1f, DurationFadeAndColor)).
                        Join(this.BoxLetterRecruited.OriolSmailBackground.DOColor(Colors[(int)State.SmailTwoSuccessOriol], DurationFadeAndColor)).
                        Insert(DurationFadeAndColor / 2f, this.BoxLetterRecruited.BoxLetterRectTransform.DOSizeDelta(new Vector2(boxSizeLarge, boxSizeLarge), DurationFadeAndColor, false).OnComplete(
                        delegate
                        {
                            // Runs when the kept tile reaches boxSizeLarge; the incoming tile
                            // never becomes BoxLetterRecruited, it only fades and returns to the
                            // pool.
                            recruitedWrapLettersView.Hide(() => UnitySingleton<PoolController>.Instance.BoxLettersPool.Push(recruitedWrapLettersView));
                        })).
                        Join(this.BoxLetterRecruited.LetterRectTransform.DOSizeDelta(new Vector2(letterSizeLarge, letterSizeLarge), DurationFadeAndColor, false)).
                        Append(this.BoxLetterRecruited.BoxLetterRectTransform.DOSizeDelta(new Vector2(boxSize, boxSize), DurationFadeAndColor, false)).
                        Join(this.BoxLetterRecruited.LetterRectTransform.DOSizeDelta(new Vector2(letterSize, letterSize), DurationFadeAndColor, false)).
                        Join(this.BoxLetterRecruited.BackgroundImage.DOColor(Colors[(int)(BoxLetterRectTransform.sizeDelta.x < Size ? State.SmailSuccesBackground : State.Succes)], DurationFadeAndColor)).
                        Join(this.BoxLetterRecruited.OriolSmailBackground.DOColor(Colors[(int)State.SmailSuccessOriolBackground], DurationFadeAndColor)).
                        Join(OriolCanvasGroup.DOFade(0f, DurationFadeAndColor)).
                        AppendCallback(() => OriolCanvasGroup.gameObject.SetActive(false));
                }
            }
            else
            {
                // Instant path: snaps the tile to this cell's position and current sizes,
                // reparents it, and leaves the text-or-sprite switch to that tile's next Update.
                this.BoxLetterRecruited = recruitedWrapLettersView;
                recruitedWrapLettersView.BoxLetterRectTransform.position = this.BoxLetterRectTransform.position;
                recruitedWrapLettersView.BoxLetterRectTransform.sizeDelta = new Vector2(boxSize, boxSize);
                recruitedWrapLettersView.LetterRectTransform.sizeDelta = new Vector2(letterSize, letterSize);
                recruitedWrapLettersView.BoxLetterRectTransform.SetParent(BoxLetterRectTransform);
                recruitedWrapLettersView.UpdateViewText = true;
            }
        }

        /// <summary>
        /// Each value's integer is an index into Colors, from Normal at 0 to SmailSuccesBackground
        /// at 9.
        /// </summary>
        public enum State
        {
            Normal,
            Hint,
            Succes,
            Failure,
            Extra,
            TwoSucces,
            SmailSuccessOriolBackground,
            SmailHintOriolBackground,
            SmailTwoSuccessOriol,
            SmailSuccesBackground
        }
    }
}
