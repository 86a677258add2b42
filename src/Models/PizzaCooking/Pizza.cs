/*
 * Keeps one pizza's state as a seed and an open count, and drives its view. SetPizza either makes
 * a fresh seed or restores a saved one. It rebuilds the singleton's FormulaPizza from that seed,
 * then has the view create and refresh the pizza. ToString writes the state in the format SetPizza
 * reads back.
 */
using System;
using System.Text;
using Facebook.Unity;
using MainApplication.Models.Singletons;
using MainApplication.Views.Game.PizzaCooking;

namespace MainApplication.Models.PizzaCooking
{
    public class Pizza
    {
        private readonly PizzaView _pizzaView;
        private int _seed;
        
        public Pizza(PizzaView pizzaView)
        {
            _pizzaView = pizzaView;
            _pizzaView.SetPizza(this);
            
            // Takes the singleton's FormulaPizza itself, so SetPizza rebuilds that object's
            // Descriptions in place.
            FormulaPizza = UnitySingleton<ComponentsPizza>.Instance.FormulaPizza;
        }

        public int CountOpen { get; set; }
        public FormulaPizza FormulaPizza { get; private set; }
        public Random RandomPizza { get; private set; }

        public void Skip(float time)
        {
            _pizzaView.Skip(time);
        }
        
        public void NextOpen(Action finish = null)
        {
            CountOpen++;
            _pizzaView.UpdatePizza(false, finish);
        }

        /// <summary>
        /// An empty string starts a new pizza seeded from the current time in seconds, and
        /// CountOpen is left as it was. Otherwise, text such as "3;12345" restores CountOpen 3 and
        /// seed 12345. The same seed and countWord rebuild the same elements.
        /// </summary>
        public void SetPizza(string componentsPizza, int countWord)
        {
            bool isOpen;
            if (string.IsNullOrEmpty(componentsPizza))
            {
                _seed = (int)Utilities.TotalSeconds(DateTime.Now);
                RandomPizza = new Random(_seed);
                FormulaPizza.NumberInitialization(RandomPizza, countWord, (int) (_pizzaView.ElementsRectTransform.rect.width / 2));

                isOpen = false;
            }
            else
            {
                var values = componentsPizza.Split(new[] {';'});
                CountOpen = int.Parse(values[0]);
                _seed = int.Parse(values[1]);
                RandomPizza = new Random(_seed);
                FormulaPizza.NumberInitialization(RandomPizza, countWord, (int) (_pizzaView.ElementsRectTransform.rect.width / 2));

                isOpen = true;
            }
            
            _pizzaView.CreatePizza();
            _pizzaView.UpdatePizza(isOpen, null);
        }

        public override string ToString()
        {
            return new StringBuilder().Append(CountOpen).Append(';').Append(_seed).ToString();
        }

        /// <summary>
        /// Resets only the open count and the view; the seed stays as it was.
        /// </summary>
        public void Clear()
        {
            CountOpen = 0;
            _pizzaView.Clear();
        }
    }
}
