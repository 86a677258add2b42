using System;
using System.Collections.Generic;
using System.Linq;
using MainApplication.Models.Singletons;
using UnityEngine;

namespace MainApplication.Models
{
    /// <summary>
    /// The dictionary of the current language, from Resources/Words/{language}: words separated by
    /// spaces or line breaks, in capitals; a word's id is its position, counted from 0.
    /// </summary>
    public class GameWords : Singleton<GameWords>
    {
        private readonly List<string> _words = new List<string>();

        private GameWords()
        {
        }

        public void LoadWords()
        {
            _words.Clear();
            var text = Resources.Load<TextAsset>("Words/" + Singleton<Prefs>.Instance.CurrentLanguage).text;
            _words.AddRange(text.Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public List<string> GetWords(List<int> ids)
        {
            return ids.Select(id => _words[id]).ToList();
        }

        /// <summary>
        /// The word's id, or -1 when the dictionary does not hold it.
        /// </summary>
        public int IndexWord(string word)
        {
            return _words.IndexOf(word);
        }

        /// <summary>
        /// The fewest letters that spell every one of the words: each letter as many times as the
        /// word that uses it most, e.g. TOP, POT, STOP give T, O, P, S.
        /// </summary>
        public List<char> CommonLetters(List<string> words)
        {
            var letters = new List<char>();
            foreach (var word in words)
            {
                var free = new List<char>(letters);
                foreach (var c in word)
                {
                    if (!free.Remove(c))
                        letters.Add(c);
                }
            }
            return letters;
        }
    }
}
