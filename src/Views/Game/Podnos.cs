/*
 * Lays out a level's target words as a grid of pooled letter boxes, collects the letters the
 * player types into a separate row, and judges each typed word when that row is cleared. SetWords
 * sizes and places the grid. AddLitterRecruited and ClearLittersRecruited form the typing cycle,
 * while Hint and Skip reveal cells in the same flat letter list, where each word's letters follow
 * the previous word's letters. A typed word either fills its own cells, flies to the notebook as
 * an extra word, or triggers board feedback, and new finds can earn timed inscriptions.
 * Initialized must run before any method that plays a sound. Clear moves the current grid aside so
 * the next SetWords starts empty, and the old boxes go back to the pool once the panel shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.PizzaCooking;
using static MainApplication.Models.Sounds;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

namespace MainApplication.Views.Game
{
    public class Podnos : MonoBehaviour, IInitialized
    {
        // ReSharper disable InconsistentNaming
        [Required] public TablePanel TablePanel;
        [Required] public RectTransform RecruitedPanelRectTransform;
        [Required] public List<RectTransform> AdditionalsRectTransforms;

        /// <summary>
        /// Parallel to AdditionalsRectTransforms: the same index selects a fly-away panel and the
        /// group used to fade it.
        /// </summary>
        [Required] public List<CanvasGroup> AdditionalsCanvasGroups;

        // ReSharper restore InconsistentNaming
        [Required] public BoardWithRope BoardWithRope;
        [Required] public PoolController PoolController;
        [Required] public GameController GameController;
        [Required] public Alphabet Alphabet;

        [BoxGroup("Settings")] public float SpacingRecruited;
        [BoxGroup("Settings")] public float SpacingWidthTablePercent;
        [BoxGroup("Settings")] public float SpacingHeightTablePercent;
        [BoxGroup("Settings")] public float PreferableSize;
        /// <summary>
        /// Ascending word-count limits. The first entry at or above the level's word count gives
        /// the column count as its index plus one; past the last entry the count is the array
        /// length plus one.
        /// </summary>
        [BoxGroup("Settings")] public int[] NumberColumnsDependingOnWords;
        [BoxGroup("Settings")] public float PreferableSizeRecruited;
        /// <summary>
        /// Skip reveals letter by letter only when the level has at most this many words; with more
        /// words, each whole word appears at once.
        /// </summary>
        [BoxGroup("Settings")] public int MaxCountWordsSkipLetters;

        [Required, SceneObjectsOnly] public PepperView PepperView;
        [Required, SceneObjectsOnly] public Notebook Notebook;
        [Required, SceneObjectsOnly] public TutorialPizzaLetters TutorialPizzaLetters;
        [Required, SceneObjectsOnly] public TutorialHint TutorialHint;

        /// <summary>
        /// Delay step in seconds between reveals in Skip.
        /// </summary>
        public float TimeSkip;
        private List<string> _words;
        private int _maxLengthWords;
        private Pizza _pizza;
        private GameWords _gameWords;
        private float _spacingWidthTable;
        private float _spacingHeightTable;
        /// <summary>
        /// Horizontal gap kept between grid columns; it equals a letter size, either PreferableSize
        /// or the shrunk size.
        /// </summary>
        private float _barrier;
        /// <summary>
        /// Round-robin index into the additional panels, wrapped back to 0 when it reaches their
        /// count.
        /// </summary>
        private int _currentAdditionalIndex;
        /// <summary>
        /// With _foundWordDateTime, the reference time for inscriptions; SetWords sets both to the
        /// level start.
        /// </summary>
        private DateTime _startLevelDateTime;
        private DateTime _foundWordDateTime;
        private bool _noWordOpenedYet;
        /// <summary>
        /// True only when exactly one word has the maximum length; finding that word can earn a
        /// simple inscription.
        /// </summary>
        private bool _singleLongestWord;

        [Required, SceneObjectsOnly] public Inscriptions Inscriptions;
        [BoxGroup("Settings")] public int InscriptionSimpleSeconds;
        [BoxGroup("Settings")] public int InscriptionsEpicSeconds;
        [BoxGroup("Settings")] public int InscriptionsEpicPauseSeconds;
        [BoxGroup("Settings")] public int InscriptionsSimplePauseSeconds;
        [BoxGroup("Settings")] public int InscriptionBlunt;

        /// <summary>
        /// Set by SetWords and Hint; becomes true once no table letter still offers a hint.
        /// </summary>
        public bool BlockHintAndSkip { get; private set; }
        private readonly List<BoxLetter> _recruitedWrapLettersViews = new List<BoxLetter>();
        private readonly List<BoxLetter> _tableWrapLettersView = new List<BoxLetter>();
        /// <summary>
        /// Letters from the previous level, kept until ClearPrevious returns them to the pool.
        /// </summary>
        private readonly List<BoxLetter> _tablePreviousWrapLettersView = new List<BoxLetter>();
        private SoundsController _soundsController;
        private bool _soundCell;
        /// <summary>
        /// Last typed word that filled no new cell; typing the same word again triggers board
        /// feedback.
        /// </summary>
        private string _boardWithRopeNotWord;
        /// <summary>
        /// Fixed seed, so the letter-enter sounds follow the same sequence on every run.
        /// </summary>
        private readonly Random _random = new Random(3);
        private readonly List<SoundType> _soundsLetterEnter = new List<SoundType>()
        {
            SoundType.SfxLetterEnter1,
            SoundType.SfxLetterEnter2,
            SoundType.SfxLetterEnter3,
            SoundType.SfxLetterEnter4,
            SoundType.SfxLetterEnter5,
            SoundType.SfxLetterEnter6,
            SoundType.SfxLetterEnter7
        };

        /// <summary>
        /// Indices of opened target words, in the same form SetWords accepts as numbersWords.
        /// </summary>
        [HideInEditorMode] public readonly List<int> OpensWords = new List<int>();
        /// <summary>
        /// Flat letter indices opened by hints; they count across all words in order, as SetWords
        /// matches them.
        /// </summary>
        [HideInEditorMode] public readonly List<int> HintOpens = new List<int>();
        /// <summary>
        /// Flips on each short rejected word, so the length board shows on every second such
        /// attempt in a row.
        /// </summary>
        private bool _boardLenghtActivity;

        public void SetPizza(Pizza pizza)
        {
            _pizza = pizza;
        }

        /// <summary>
        /// Очищаем предыдущие прислоенные элементы
        /// </summary>
        private void ClearPrevious()
        {
            // Runs as the callback of TablePanel.ShowPanel, so the old grid is pooled only after
            // the new panel is shown.
            if (_tablePreviousWrapLettersView.Count > 0)
            {
                foreach (var letter in _tablePreviousWrapLettersView)
                {
                    PoolController.BoxLettersPool.Push(letter);
                }

                _tablePreviousWrapLettersView.Clear();
            }
        }

        public void Back()
        {
            ClearPrevious();
        }

        public void SetWords(List<string> words, List<int> hintOpens = null, List<int> numbersWords = null)
        {
            // Both times start at the level start, so the first find's pause check measures from
            // the start as well.
            _startLevelDateTime = DateTime.Now;
            _foundWordDateTime = DateTime.Now;
            _noWordOpenedYet = true;
            _words = words;
            _maxLengthWords = _words.Max(word => word.Length);
            // Example: lengths 3, 5, 5 give max 5 and a count of 2, so no single longest word.
            _singleLongestWord = _words.Count(word => word.Length == _maxLengthWords) == 1;
            var countColumn = CountColumn();
            var maxLength = MaxLength(countColumn);
            _barrier = PreferableSize;
            // Start from the preferred size; the steps below shrink size and spacing only if the
            // grid does not fit.
            _spacingWidthTable = PreferableSize * SpacingWidthTablePercent;
            _spacingHeightTable = PreferableSize * SpacingHeightTablePercent;
            // Horizontal spacing is the gaps between maxLength letters plus, for each column
            // boundary, a barrier and two spacings. Example: size 100, percent 0.1, maxLength 10,
            // 2 columns gives 9*10 + 100 + 20 = 210, so the required width is 1210.
            var spacingDistanceWidth = (maxLength - 1) * _spacingWidthTable + (countColumn - 1) * PreferableSize +
                                       (countColumn - 1) * _spacingWidthTable * 2;
            var requiredWidth = maxLength * PreferableSize + spacingDistanceWidth;

            float size;
            var currentPanelElementsRectTransform = TablePanel.CurrentPanelElementsRectTransform;
            var panelWidth = currentPanelElementsRectTransform.rect.width;
            var panelHeight = currentPanelElementsRectTransform.rect.height;
            if (requiredWidth <= panelWidth)
            {
                size = PreferableSize;
            }
            else
            {
                // Shrinks to fit by splitting the panel width into a spacing share and letter
                // cells over maxLength + countColumn slots. Example: panel width 1000, percent
                // 0.1, 10 + 2 slots gives spacing 8.33 and size 75.
                var allSpacing = panelWidth * SpacingWidthTablePercent;
                _spacingWidthTable = allSpacing / (maxLength + countColumn);
                size = (panelWidth - allSpacing) / (maxLength + countColumn);
                _barrier = size;
                spacingDistanceWidth = (maxLength - 1) * _spacingWidthTable + (countColumn - 1) * _barrier +
                                       (countColumn - 1) * _spacingWidthTable * 2;
                requiredWidth = maxLength * size + spacingDistanceWidth;
            }

            var maxLengthColumn = MaxLengthColumn(countColumn);
            // Spreads the leftover height between rows, capped below at the size-based percentage.
            _spacingHeightTable = (panelHeight - maxLengthColumn * size) / maxLengthColumn - 1;
            if (_spacingHeightTable > size * SpacingHeightTablePercent)
            {
                _spacingHeightTable = size * SpacingHeightTablePercent;
            }

            var spacingDistanceHeight = (maxLengthColumn - 1) * _spacingHeightTable;
            var requiredHeight = maxLengthColumn * size + spacingDistanceHeight;
            // If the rows still overflow, height decides the size. The percentage of the panel
            // height becomes the total row spacing, and the required width is recomputed with the
            // new size.
            if (requiredHeight > panelHeight)
            {
                spacingDistanceHeight = panelHeight * SpacingHeightTablePercent;
                _spacingHeightTable = spacingDistanceHeight / (maxLengthColumn - 1);
                size = (panelHeight - spacingDistanceHeight) / maxLengthColumn;
                requiredHeight = maxLengthColumn * size + spacingDistanceHeight;
                requiredWidth = maxLength * size + spacingDistanceWidth;
            }

            BlockHintAndSkip = false;
            // Both lists are appended, not replaced, so Clear must have emptied them before a new
            // level.
            if (numbersWords != null)
                OpensWords.AddRange(numbersWords);
            if (hintOpens != null)
                HintOpens.AddRange(hintOpens);
            // Positions come in word order, so the running iter index lines up with the letters
            // created below.
            var positions = PositionsWrapsLitters(countColumn, maxLengthColumn, size, requiredHeight, requiredWidth);
            var iter = 0;
            var wordIndex = 0;
            var numbersWordIndex = 0;
            var globalLetterIndex = 0;
            var hintIndex = 0;
            for (var i = 0; i < _words.Count; i++)
            {
                var openWord = false;
                // numbersWords is read with a forward cursor against the word index, so it must be
                // sorted ascending.
                if (numbersWords != null && numbersWords.Count > numbersWordIndex && numbersWords[numbersWordIndex] == i)
                {
                    numbersWordIndex++;
                    openWord = true;
                }

                var word = words[i];
                var chars = word.ToCharArray();
                for (int j = 0; j < chars.Length; j++)
                {
                    // ставим буквы
                    var letterChar = word[j];
                    // Each grid cell is a pooled box; FirstLetter marks word starts, which Skip,
                    // Hint and ClearLittersRecruited rely on.
                    var letter = PoolController.BoxLettersPool.Pop();
                    letter.Character = letterChar;
                    letter.SetChar(letterChar);
                    
                    letter.SetSprite(Alphabet.ReturnSpriteRus(letterChar));
                    letter.BoxLetterRectTransform.SetParent(currentPanelElementsRectTransform);
                    letter.SizeDelta = new Vector2(size, size);
                    if (j == 0)
                    {
                        letter.FirstLetter = true;
                    }

                    // Letters beyond the computed positions keep whatever position the pooled box
                    // already had.
                    if (iter < positions.Count)
                    {
                        letter.BoxLetterRectTransform.anchoredPosition = positions[iter];
                        iter++;
                    }

                    // An already-opened word gets a second pooled box placed into each cell, and
                    // the level no longer counts as having no find.
                    if (openWord)
                    {
                        var letterPrefabCharacter = PoolController.BoxLettersPool.Pop();
                        letterPrefabCharacter.Character = letterChar;
                        letterPrefabCharacter.SetChar(letterChar);
                        letterPrefabCharacter.SetSprite(Alphabet.ReturnSpriteRus(letterChar));
                        letterPrefabCharacter.ShowSucces(false);
                        letter.SetBoxLetter(letterPrefabCharacter, false, null);
                        _noWordOpenedYet = false;
                    }

                    // Same forward-cursor rule as numbersWords: hintOpens must be ascending global
                    // letter indices.
                    if (HintOpens.Count > hintIndex && HintOpens[hintIndex] == globalLetterIndex)
                    {
                        hintIndex++;
                        letter.ShowHint(false);
                    }

                    _tableWrapLettersView.Add(letter);
                    globalLetterIndex++;
                }
            }

            // As after a hint: blocked only when no letter is left to open.
            BlockHintAndSkip = !StateButtonHint();
            TablePanel.ShowPanel(ClearPrevious);
        }

        /// <summary>
        /// Пропуск уровня
        /// </summary>
        public void Skip(Action finishSckip = null)
        {
            _soundsController.Play(SoundType.BSkip);
            var time = 0f;
            // Word count equals the number of first letters.
            var letterByLetter = _tableWrapLettersView.FindAll(letter => letter.FirstLetter).Count <=
                                 MaxCountWordsSkipLetters;
            foreach (var letter in _tableWrapLettersView)
            {
                if (letter.LetterShow)
                    continue;
                // Each word start adds one step and each revealed letter adds another in
                // letter-by-letter mode. Example: TimeSkip 0.1 and two hidden words CAT and DOG
                // reveal at 0.1, 0.2, 0.3, 0.5, 0.6 and 0.7, so the pizza and the finish callback
                // use 0.8. Shown letters add nothing, even a shown first letter.
                if (letter.FirstLetter)
                {
                    time += TimeSkip;
                }

                DOTween.Sequence().InsertCallback(time, () => { letter.ShowSucces(true); });
                if (letterByLetter)
                {
                    time += TimeSkip;
                }
            }

            _pizza.Skip(time);
            DOTween.Sequence().InsertCallback(time, () => { finishSckip?.Invoke(); });
        }

        /// <summary>
        /// True while any table letter still has a hint available.
        /// </summary>
        public bool StateButtonHint()
        {
            return _tableWrapLettersView.FindAll((p) => p.Hint).Count > 0;
        }

        public void Hint()
        {
            _soundsController.Play(SoundType.BHint);
            var hintShown = false;
            // The outer loop is the letter position, so each word's first letter is hinted before
            // any second letter.
            for (var letterOffset = 0; letterOffset < _maxLengthWords; letterOffset++)
            for (var wordStart = 0; wordStart < _tableWrapLettersView.Count; wordStart++)
            {
                if (!_tableWrapLettersView[wordStart].FirstLetter) continue;
                var letterIndex = wordStart + letterOffset;
                if (letterIndex >= _tableWrapLettersView.Count || !_tableWrapLettersView[letterIndex].Hint) continue;
                // Opens exactly one letter; finding a second candidate returns early, so the block
                // below is reached only when the opened letter was the last candidate or none
                // existed.
                if (hintShown)
                    return;
                _soundsController.Play(SoundType.SfxHint);
                _tableWrapLettersView[letterIndex].ShowHint(true);
                HintOpens.Add(letterIndex);
                hintShown = true;
            }

            BlockHintAndSkip = true;
        }

        private List<Vector2> PositionsWrapsLitters(
            int countColumn, int maxLengthColumn, float size, float requiredHeight, float requiredWidth)
        {
            var positionsWrapsLitters = new List<Vector2>();
            float rowY;
            var nextColumnX = 0.0f;
            // Offsets centre the grid on the panel. X grows rightward from the left edge, and Y
            // starts at the top and goes down by one row pitch per word.
            var centerOffsetX = requiredWidth / 2f - size / 2f;
            var centerOffsetY = requiredHeight / 2f - size / 2f;
            for (var column = 0; column < countColumn; ++column)
            {
                rowY = 0.0f;
                var columnX = nextColumnX;
                for (var row = 0; row < maxLengthColumn; ++row)
                {
                    var letterX = columnX;

                    // Words fill the grid column by column, so word index = column * rows + row;
                    // the method stops once the words run out.
                    if (column * maxLengthColumn + row >= _words.Count)
                        return positionsWrapsLitters;
                    for (var letterIndex = 0; letterIndex < _words[column * maxLengthColumn + row].Length; ++letterIndex)
                    {
                        positionsWrapsLitters.Add(new Vector2(letterX - centerOffsetX, rowY + centerOffsetY));
                        letterX += size + _spacingWidthTable;
                    }

                    // The next column starts after the widest word of this column.
                    if (letterX > nextColumnX)
                        nextColumnX = letterX;
                    rowY -= size + _spacingHeightTable;
                }

                nextColumnX += _barrier + _spacingWidthTable * 2f;
            }

            return positionsWrapsLitters;
        }

        private int MaxLength(int countColumn)
        {
            var maxLength = 0;
            if (countColumn == 1)
            {
                // The appended 0 gives Max a value even when the sequence is empty.
                maxLength = _words.Select(word => word.Length)
                    .Concat(new int[1]
                        {
                            maxLength
                        })
                    .Max();
            }
            else
            {
                // Column-major split, the same one PositionsWrapsLitters uses. Example: 7 words in
                // 2 columns gives 4 rows; the longest of words 0 to 3 plus the longest of words 4
                // to 6 is the grid width in letters.
                var fullColumnWords = _words.Count / countColumn;
                var remainingWords = _words.Count % countColumn;
                var wordsInColumn = remainingWords == 0 ? fullColumnWords : fullColumnWords + 1;

                var wordIndex = 0;
                for (var column = 0; column < countColumn; ++column)
                {
                    var columnLength = 0;
                    for (var row = 0; row < wordsInColumn; ++row)
                    {
                        if (wordIndex < _words.Count && columnLength < _words[wordIndex].Length)
                            columnLength = _words[wordIndex].Length;
                        ++wordIndex;
                    }

                    maxLength += columnLength;
                }
            }

            return maxLength;
        }

        private int MaxLengthColumn(int countColumn)
        {
            // Rows = words divided by columns, rounded up; for example, 7 words in 3 columns gives
            // 3 rows.
            var wordsInColumn = _words.Count / countColumn;
            wordsInColumn += _words.Count % countColumn > 0 ? 1 : 0;
            return wordsInColumn;
        }

        private int CountColumn()
        {
            // Example: limits [4, 8] give 1 column for up to 4 words, 2 columns for 5 to 8 words,
            // and 3 columns above 8.
            var countColumn = NumberColumnsDependingOnWords.Length + 1;
            for (int index = 0; index < NumberColumnsDependingOnWords.Length; index++)
            {
                if (_words.Count <= NumberColumnsDependingOnWords[index])
                {
                    countColumn = index + 1;
                    break;
                }
            }

            return countColumn;
        }

        public void AddLitterRecruited(char letter)
        {
            // Picks one of the seven enter sounds, then re-lays out the whole typed row.
            _soundsController.Play(_soundsLetterEnter[_random.Next(0, _soundsLetterEnter.Count)]);
            var boxLetter = PoolController.BoxLettersPool.Pop();
            boxLetter.BoxLetterRectTransform.SetParent(RecruitedPanelRectTransform);
            boxLetter.Character = letter;
            boxLetter.ShowNoraml(true);
            boxLetter.SetChar(letter);
            boxLetter.SetSprite(Alphabet.ReturnSpriteRus(letter));
            _recruitedWrapLettersViews.Add(boxLetter);


            UpdateRecruitedPanel();
        }

        public void ClearLittersRecruited()
        {
            // An empty typed row is ignored.
            if (_recruitedWrapLettersViews.Count == 0)
            {
                return;
            }

            var stringBuilder = new StringBuilder();
            foreach (var boxLetter in _recruitedWrapLettersViews)
            {
                stringBuilder.Append(boxLetter.Character);
            }

            var word = stringBuilder.ToString();
            // A target word. IndexOf takes the first match, and its cells start at the summed
            // length of the words before it.
            if (_words.Contains(word))
            {
                _boardLenghtActivity = false;
                var index = _words.IndexOf(word);
                if (!OpensWords.Contains(index))
                {
                    OpensWords.Add(index);
                }

                int countChar = 0;
                for (var i = 0; i < index; i++)
                {
                    countChar += _words[i].Length;
                }

                // If the word's first cell is still empty and at least two words remain unopened
                // by the pizza count, the pizza advances one step.
                if (countChar < _tableWrapLettersView.Count &&
                    _tableWrapLettersView[countChar].BoxLetterRecruited == null && _pizza.CountOpen + 1 < _words.Count)
                {
                    _pizza.NextOpen(null);
                }

                var flagShowNoRecruitedLetter = false;
                _soundCell = true;
                var cellIndex = countChar;
                var recruitedIndex = 0;
                while (cellIndex < countChar + word.Length)
                {
                    if (cellIndex < _tableWrapLettersView.Count)
                    {
                        // Only cells that are still empty mark a real find; the typed boxes are
                        // handed to the cells in either case.
                        if (_tableWrapLettersView[cellIndex].BoxLetterRecruited == null)
                        {
                            _recruitedWrapLettersViews[recruitedIndex].ShowSucces(true);
                            flagShowNoRecruitedLetter = true;
                        }

                        // The cell sound stays armed only if the word's first cell was empty, and
                        // the shared flag lets it play once for the whole word.
                        if (!flagShowNoRecruitedLetter)
                            _soundCell = false;
                        _tableWrapLettersView[cellIndex].SetBoxLetter(_recruitedWrapLettersViews[recruitedIndex], true, () =>
                        {
                            if (_soundCell)
                            {
                                _soundCell = false;
                                _soundsController.Play(SoundType.SfxWordCell);
                            }
                        });
                    }

                    ++cellIndex;
                    ++recruitedIndex;
                }

                // A fully opened word that is typed again plays the fail sound and reaches the
                // repeat checks below.
                _soundsController.Play(flagShowNoRecruitedLetter
                    ? SoundType.SfxShowLetterSuccesWord
                    : SoundType.SfxShowLetterFailWord);
                if (flagShowNoRecruitedLetter)
                {
                    TutorialHint.Reset();
                    var validateTasks = true;
                    // The first find of a level is timed from the level start: over
                    // InscriptionsEpicSeconds earns epic, over InscriptionSimpleSeconds earns
                    // simple.
                    if (_noWordOpenedYet)
                    {
                        var totalSeconds = (DateTime.Now - _startLevelDateTime).TotalSeconds;
                        if (totalSeconds > InscriptionsEpicSeconds)
                        {
                            Inscriptions.ShowInscription(Inscription.TypeInscription.Epic);
                            validateTasks = false;
                        }
                        else if (totalSeconds > InscriptionSimpleSeconds)
                        {
                            Inscriptions.ShowInscription(Inscription.TypeInscription.Simple);
                            validateTasks = false;
                        }
                    }

                    // Otherwise the pause since the last find decides. Example: with epic 2,
                    // simple 5 and blunt 30, finds after 1.5 s are epic, after 4 s or 40 s are
                    // simple, and after 10 s earn nothing unless the word is the single longest
                    // one.
                    if (validateTasks)
                    {
                        var totalSeconds = (DateTime.Now - _foundWordDateTime).TotalSeconds;
                        if (totalSeconds <=
                            InscriptionsEpicPauseSeconds)
                        {
                            Inscriptions.ShowInscription(Inscription.TypeInscription.Epic);
                            validateTasks = false;
                        }
                        else if (totalSeconds <= InscriptionsSimplePauseSeconds ||
                                 totalSeconds >= InscriptionBlunt)
                        {
                            Inscriptions.ShowInscription(Inscription.TypeInscription.Simple);
                            validateTasks = false;
                        }

                        if (validateTasks && _singleLongestWord &&
                            word.Length == _maxLengthWords)
                        {
                            Inscriptions.ShowInscription(Inscription.TypeInscription.Simple);
                        }
                    }

                    _foundWordDateTime = DateTime.Now;
                    _noWordOpenedYet = false;

                    TutorialPizzaLetters.RemoveWord(word);
                }
                else if (!String.IsNullOrEmpty(_boardWithRopeNotWord) && _boardWithRopeNotWord.Equals(word))
                {
                    BoardWithRope.ShowFound(word);
                }
                else
                {
                    _boardWithRopeNotWord = word;
                }

                // The typed boxes now belong to the table cells, so the list is only emptied.
                _recruitedWrapLettersViews.Clear();
                // The level ends only when every table letter has a successful response; the pizza
                // then advances before continue and skip become active.
                if (_tableWrapLettersView.Any(wrapLetters => wrapLetters.SuccessfulResponse == false))
                    return;
                GameController.SuccesGame(() => { _pizza.NextOpen(() => { GameController.ActivityContinueSkip(); }); });
            }
            else
            {
                var indexWord = _gameWords.IndexWord(word);
                var openWord = false;
                // Words of 2 letters or fewer, words missing from the game dictionary and words
                // already in the notebook are not counted as extras.
                if (word.Length > 2 && indexWord > -1)
                {
                    openWord = !Notebook.Contains(indexWord);
                }

                if (openWord)
                {
                    _boardLenghtActivity = false;
                    BoardWithRope.ShowExtra();
                    // The copy keeps the boxes for the animation callback after the typed list is
                    // cleared.
                    var copyRecruitedWrapLettersViews = new List<BoxLetter>(_recruitedWrapLettersViews);
                    _recruitedWrapLettersViews.Clear();
                    if (_currentAdditionalIndex == AdditionalsRectTransforms.Count)
                    {
                        _currentAdditionalIndex = 0;
                    }

                    var currentAdditional = _currentAdditionalIndex;
                    _currentAdditionalIndex++;

                    var additional = AdditionalsRectTransforms[currentAdditional];
                    additional.gameObject.SetActive(true);
                    AdditionalsCanvasGroups[currentAdditional].alpha = 1;
                    additional.anchoredPosition = new Vector2(0f, 11);
                    additional.localScale = Vector3.one;
                    additional.sizeDelta = RecruitedPanelRectTransform.sizeDelta;

                    foreach (var boxLetter in copyRecruitedWrapLettersViews)
                    {
                        boxLetter.BoxLetterRectTransform.SetParent(additional);
                        boxLetter.ShowExtra();
                    }

                    PepperView.Play((type) => GameController.PlaySpicesShow(type));

                    _soundsController.Play(SoundType.SfxExtraWordToBar);

                    // Over 0.7 s the panel moves to the notebook and shrinks to 20%. The fade
                    // starts at 0.5 s and lasts 0.2 s, so it ends with the move; then the word is
                    // recorded and the boxes are pooled.
                    DOTween.Sequence().Append(additional.DOMove(Notebook.NotebookRectTransform.position, 0.7f))
                        .Join(additional.DOScale(Vector3.one * 0.2f, 0.7f))
                        .Insert(0.5f, AdditionalsCanvasGroups[currentAdditional].DOFade(0f, 0.2f))
                        .AppendCallback(() =>
                        {
                            Notebook.AccidentallyTyped(indexWord);
                            foreach (var boxLetter in copyRecruitedWrapLettersViews)
                                PoolController.BoxLettersPool.Push(boxLetter);
                            additional.gameObject.SetActive(false);
                        });
                }
                else
                {
                    var contains = Notebook.Contains(indexWord);
                    // A long word, judged by the tutorial or normal threshold, typed twice in a
                    // row shows the rope board.
                    if ((!GameController.TutoralLongerLevelsActivity &&
                         word.Length > BoardWithRope.LongerLetters ||
                         GameController.TutoralLongerLevelsActivity &&
                         word.Length > BoardWithRope.LongerTutorialLevel) &&
                        !String.IsNullOrEmpty(_boardWithRopeNotWord) && _boardWithRopeNotWord.Equals(word))
                    {
                        _boardLenghtActivity = false;
                        BoardWithRope.ShowWithRope(word);
                    }
                    else if ((!GameController.TutoralLongerLevelsActivity &&
                              word.Length <= BoardWithRope.LongerLetters ||
                              GameController.TutoralLongerLevelsActivity &&
                              word.Length <= BoardWithRope.LongerTutorialLevel) && !contains)
                    {
                        // Short words not yet in the notebook alternate this flag, so every second
                        // such attempt shows the length board.
                        if (_boardLenghtActivity)
                        {
                            _boardLenghtActivity = false;
                            BoardWithRope.ShowLength(GameController.TutoralLongerLevelsActivity);
                        }
                        else
                        {
                            _boardLenghtActivity = true;
                        }
                    }
                    else
                    {
                        _boardLenghtActivity = false;
                    }

                    if (contains)
                    {
                        BoardWithRope.ShowFound(word);
                    }

                    // Remembers every rejected word so an identical next attempt can be detected.
                    _boardWithRopeNotWord = word;

                    if (!contains)
                    {
                        _soundsController.Play(SoundType.SfxLetterEnterBreak);
                    }

                    foreach (var boxLetter in _recruitedWrapLettersViews)
                    {
                        if (contains)
                        {
                            boxLetter.ShowTwoSucces();
                        }
                        else
                        {
                            boxLetter.ShowFailure();
                        }

                        // Each box is hidden after 0.3 s and pooled only when its hide completes.
                        DOTween.Sequence().InsertCallback(0.3f, () =>
                        {
                            boxLetter.Hide(() => { PoolController.BoxLettersPool.Push(boxLetter); });
                        });
                    }

                    if (!contains)
                    {
                        TutorialHint.PlayTutorial();
                    }

                    _recruitedWrapLettersViews.Clear();
                }
            }
        }

        private void UpdateRecruitedPanel()
        {
            // Example: 5 letters at size 80 with spacing 10 need 440. In a 300-wide panel the size
            // becomes (300 - 40) / 5 = 52, and the centred letters run from x = -124 to 124.
            var width = _recruitedWrapLettersViews.Count * PreferableSizeRecruited +
                        (_recruitedWrapLettersViews.Count - 1) * SpacingRecruited;
            float size;
            if (width <= RecruitedPanelRectTransform.rect.width)
            {
                size = PreferableSizeRecruited;
            }
            else
            {
                size = (RecruitedPanelRectTransform.rect.width - (_recruitedWrapLettersViews.Count - 1) * SpacingRecruited) /
                       _recruitedWrapLettersViews.Count;
                width = _recruitedWrapLettersViews.Count * size + (_recruitedWrapLettersViews.Count - 1) * SpacingRecruited;
            }

            var x = 0.0f;
            var centerOffsetX = width / 2.0f - size / 2.0f;
            foreach (var boxLetter in _recruitedWrapLettersViews)
            {
                boxLetter.SizeDelta = new Vector2(size, size);
                boxLetter.BoxLetterRectTransform.anchoredPosition = new Vector2(x - centerOffsetX, 0.0f);
                x += size + SpacingRecruited;
            }
        }

        public void Clear()
        {
            // Pooling is deferred: the grid moves to the previous list, which ClearPrevious
            // empties after the next panel shows.
            _tablePreviousWrapLettersView.AddRange(_tableWrapLettersView);
            _tableWrapLettersView.Clear();
            OpensWords.Clear();
            HintOpens.Clear();
        }

        public void Initialized()
        {
            // Caches the shared dictionary and sound controller used by the typing, hint and skip
            // methods.
            _gameWords = Singleton<GameWords>.Instance;
            _soundsController = UnitySingleton<SoundsController>.Instance;
        }
    }
}
