using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Game
{
    /// <summary>
    /// First level only: a finger slides over the platter letters of a word still to find, in
    /// a loop, until every word is found.
    /// </summary>
    public class TutorialPizzaLetters : MonoBehaviour
    {
        [Required] public RectTransform FingerRectTransform;
        public float StepTime = 0.5f;

        private readonly List<string> _words = new List<string>();
        private List<RectTransform> _places;
        private List<char> _letters;
        private Sequence _sequence;
        private bool _enable;

        /// <summary>
        /// Setting false hides the finger; Play shows it again.
        /// </summary>
        public bool Enable
        {
            get { return _enable; }
            set
            {
                _enable = value;
                if (value)
                    return;
                _sequence?.Kill();
                FingerRectTransform.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// places[i] is the platter tile of letters[i]; words already opened are left out.
        /// </summary>
        public void SetWordsAndPositionsLetters(List<string> words, List<RectTransform> places, List<char> letters,
            List<int> openedWords)
        {
            _words.Clear();
            _words.AddRange(words.Where((word, i) => !openedWords.Contains(i)));
            _places = places;
            _letters = letters;
        }

        public void Play()
        {
            Enable = false;
            if (_words.Count == 0)
                return;
            _enable = true;
            var used = new List<int>();
            var time = 0f;
            _sequence = DOTween.Sequence();
            foreach (var c in _words[0])
            {
                var index = Enumerable.Range(0, _letters.Count).First(i => _letters[i] == c && !used.Contains(i));
                used.Add(index);
                var place = _places[index];
                if (used.Count == 1)
                    _sequence.InsertCallback(0f, () => FingerRectTransform.position = place.position);
                else
                    _sequence.Insert(time, FingerRectTransform.DOMove(place.position, StepTime));
                time += StepTime;
            }
            _sequence.InsertCallback(time + StepTime, () => { }).SetLoops(-1);
            FingerRectTransform.gameObject.SetActive(true);
        }

        public void StopTutorial()
        {
            Enable = false;
            _words.Clear();
        }

        /// <summary>
        /// A found word: the finger moves on to the next one, or goes when none is left.
        /// </summary>
        public void RemoveWord(string word)
        {
            if (_words.Remove(word) && _enable)
                Play();
        }
    }
}
