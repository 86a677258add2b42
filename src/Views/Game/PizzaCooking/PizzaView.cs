/*
 * Builds and animates one pizza made of a fixed base, a sauce and pooled topping components, plus
 * pooled spice sprites, and turns the spices into a string and back. The call order is SetPizza,
 * then CreatePizza to fill components from the formula's descriptions, then UpdatePizza each time
 * _pizza.CountOpen grows, Cooking to swap in cooked sprites, and Clear to return pooled objects
 * and reset. Topping placement takes its random draws from the pizza's own generator and spaces
 * each kind against its own position list, while sound and spice picks use the view's separate
 * generators. DOTween sequences that reveal components are targeted at this view, so Clear can
 * kill all of them, including ones no longer held in a field.
 */
using DG.Tweening;
using Facebook.Unity;
using MainApplication.Controllers;
using MainApplication.Models.PizzaCooking;
using static MainApplication.Models.Sounds;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace MainApplication.Views.Game.PizzaCooking
{
    /// <summary>
    /// Пицца
    /// </summary>
    public class PizzaView : MonoBehaviour
    {
        /// <summary>
        /// Компоненты пиццы
        /// </summary>
        private readonly List<ComponentPizza> _components = new List<ComponentPizza>();
        /// <summary>
        /// Коллекция RectTransform для размещения приправ
        /// </summary>
        private readonly List<Spice> _spices = new List<Spice>();

        /// <summary>
        /// RectTransform для соединения компонентов пиццы
        /// </summary>
        [Required]
        public RectTransform PizzaRectTransform;
        /// <summary>
        /// Компоненты пиццы
        /// </summary>
        [Required]
        [SceneObjectsOnly]
        public ComponentsPizza ComponentsPizza;
        /// <summary>
        /// Контроллер пула объектов
        /// </summary>
        [Required]
        [SceneObjectsOnly]
        public PoolController PoolController;
        /// <summary>
        /// Компонент основы пиццы
        /// </summary>
        [Required]
        [SceneObjectsOnly]
        public ComponentPizza Basic;
        /// <summary>
        /// Компонент соуса пиццы
        /// </summary>
        [Required]
        [SceneObjectsOnly]
        public ComponentPizza Sauce;
        /// <summary>
        /// RectTransform для элементов пиццы
        /// </summary>
        [Required]
        [SceneObjectsOnly]
        public RectTransform ElementsRectTransform;
        /// <summary>
        /// Пар
        /// </summary>
        [Required]
        [SceneObjectsOnly]
        public ParticleSystem Steam;
        /// <summary>
        /// Блюдо для игры
        /// </summary>
        [Required]
        public RectTransform GamePlatterRectTransform;
        /// <summary>
        /// Позиция для Anchor на блюде
        /// </summary>
        public Vector2 GameAnchoredPosition;
        /// <summary>
        /// Задержка отображения элемента
        /// </summary>
        public float DelayShowElement;

        /// <summary>
        /// Пицца
        /// </summary>
        private Pizza _pizza;
        /// <summary>
        /// Последовательность анимаций
        /// </summary>
        private Sequence _sequence;
        /// <summary>
        /// Последовательность анимаций для выполнения функции
        /// </summary>
        private Sequence _sequenceCallback;
        /// <summary>
        /// Генератор случайных чисел
        /// </summary>
        private System.Random _random;
        /// <summary>
        /// Генератор случайных чисел для перца
        /// </summary>
        private System.Random _randomPepperView;
        /// <summary>
        /// Контроллер звуков
        /// </summary>
        private SoundsController _soundsController;

        /// <summary>
        /// Позиции для выкладки начинки типа Плоть
        /// </summary>
        private readonly List<Vector2> _positionsFlesh   = new List<Vector2>();
        /// <summary>
        /// Позиции для выкладки начинки типа Заправка
        /// </summary>
        private readonly List<Vector2> _positionsProduce = new List<Vector2>();
        /// <summary>
        /// Позиции для выкладки начинки типа Сыр
        /// </summary>
        private readonly List<Vector2> _positionsCheese  = new List<Vector2>();
        /// <summary>
        /// Позиции для выкладки начинки типа Пряная травка
        /// </summary>
        private readonly List<Vector2> _positionsHerb    = new List<Vector2>();
        /// <summary>
        /// Список звуков сыра
        /// </summary>
        private readonly List<SoundType> _soundsCheese    = new List<SoundType>
        {
            SoundType.SfxFillCheese1,
            SoundType.SfxFillCheese2,
            SoundType.SfxFillCheese3,
            SoundType.SfxFillCheese4,
            SoundType.SfxFillCheese5
        };
        /// <summary>
        /// Список звуков зелени
        /// </summary>
        private readonly List<SoundType> _soundsGreens   = new List<SoundType>
        {
            SoundType.SfxFillGreens1,
            SoundType.SfxFillGreens2,
            SoundType.SfxFillGreens3,
            SoundType.SfxFillGreens4,
            SoundType.SfxFillGreens5
        };
        /// <summary>
        /// Список звуков мяса
        /// </summary>
        private readonly List<SoundType> _soundsMeat     = new List<SoundType>
        {
            SoundType.SfxFillMeat1,
            SoundType.SfxFillMeat2,
            SoundType.SfxFillMeat3,
            SoundType.SfxFillMeat4,
            SoundType.SfxFillMeat5
        };
        /// <summary>
        /// Список звуков соуса
        /// </summary>
        private readonly List<SoundType> _soundsSause    = new List<SoundType>
        {
            SoundType.SfxFillSause1,
            SoundType.SfxFillSause2,
            SoundType.SfxFillSause3,
            SoundType.SfxFillSause4,
            SoundType.SfxFillSause5
        };
        /// <summary>
        /// Список звуков овощей
        /// </summary>
        private readonly List<SoundType> _soundsVegetable= new List<SoundType>
        {
            SoundType.SfxFillVegetable1,
            SoundType.SfxFillVegetable2,
            SoundType.SfxFillVegetable3,
            SoundType.SfxFillVegetable4,
            SoundType.SfxFillVegetable5
        };

        /// <summary>
        /// Создает данные и ссылки
        /// </summary>
        private void Awake()
        {
            // Separate generators pick sounds and spice scatter, so neither consumes draws from
            // _pizza.RandomPizza, which alone drives topping positions and angles.
            _random          = new System.Random((int)Utilities.TotalSeconds(DateTime.Now));
            _randomPepperView= new System.Random((int)Utilities.TotalSeconds(DateTime.Now));
            // Cached once here; SoundPlay uses it for every fill sound.
            _soundsController= UnitySingleton<SoundsController>.Instance;
        }
        /// <summary>
        /// Установить пиццу
        /// </summary>
        /// <param name="pizza">Пицца</param>
        public void SetPizza(Pizza pizza)
        {
            // Must come before CreatePizza, UpdatePizza and Skip, which all read _pizza.
            _pizza          = pizza;
        }
        /// <summary>
        /// Воспроизвести звук
        /// </summary>
        /// <param name="componentType">Тип компонента</param>
        private void SoundPlay(ComponentsPizza.Components componentType)
        {
            // Each listed component type has five variants; any other type leaves sounds null and
            // plays nothing.
            List<SoundType> sounds = null;
            switch (componentType)
            {
                case ComponentsPizza.Components.Produce:
                    sounds = _soundsVegetable;
                    break;
                case ComponentsPizza.Components.Cheese:
                    sounds = _soundsCheese;
                    break;
                case ComponentsPizza.Components.FragrantHerb:
                    sounds = _soundsGreens;
                    break;
                case ComponentsPizza.Components.Sauces:
                    sounds = _soundsSause;
                    break;
                case ComponentsPizza.Components.Flesh:
                    sounds = _soundsMeat;
                    break;
            }
            if (sounds != null)
            {
                // The upper bound of Next is exclusive, so any of the five can play.
                _soundsController.Play(sounds[_random.Next(0, sounds.Count)]);
            }
        }
        /// <summary>
        /// Загрузить приправы
        /// </summary>
        /// <param name="spices">Данные для загрузки (IdWord!TypeSpice!PositionX!PositionY;...)</param>
        public void LoadSpices(string spices)
        {
            // Null or empty input adds no spices.
            if (string.IsNullOrEmpty(spices))
            {
                return;
            }
            var parts = spices.Split(';');
            foreach (var part in parts)
            {
                // Each entry holds the id, the spice type name, x and y, for example 7, a type
                // name, 12.3 and -40.1; an entry with fewer than four fields or an unparsable
                // number throws.
                var data          = part.Split('!');
                var idWord        = int.Parse(data[0]);
                // Looks for the last active topping with this id; if there is none, the sauce and
                // then the base are tried with the same id, and an entry matching nothing is
                // skipped.
                var component     = _components.FindLast(c => c.Activity && c.IdWord == idWord);
                RectTransform parent;
                bool first;
                if (component == null)
                {
                    if (Sauce.Activity && Sauce.IdWord == idWord)
                    {
                        component = Sauce;
                    }
                    else
                    {
                        if (Basic.Activity && Basic.IdWord == idWord)
                        {
                            component = Basic;
                        }
                    }
                    if (component == null)
                    {
                        continue;
                    }
                    // Spices on the base or sauce become children of that component.
                    parent      = component.ComponentRectTransform;
                    first       = true;
                }
                else
                {
                    // Spices on a topping sit beside the toppings in ElementsRectTransform rather
                    // than inside the topping.
                    parent      = ElementsRectTransform;
                    first       = false;
                }
                var spice       = PoolController.SpicesPool.Pop();
                spice.SpiceRectTransform.SetParent(parent);
                if (first)
                {
                    // As the first child, it draws before anything else under that component.
                    spice.SpiceRectTransform.SetAsFirstSibling();
                }
                else
                {
                    // Placed directly after its topping, so it draws above that topping but
                    // beneath toppings later in the hierarchy.
                    spice.SpiceRectTransform.SetSiblingIndex(component.ComponentRectTransform.GetSiblingIndex() + 1);
                }
                // Parsed with the current culture, as ToStringSpices writes them; the values are
                // anchored positions relative to the parent chosen above.
                spice.SpiceRectTransform.anchoredPosition = new Vector2(float.Parse(data[2]), float.Parse(data[3]));
                spice.IdWord    = component.IdWord;
                // Parses the enum by name, the form ToStringSpices writes; an unknown name throws.
                spice.ShowSpice((PepperView.TypeSpice)Enum.Parse(typeof(PepperView.TypeSpice), data[1]));
                _spices.Add(spice);
            }
        }
        /// <summary>
        /// Превратить спец приправ в строку
        /// </summary>
        /// <returns></returns>
        public string ToStringSpices()
        {
            var result = new StringBuilder();
            foreach (var spice in _spices)
            {
                if (result.Length > 0)
                {
                    result.Append(";");
                }
                // Positions are rounded to at most one decimal, so 12.34 and -40.06 are written as
                // 12.3 and -40.1, and a reload can shift a spice by up to 0.05.
                result.Append
                (
                    $"{spice.IdWord}!{spice.TypeSpice}!{spice.SpiceRectTransform.anchoredPosition.x:0.#}!{spice.SpiceRectTransform.anchoredPosition.y:0.#}"
                );
            }
            return result.ToString();
        }
        /// <summary>
        /// Проиграть анимацию появления приправ
        /// </summary>
        /// <param name="typeSpice">Тип приправ</param>
        public void PlaySpicesShow(PepperView.TypeSpice typeSpice)
        {
            // One or two spices per call, as the upper bound is exclusive.
            var count    = _randomPepperView.Next(1, 3);
            // Targets the last shown topping in list order, else the sauce, else the base.
            var component = _components.FindLast(c => c.Activity);
            RectTransform parent;
            bool first;
            if (component == null)
            {
                if (Sauce.Activity)
                {
                    component = Sauce;
                }
                else
                {
                    if (Basic.Activity)
                    {
                        component = Basic;
                    }
                }
                if (component == null)
                {
                    // Nothing is shown yet, so no spices are added.
                    return;
                }
                parent = component.ComponentRectTransform;
                first = true;
            }
            else
            {
                parent = ElementsRectTransform;
                first = false;
            }
            // The radius is half the elements area width, with no margin, so a spice can sit right
            // at the rim.
            var radiusPizza = (int)(ElementsRectTransform.rect.width / 2);
            for (int i = 0; i < count; i++)
            {
                // The square root spreads points evenly over the disc, with the radius being half
                // the elements area width.
                var distance = Math.Sqrt(_randomPepperView.NextDouble()) * radiusPizza;
                // Whole degrees from 0 to 359.
                var phi     = _randomPepperView.Next(0, 360);
                var x       = (float)(distance * Math.Cos(phi / 180d * Math.PI));
                var y       = (float)(distance * Math.Sin(phi / 180d * Math.PI));
                var spice   = PoolController.SpicesPool.Pop();
                spice.SpiceRectTransform.SetParent(parent);
                if (first)
                {
                    spice.SpiceRectTransform.SetAsFirstSibling();
                }
                else
                {
                    // As the last child, the spice draws above every topping shown so far.
                    spice.SpiceRectTransform.SetAsLastSibling();
                }
                spice.SpiceRectTransform.anchoredPosition = new Vector3(x, y);
                // Records the owner's id so LoadSpices can reattach the spice after a reload.
                spice.IdWord = component.IdWord;
                spice.ShowSpice(typeSpice);
                _spices.Add(spice);
            }
        }
        /// <summary>
        /// Создать пиццу
        /// </summary>
        public void CreatePizza()
        {
            // Descriptions 0 and 1 are always the base and the sauce, so the formula needs at
            // least two; every later one gets a pooled topping, in description order.
            Basic.SetDescription(_pizza.FormulaPizza.Descriptions[0]);
            Sauce.SetDescription(_pizza.FormulaPizza.Descriptions[1]);
            for (int i = 2; i < _pizza.FormulaPizza.Descriptions.Count; i++)
            {
                var component                       = PoolController.ComponentsPizzaPool.Pop();
                component.SetParent(ElementsRectTransform);
                component.SetDescription(_pizza.FormulaPizza.Descriptions[i]);
                _components.Add(component);
            }
        }
        /// <summary>
        /// Обновить пиццу
        /// </summary>
        public void UpdatePizza(bool restoration = false, Action finish = null)
        {
            // With CountOpen at 0 only the base shows, at 1 the sauce joins it, and toppings
            // appear only from 2 on.
            if (_pizza.CountOpen > 1)
            {
                // Restoration takes every topping with IdWord up to CountOpen, shown or not; a
                // live update takes only those neither active nor already queued. With CountOpen
                // 4, toppings with ids 3 and 4 are picked if they are still hidden and unblocked.
                var newComponetns    = _components.FindAll(component => restoration ? component.IdWord <= _pizza.CountOpen : component.IdWord <= _pizza.CountOpen && !component.Activity && !component.Block);
                foreach (var newComponetn in newComponetns)
                {
                    // Marks the topping as queued until SetState clears the flag, so an update
                    // arriving before its delayed reveal does not queue it again.
                    newComponetn.Block = true;
                    // Moving it to the last sibling draws newly opened toppings above earlier
                    // ones.
                    newComponetn.ComponentRectTransform.SetAsLastSibling();
                }
                // finish is only handed on here, so when CountOpen is 1 or less it is never
                // invoked.
                ShowComponetns(newComponetns, restoration, finish);
            }
            if (!Basic.Activity)
            {
                // The base appears at once the first time and is skipped afterwards while it stays
                // active.
                Basic.SetState(ComponentPizza.StateAnimations.Show, Vector2.zero);
            }
            if (!Sauce.Activity && _pizza.CountOpen > 0)
            {
                // The sauce sound plays in restoration too; only the fade is skipped there.
                SoundPlay(Sauce.Description.ComponentType);
                Sauce.SetState(restoration ? ComponentPizza.StateAnimations.Show : ComponentPizza.StateAnimations.ShowDoFade, Vector2.zero);
            }
        }
        /// <summary>
        /// Массив позиций для типа продуктов
        /// </summary>
        /// <param name="componentType">Тип компонента</param>
        /// <returns>Позиции</returns>
        private List<Vector2> PositionsType(ComponentsPizza.Components componentType)
        {
            // Each kind keeps its own list, so spacing is measured only against the same kind;
            // every other type, sauces included, shares the flesh list.
            switch (componentType)
            {
                case ComponentsPizza.Components.Produce:
                    return _positionsProduce;
                case ComponentsPizza.Components.Cheese:
                    return _positionsCheese;
                case ComponentsPizza.Components.FragrantHerb:
                    return _positionsHerb;
                default:
                    return _positionsFlesh;
            }
        }
        /// <summary>
        /// Метод вывода компонентов пиццы во вью
        /// </summary>
        /// <param name="componentPizzas">Компоненты для вывода</param>
        /// <param name="restoration">Восстановление состояния</param>
        /// <param name="finish">Окончание анимаций</param>
        private void ShowComponetns(List<ComponentPizza> componentPizzas, bool restoration, Action finish)
        {
            if (restoration)
            {
                foreach (var componenPizza in componentPizzas)
                {
                    // Restoration shows everything at once with no tween, drawing position and
                    // angle in list order.
                    var position           = componenPizza.GenerationPosition(PositionsType(componenPizza.Description.ComponentType), _pizza.RandomPizza);
                    var angle              = _pizza.RandomPizza.Next(0, 360);
                    componenPizza.SetState(ComponentPizza.StateAnimations.ShowScaleMoment, position, angle);
                }
                if (finish != null)
                {
                    // finish runs synchronously here.
                    finish();
                }
            }
            else
            {
                // Two seconds are spread over the batch, at most 0.3 per step: 4 toppings give
                // 0.5, capped to 0.3, while 10 give 0.2. An empty list divides to infinity, which
                // is capped, and only the finish callback is queued, at the start time.
                var stepTime = 2f / componentPizzas.Count;
                if (stepTime > 0.3f)
                {
                    stepTime = 0.3f;
                }
                var time     = 0f;
                Action queueBatch = () =>
                {
                    // Targeting this view lets Clear kill the batch with DOKill even after
                    // _sequence points to a newer one.
                    _sequence = DOTween.Sequence().SetTarget(this);
                    foreach (var componenPizza in componentPizzas)
                    {
                        // Position and angle are drawn while queuing, not when the callback fires,
                        // so the random draws follow list order.
                        var position           = componenPizza.GenerationPosition(PositionsType(componenPizza.Description.ComponentType), _pizza.RandomPizza);
                        var angle              = _pizza.RandomPizza.Next(0, 360);
                        _sequence.InsertCallback(time, () =>
                            {
                                SoundPlay(componenPizza.Description.ComponentType);
                                componenPizza.SetState(ComponentPizza.StateAnimations.ShowScaleDuration, position, angle);
                            }
                        );
                        // The outer time is advanced, so each reveal comes one step after the
                        // previous one.
                        time += stepTime;
                    }
                    // finish fires one step after the last scheduled reveal.
                    _sequenceCallback = DOTween.Sequence().SetTarget(this).InsertCallback(time, () =>
                        {
                            if (finish != null)
                            {
                                finish();
                            }
                        }
                    );
                };
                // With no batch running, the new one starts at time 0.
                if (_sequence == null || _sequence.IsComplete())
                {
                    queueBatch();
                }
                else
                {
                    // With a batch still running, the new one starts one step after the old one
                    // ends; with 0.9 total, 0.4 elapsed and a step of 0.3, its first reveal fires
                    // at 0.8.
                    time = _sequence.Duration(true) - _sequence.Elapsed(true) + stepTime;
                    queueBatch();
                }
            }
        }
        /// <summary>
        /// Приготовить пиццу
        /// </summary>
        public void Cooking()
        {
            Steam.Play();
            // The cooked look swaps in after 0.5 seconds; keeping the sequence in _sequence lets
            // Clear kill it.
            _sequence = DOTween.Sequence().InsertCallback
            (
                0.5f,
                () =>
                {
                    Basic.Cooking();
                    Sauce.Cooking();
                    foreach (var component in _components)
                    {
                        // Reapplying last sibling in list order restores the toppings' drawing
                        // order to description order before each one switches to its cooked
                        // sprite.
                        component.ComponentRectTransform.SetAsLastSibling();
                        component.Cooking();
                    }
                    Steam.Stop();
                }
            );
        }
        /// <summary>
        /// Очистить данные
        /// </summary>
        public void Clear()
        {
            // Kills the tracked sequences and clears the fields, so a later ShowComponetns starts
            // its batch at time 0.
            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
            }
            if (_sequenceCallback != null)
            {
                _sequenceCallback.Kill();
                _sequenceCallback = null;
            }
            // Earlier batches and the skip's reveals are not kept in fields; they share this view
            // as their target.
            this.DOKill();
            // Toppings and spices go back to their pools; the lists are emptied below.
            foreach (var component in _components)
            {
                PoolController.ComponentsPizzaPool.Push(component);
            }
            foreach (var spice in _spices)
            {
                PoolController.SpicesPool.Push(spice);
            }
            // Puts the pizza back on the platter with its game position and unit scale, undoing
            // the move and the 1.2 scale made by PizzaShare.SetPizza.
            PizzaRectTransform.SetParent(GamePlatterRectTransform);
            PizzaRectTransform.SetAsFirstSibling();
            PizzaRectTransform.anchoredPosition = GameAnchoredPosition;
            PizzaRectTransform.localScale       = Vector3.one;
            _components.Clear();
            _spices.Clear();
            // Emptied so the next pizza's placement is not spaced against old positions.
            _positionsCheese.Clear();
            _positionsFlesh.Clear();
            _positionsHerb.Clear();
            _positionsProduce.Clear();
            // Only the sauce is cleared; the base stays active and is not shown again by
            // UpdatePizza.
            Sauce.Clear();
        }
        /// <summary>
        /// Пропустить
        /// </summary>
        /// <param name="time">Время пропуска</param>
        public void Skip(float time)
        {
            // Select maps without filtering, so this counts every topping, plus one when the sauce
            // is already active, and the next line subtracts one: 5 toppings with the sauce shown
            // give 5.
            var count = _components.Select(p => !p.Activity).Count() + (Sauce.Activity ? 1 : 0);
            count--;
            // One topping with no sauce, or no toppings at all, returns here; passing this check
            // leaves at least one topping, so the last index read below is valid.
            if (count <= 0)
            {
                return;
            }
            // With a time of 2 and a count of 5, each reveal comes 0.4 after the previous one.
            var stepTime = time / count;
            var delay = 0f;
            if (!Sauce.Activity)
            {
                // A hidden sauce fades in at once, and the first topping waits one step.
                Sauce.SetState(ComponentPizza.StateAnimations.ShowDoFade, Vector2.zero);
                delay += stepTime;
            }
            foreach (var componenPizza in _components)
            {
                // Every topping, shown or not, is moved last in list order, restoring description
                // order in the hierarchy.
                componenPizza.ComponentRectTransform.SetAsLastSibling();
                if (componenPizza.Activity)
                {
                    // Shown toppings are skipped without advancing the delay.
                    continue;
                }
                var position           = componenPizza.GenerationPosition(PositionsType(componenPizza.Description.ComponentType), _pizza.RandomPizza);
                var angle              = _pizza.RandomPizza.Next(0, 360);
                // Each hidden topping gets its own one-callback sequence at its delay.
                DOTween.Sequence().SetTarget(this).InsertCallback(delay, () =>
                    {
                        SoundPlay(componenPizza.Description.ComponentType);
                        componenPizza.SetState(ComponentPizza.StateAnimations.ShowScaleDuration, position, angle);
                    }
                );
                delay += stepTime;
            }
            // Marks every topping as open, taking the id of the last one in the list.
            _pizza.CountOpen = _components[_components.Count - 1].IdWord;
        }
    }
}
