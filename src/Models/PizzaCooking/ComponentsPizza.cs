/*
 * Maps a topping kind and an index to its sprite: each accessor casts the index to that kind's
 * enum, and Look builds a Resources path from the enum's type name, the value's name and an
 * optional "_cooked" suffix. Nothing is cached, so every call loads the sprite again. The enums'
 * value order and value names therefore fix both which sprite an index gets and the sprite asset
 * names.
 */
using System;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Models.PizzaCooking
{
    /// <summary>
    /// The pizza's recipe settings and the raw and cooked sprite of every topping. Each kind's enum
    /// has one value per sprite, and FormulaPizza draws sprites by value index.
    /// </summary>
    public class ComponentsPizza : UnitySingleton<ComponentsPizza>
    {
        /// <summary>
        /// Renaming or reordering values in these enums changes the index mapping and the Resources
        /// names that get loaded.
        /// </summary>
        public enum Components { Basics, Sauces, Flesh, Produce, Cheese, FragrantHerb }

        public enum Basics { Thin, Thick }

        public enum Sauces { Tomato, Cream, Pesto }

        public enum Flesh { Salami, Ham, Bacon, Chicken, Shrimp }

        public enum Produce { Tomato, Pepper, Mushroom, Olive, Onion }

        /// <summary>
        /// Slices (3) keeps its place when cooked; the other cheeses are centred.
        /// </summary>
        public enum Cheese { Mozzarella, Parmesan, Gorgonzola, Slices }

        public enum FragrantHerb { Basil, Oregano, Rosemary, Parsley, Thyme }

        [Required] public FormulaPizza FormulaPizza;

        /// <summary>
        /// An index past the enum's last value still casts, and its name is then the number: index
        /// 5 here looks for "Basics_5".
        /// </summary>
        public Sprite BasicComponent(int index) { return Look((Basics) index, false); }
        public Sprite CookingBasicComponent(int index) { return Look((Basics) index, true); }
        public Sprite SauceComponent(int index) { return Look((Sauces) index, false); }
        public Sprite CookingSauceComponent(int index) { return Look((Sauces) index, true); }
        public Sprite FleshComponent(int index) { return Look((Flesh) index, false); }
        public Sprite CookingFleshComponent(int index) { return Look((Flesh) index, true); }
        public Sprite ProduceComponent(int index) { return Look((Produce) index, false); }
        public Sprite CookingProduceComponent(int index) { return Look((Produce) index, true); }
        public Sprite CheeseComponent(int index) { return Look((Cheese) index, false); }
        public Sprite CookingCheeseComponent(int index) { return Look((Cheese) index, true); }
        public Sprite FragrantHerbComponent(int index) { return Look((FragrantHerb) index, false); }
        public Sprite CookingFragrantHerbComponent(int index) { return Look((FragrantHerb) index, true); }

        private static Sprite Look(Enum component, bool cooked)
        {
            // The type name keeps equal value names apart: Produce.Tomato loads "Produce_Tomato"
            // and Sauces.Tomato loads "Sauces_Tomato", while CookingFleshComponent(2) loads
            // "Flesh_Bacon_cooked". Resources.Load gives null when no sprite has that name.
            return Resources.Load<Sprite>(component.GetType().Name + "_" + component + (cooked ? "_cooked" : ""));
        }
    }
}
