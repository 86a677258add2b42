using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Game.PizzaCooking
{
    /// <summary>
    /// Компонент для создания пиццы для "поделиться"
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class PizzaShare : UnitySingleton<PizzaShare>
    {

        /// <summary>
        /// Камера
        /// </summary>
        private Camera _camera;
        /// <summary>
        /// Вью пиццы
        /// </summary>
        private PizzaView _pizzaView;

        /// <summary>
        /// Камера для создания скриншота
        /// </summary>
        public Camera SharePizzaCamera
        {
            get
            {
                // The camera is looked up once on first access and cached.
                return _camera ?? (_camera = GetComponent<Camera>());
            }
        }

        /// <summary>
        /// Панель вывода изображения "Поделиться пиццей"
        /// </summary>
        [Required]
        [SceneObjectsOnly]
        public GameObject SharePanel;
        /// <summary>
        /// Компонент RectTransform фона
        /// </summary>
        [Required]
        [SceneObjectsOnly]
        public RectTransform BackgroundImageRectTransform;
        /// <summary>
        /// Позиция для пиццы
        /// </summary>
        public Vector2 PositionPizza;

        /// <summary>
        /// Установить вью пиццы
        /// </summary>
        /// <param name="pizzaView">Вью пиццы</param>
        public void SetPizza(PizzaView pizzaView)
        {
            _pizzaView = pizzaView;
            SharePanel.gameObject.SetActive(true);
            // The pizza is moved onto the share background, keeping its local layout;
            // PizzaView.Clear moves it back to the game platter.
            pizzaView.PizzaRectTransform.SetParent(BackgroundImageRectTransform, false);
            pizzaView.PizzaRectTransform.anchoredPosition = PositionPizza;
            // The pizza is shown at 1.2 times its size on the share panel.
            pizzaView.PizzaRectTransform.localScale       = Vector3.one * 1.2f;
        }
        /// <summary>
        /// Очистить данные
        /// </summary>
        public void Clear()
        {
            if (_pizzaView != null)
            {
                // The shared copy goes with its whole game object, so no pizza stays on the share
                // background.
                Destroy(_pizzaView.gameObject);
            }
            SharePanel.gameObject.SetActive(false);
        }
    }
}
