/*
 * Shows one pizza layer (the base, the sauce or a pooled topping) as a UI image that can appear at
 * once, fade in, or fade in while shrinking from double size, and can later switch to a cooked
 * sprite or hide. SetParent has to run before GenerationPosition, which measures the pizza radius
 * from the stored parent. SetDescription sets the sprite and native size that give the component
 * the size it is spaced by. SetState activates the object and keeps any DOTween sequence in
 * _sequence, so Clear can kill it before hiding and deactivating the object. PizzaView reads
 * Activity and Block to decide which components still need showing.
 */
using DG.Tweening;
using MainApplication.Models.PizzaCooking;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Game.PizzaCooking
{
    /// <summary>
    /// Компонент пиццы
    /// </summary>
    public class ComponentPizza : MonoBehaviour
    {
        /// <summary>
        /// Состояние анимаций
        /// </summary>
        public enum StateAnimations
        {
            Show,
            ShowDoFade,
            ShowScaleDuration,
            ShowScaleMoment
        }

        /// <summary>
        /// Компонент RectTransform
        /// </summary>
        [Required]
        public RectTransform ComponentRectTransform;
        /// <summary>
        /// Продолжительность
        /// </summary>
        public float Duration;
        /// <summary>
        /// Компонент Image
        /// </summary>
        [Required]
        public Image ComponentImage;
        /// <summary>
        /// Компонент CanvasGroup
        /// </summary>
        [Required]
        public CanvasGroup CanvasGroup;

        /// <summary>
        /// Активность компонента
        /// </summary>
        public bool Activity
        {
            get;
            private set;
        }
        /// <summary>
        /// Идентификатор слова
        /// </summary>
        public int IdWord
        {
            get
            {
                return Description.IdWord;
            }
        }
        /// <summary>
        /// Заблокирован компонент
        /// </summary>
        public bool Block
        {
            // Reset to false by every SetState; PizzaView sets it on the components it selects in
            // UpdatePizza, so a later update skips them until they are shown.
            get;
            set;
        }
        /// <summary>
        /// Описание формулы
        /// </summary>
        public FormulaPizza.Description Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Родительский RectTransform
        /// </summary>
        private RectTransform _parentRectTransform;
        /// <summary>
        /// Последовательность анимаций
        /// </summary>
        private Sequence _sequence;
        private bool _notChildrenShow = false;

        /// <summary>
        /// Установить родительский RectTransform
        /// </summary>
        /// <param name="parentRectTransform">Родительский RectTransform</param>
        public void SetParent(RectTransform parentRectTransform)
        {
            ComponentRectTransform.SetParent(parentRectTransform, false);
            _parentRectTransform = parentRectTransform;
        }
        /// <summary>
        /// Установить состояние
        /// </summary>
        /// <param name="state">Состояние</param>
        /// <param name="position">Позиция</param>
        /// <param name="angle">Угол</param>
        /// <param name="finish">Окончание анимаций</param>
        public void SetState(StateAnimations state, Vector2 position, float angle = 0f, Action finish = null)
        {
            // Every state unblocks and activates the component; finish is invoked only by
            // ShowDoFade and ShowScaleDuration, never by Show or ShowScaleMoment.
            Block                 = false;
            gameObject.SetActive(Activity = true);
            switch (state)
            {
                case StateAnimations.Show:
                    CanvasGroup.alpha = 1;
                    break;
                case StateAnimations.ShowDoFade:
                    // Kept in _sequence so Clear can kill the fade if the component is cleared
                    // before it ends.
                    _sequence = DOTween.Sequence();
                    _sequence.Append(CanvasGroup.DOFade(1, Duration).OnComplete
                        (
                            () =>
                            {
                                if (finish != null)
                                {
                                    finish();
                                }
                            }
                        )
                    );
                    break;
                case StateAnimations.ShowScaleDuration:
                    ShowScaleDuration(angle, position, finish);
                    break;
                case StateAnimations.ShowScaleMoment:
                    ShowScaleMoment(angle, position);
                    break;
            }
        }
        /// <summary>
        /// Установить описание
        /// </summary>
        /// <param name="description">Описание</param>
        public void SetDescription(FormulaPizza.Description description)
        {
            Description          = description;
            ComponentImage.sprite = description.Component;
            ComponentImage.SetNativeSize();
        }
        /// <summary>
        /// Сгенерировать позицию
        /// </summary>
        /// <param name="positions">Ранее созданные позиции</param>
        /// <param name="random">Генератор случайных чисел</param>
        public Vector2 GenerationPosition(List<Vector2> positions, System.Random random)
        {
            var radiusPizza = (int)(_parentRectTransform.rect.width / 2);
            var result = Vector2.zero;
            float bestDistance = -1;
            // The pizza radius is half the parent width, truncated, and the component counts as
            // half its larger side: in a 400-wide parent a 60 by 40 image is placed no farther
            // than 200 - 30 * 1.01 = 169.7 from the centre.
            float radiusComponent = ComponentRectTransform.rect.width > ComponentRectTransform.rect.height ? ComponentRectTransform.rect.width : ComponentRectTransform.rect.height;
            radiusComponent /= 2;
            // Best-candidate sampling: of 50 random points, the one farthest from its nearest
            // already used position wins, which spreads components of the same kind apart.
            for (int i = 0; i < 50; i++)
            {
                // Resamples any point outside the pizza radius, which can only happen when the
                // component is so large that the distance factor turns negative and its magnitude
                // exceeds the pizza radius.
                Vector2 position;
                do
                {
                    var r        = (float)random.NextDouble();
                    // The square root of a uniform value spreads points evenly over the disc's
                    // area; the 1.01 factor leaves a small margin so the component stays inside
                    // the rim.
                    var distance = (radiusPizza - radiusComponent * 1.01f) * Math.Sqrt(r);
                    // Angle in hundredths of a radian, from 0.00 to 6.27.
                    var angle    = random.Next(0, 628) / 100f; // 0 до 2Pi
                    position = new Vector2
                    (
                        (float)(distance * Math.Cos(angle)),
                        (float)(distance * Math.Sin(angle))
                    );
                }
                while (position.x * position.x + position.y * position.y > radiusPizza * radiusPizza);
                var nearestDistance = 0f;
                if (positions.Count > 0)
                {
                    nearestDistance = positions.Min(p => Vector2.Distance(p, position));
                }
                // With no earlier positions every candidate scores 0, so the starting -1 and the
                // strict comparison keep the first one; otherwise ties also keep the earlier
                // candidate.
                if (nearestDistance > bestDistance)
                {
                    bestDistance = nearestDistance;
                    result = position;
                }
            }
            // The chosen point is added to the caller's list, so later calls with the same list
            // keep their distance from it.
            positions.Add(result);
            return result;
        }

        /// <summary>
        /// Показ с увеличением в моменте
        /// </summary>
        /// <param name="angle">Угол</param>
        /// <param name="position">Позиция</param>
        private void ShowScaleMoment(float angle, Vector2 position)
        {
            ComponentRectTransform.localRotation = Quaternion.Euler(new Vector3(ComponentRectTransform.rotation.x, ComponentRectTransform.rotation.y, angle));
            ComponentRectTransform.anchoredPosition = position;
            CanvasGroup.alpha = 1;
        }
        /// <summary>
        /// Показ с увеличением за продолжительность
        /// </summary>
        /// <param name="angle">Угол</param>
        /// <param name="position">Позиция</param>
        /// <param name="finish">Окончание анимаций</param>
        private void ShowScaleDuration(float angle, Vector2 position, Action finish = null)
        {
            ComponentRectTransform.localRotation = Quaternion.Euler(new Vector3(ComponentRectTransform.rotation.x, ComponentRectTransform.rotation.y, angle));
            ComponentRectTransform.anchoredPosition = position;
            var sizeDelta = ComponentRectTransform.sizeDelta;
            // Starts at twice the stored size; the tween below brings it back to that size.
            ComponentRectTransform.sizeDelta = sizeDelta * 2;
            _sequence = DOTween.Sequence();
            // The fade runs from 0 to Duration, the shrink is inserted at Duration / 2 and lasts
            // Duration, and the callback comes after both; with Duration 0.4 the shrink runs from
            // 0.2 to 0.6 and finish fires at 0.6.
            _sequence.Append(CanvasGroup.DOFade(1, Duration))
                    .Insert(Duration / 2, ComponentRectTransform.DOSizeDelta(sizeDelta, Duration, false)).AppendCallback
                    (
                        () =>
                        {
                            if (finish != null)
                            {
                                finish();
                            }
                        }
                    );
        }
        /// <summary>
        /// Приготовить компонент
        /// </summary>
        public void Cooking()
        {
            // Without a cooked sprite the component keeps its raw look.
            if (Description.CookingComponent != null)
            {
                if (Description.CookingHide)
                {
                    // Hidden only by alpha; the object stays active and Activity stays true.
                    CanvasGroup.alpha = 0;
                }
                else
                {
                    ComponentImage.sprite = Description.CookingComponent;
                    if (Description.CenterPositionCooking)
                    {
                        // Centres the image in its parent and clears the component's rotation, so
                        // the cooked sprite sits centred and upright.
                        ComponentImage.rectTransform.anchoredPosition = Vector2.zero;
                        ComponentRectTransform.localRotation = Quaternion.Euler(Vector3.zero);
                    }
                    ComponentImage.SetNativeSize();
                }
            }
        }
        /// <summary>
        /// Очистить данные
        /// </summary>
        public void Clear()
        {
            if (_sequence != null)
            {
                // Stops an unfinished reveal, so its finish callback does not run after clearing.
                _sequence.Kill();
            }
            ComponentRectTransform.localRotation = Quaternion.Euler(Vector3.zero);
            CanvasGroup.alpha = 0;
            // Description is kept; Block stays as it is until the next SetState resets it.
            gameObject.SetActive(Activity = false);
        }
    }
}
