/*
 * Builds the random ingredient list for one pizza and groups its toppings into words.
 * NumberInitialization clears Descriptions and adds one base and one sauce. It derives a count for
 * each topping category from the word count and the Percent settings. It then asks the generic
 * Formula helpers to draw enum types and turn them into Description entries through sprite
 * delegates. Per-type limits come from the paired layer and Max lists. Every draw comes from the
 * one Random passed in, so a seed repeats the same pizza only while the calls keep this order.
 */
using System;
using System.Collections.Generic;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Models.PizzaCooking
{
    [Serializable]
    public class FormulaPizza
    {
        /// <summary>
        /// Rebuilt from empty by each NumberInitialization call. Index 0 is the base and index 1
        /// the sauce. Toppings follow in flesh, produce, cheese, herb order.
        /// </summary>
        public readonly List<Description> Descriptions = new List<Description>();
        
        /// <summary>
        /// Count limit used for any drawn type that is not listed in the matching layer list.
        /// </summary>
        [BoxGroup("Settings Pizza")] public int MaxCountElementType;

        /// <summary>
        /// Floor that MinCountElement raises each topping category count up to.
        /// </summary>
        [BoxGroup("Settings Pizza")]
        public int MinCountElementType;
        
        /// <summary>
        /// Each of the four Percent fields takes a 0 to 1 share of the full element count. The
        /// product is truncated to an int before the minimum is applied.
        /// </summary>
        [BoxGroup("Settings Pizza")]
        [MinValue(0), MaxValue(1)]
        public float PercentCheese;
        
        [BoxGroup("Settings Pizza")]
        [MinValue(0), MaxValue(1)]
        public float PercentFlesh;
        
        [BoxGroup("Settings Pizza")]
        [MinValue(0), MaxValue(1)]
        public float PercentFragrant;
        
        [BoxGroup("Settings Pizza")]
        [MinValue(0), MaxValue(1)]
        public float PercentProduce;

        
        
        /// <summary>
        /// Paired by position with MaxFleshes: the type at position i here uses MaxFleshes[i] as
        /// its limit. Both lists must keep the same order for the listed types.
        /// </summary>
        [BoxGroup("Max Random Element Layer Individual Fleshes")] 
        public List<ComponentsPizza.Flesh> FleshesElementsLayer;
        
        [BoxGroup("Max Random Element Layer Individual Fleshes")]
        public List<int> MaxFleshes;
       
        
        
        /// <summary>
        /// Paired by position with MaxProduces, in the same way as the flesh lists.
        /// </summary>
        [BoxGroup("Max Random Element Layer Individual Produces")] 
        public List<ComponentsPizza.Produce> ProducesElementsLayer;
        
        [BoxGroup("Max Random Element Layer Individual Produces")]
        public List<int> MaxProduces;
        
        
        
        /// <summary>
        /// Paired by position with MaxCheese.
        /// </summary>
        [BoxGroup("Max Random Element Layer Individual Cheeses")] 
        public List<ComponentsPizza.Cheese> CheesesElementsLayer;
        
        [BoxGroup("Max Random Element Layer Individual Cheeses")]
        public List<int> MaxCheese;
       
        
        
        /// <summary>
        /// Paired by position with MaxFragrantHerb.
        /// </summary>
        [BoxGroup("Max Random Element Layer Individual FragrantHerbs")] 
        public List<ComponentsPizza.FragrantHerb> FragrantHerbsElementsLayer;
        
        [BoxGroup("Max Random Element Layer Individual FragrantHerbs")]
        public List<int> MaxFragrantHerb;
        

        #region Formula
        
        /// <summary>
        /// One placed ingredient: its sprite, its cooking sprite, its category and the id of the
        /// word it belongs to.
        /// </summary>
        public class Description
        {
            /// <summary>
            /// Used for the base and the sauce, which receive their word id at creation.
            /// CenterPositionCooking stays false.
            /// </summary>
            public Description(Sprite component, Sprite cookingComponent, int idWord, ComponentsPizza.Components componentType, bool cookingHide = false)
            {
                ComponentType = componentType;
                Component = component;
                CookingComponent = cookingComponent;
                IdWord = idWord;
                CookingHide = cookingHide;
            }
            
            /// <summary>
            /// Used for toppings. IdWord starts at 0, and NumberInitialization assigns it later
            /// through the public setter.
            /// </summary>
            public Description(Sprite component, Sprite cookingComponent, bool cookingHide, ComponentsPizza.Components componentType, bool centerPositionCooking = false)
            {
                ComponentType = componentType;
                Component = component;
                CookingComponent = cookingComponent;
                CookingHide = cookingHide;
                CenterPositionCooking = centerPositionCooking;
            }
            
            public ComponentsPizza.Components ComponentType { get; private set; }
            public Sprite Component { get; private set; }
            public Sprite CookingComponent { get; private set; }
            public int IdWord { get; set; }
            public bool CookingHide { get; private set; }
            public bool CenterPositionCooking { get; private set; }
        }

        /// <summary>
        /// T is one of the ComponentsPizza ingredient enums. Its number of names sets the range of
        /// type indices drawn. Each index is passed to the delegates to pick sprites and limits.
        /// </summary>
        public static class Formula<T>
        {
            public delegate Sprite GetSpriteComponent(int index);
            public delegate Sprite GetSpriteCookingComponent(int index);
            public delegate int MaxCountElement(int type);

            public delegate bool CenterPositionCooking(int type);
            
            #region Basics

            /// <summary>
            /// Draws one type index and builds a single element that carries the given word id.
            /// </summary>
            public static Description CreateElement(int idWord, GetSpriteComponent getSpriteComponent, GetSpriteCookingComponent getSpriteCookingComponent, ComponentsPizza.Components components, System.Random random)
            {
                var type = random.Next(0,  Enum.GetNames(typeof(T)).Length);
                return new Description(getSpriteComponent(type), getSpriteCookingComponent(type), idWord, components);
            }
            
            #endregion
            
            #region One

            /// <summary>
            /// Draws one type and adds copies of it up to that type's limit. The copies are taken
            /// out of countElement through ref, so the caller sees what is left. Example:
            /// countElement 5 with a limit of 3 gives 3 elements and leaves 2. A limit of 7 gives 5
            /// elements and leaves 0.
            /// </summary>
            public static List<Description> CreateElementsOneUnderType(ref int countElement,
                                                                       bool cookingHide,
                                                                       GetSpriteComponent getSpriteComponent,
                                                                       GetSpriteCookingComponent getSpriteCookingComponent,
                                                                       MaxCountElement maxCountElement,
                                                                       ComponentsPizza.Components componentType,
                                                                       System.Random random,
                                                                       CenterPositionCooking centerPositionCooking)
            {
                var descriptions = new List<Description>();
                
                var type      = random.Next(0, Enum.GetNames(typeof(T)).Length);
                var component = getSpriteComponent(type);
                var cook      = getSpriteCookingComponent(type);
                var hide      = false;

                var maxCountType = maxCountElement(type);

                if (maxCountType > countElement)
                {
                    maxCountType = countElement;
                    countElement = 0;
                }
                else countElement -= maxCountType;

                // Looked up once, so every copy of the drawn type shares the same centering flag.
                var centerCookingPosition = centerPositionCooking(type);
                
                for (var i = 0; i < maxCountType; i++)
                {
                    descriptions.Add(new Description(component, cook, hide, componentType, centerCookingPosition));
                    
                    // Set after the Add, so the first copy keeps hide false and, with cookingHide
                    // on, every later copy is hidden.
                    if (cookingHide) hide = true;
                }

                return descriptions;
            }
            
            #endregion
            
            #region Types
            
            /// <summary>
            /// Keeps drawing distinct types until countElement is used up or every type is taken, so
            /// the total can overshoot the request by up to one type's batch.
            /// </summary>
            public static List<Description> CreateElementsType(int countElement,
                                                                     GetSpriteComponent getSpriteComponent,
                                                                     GetSpriteCookingComponent getSpriteCookingComponent,
                                                                     MaxCountElement maxCountElement,
                                                                     ComponentsPizza.Components componentType,
                                                                     System.Random random)
            {
                var descriptions = new List<Description>();
                var types = new List<int>();

                var length = Enum.GetNames(typeof(T)).Length;
                
                do
                {
                    int type;
                    // Redraws until an unused type turns up; the outer loop stops once every
                    // type is taken.
                    do
                    {
                        type = random.Next(0, length);
                    }
                    while (types.Contains(type));
                    
                    types.Add(type);

                    // The number created equals the type's limit m. With m of 2, maxCountType is
                    // 3, minCountType is 2, and Next(2, 3) returns 2. A limit of 0 gives Next(1,
                    // 1), which returns 1, so each chosen type adds at least one element.
                    var maxCountType = maxCountElement(type) + 1;
                    var minCountType = maxCountType - 1 >= 1 ? maxCountType - 1 : maxCountType;
                    
                    var countCreateElement = random.Next(minCountType, maxCountType);
                    
                    for(var i = 0; i < countCreateElement; i++) 
                        descriptions.Add(new Description(getSpriteComponent(type), getSpriteCookingComponent(type), false, componentType));
                    
                    
                    // May drop below zero, which simply ends the outer loop.
                    countElement -= countCreateElement;
                    
                } 
                while (countElement > 0 && types.Count < length);
                
                return descriptions;
            }
            
            #endregion
        }

        #endregion
        
        /// <summary>
        /// Raises a count below MinCountElementType up to that minimum and leaves larger counts
        /// unchanged. The ternary makes the random draw only in the raising branch.
        /// </summary>
        private void MinCountElement(ref int countElement, System.Random random)
        {
            countElement = countElement < MinCountElementType ? MinCountElementType + random.Next(0, 1) : countElement;
        }
        
        /// <summary>
        /// Given the same Random seed, word count and settings, this rebuilds the same list.
        /// </summary>
        public void NumberInitialization(System.Random random, int countWords, int radius)
        {
            Descriptions.Clear();
            
            // Sprite lookups for every category go through the shared ComponentsPizza singleton.
            var components = UnitySingleton<ComponentsPizza>.Instance;
            
            //------------------------------------------Basic--------------------------------------------
            
            Descriptions.Add(Formula<ComponentsPizza.Basics>.CreateElement(0, 
                (index) => components.BasicComponent(index), 
                (index) => components.CookingBasicComponent(index),
                ComponentsPizza.Components.Basics, random));
            
            // After this decrement, countWords is the largest number of topping groups the final
            // loop forms. The base and sauce keep ids 0 and 1.
            countWords--;
            
            //------------------------------------------Sauces--------------------------------------------

            Descriptions.Add(Formula<ComponentsPizza.Sauces>.CreateElement(1,
                (index) => components.SauceComponent(index),
                (index) => components.CookingSauceComponent(index),
                ComponentsPizza.Components.Sauces,
                random));
            
            // Next(5, 11) adds 5 to 10 extra elements. Example: 7 words and a draw of 8 give 15.
            // PercentFlesh 0.3 then yields (int)4.5, which is 4 flesh elements before the minimum
            // check.
            var countFullElements = countWords + random.Next(5, 11);
            
            var fleshComponentsCount = (int)(countFullElements * PercentFlesh);
            MinCountElement(ref fleshComponentsCount, random);
            
            var produceComponentsCount = (int)(countFullElements * PercentProduce);
            MinCountElement(ref produceComponentsCount, random);

            var cheesesComponentsCount = (int)(countFullElements * PercentCheese);
            MinCountElement(ref cheesesComponentsCount, random);
            
            var fragrantHerbsComponentsCount = (int)(countFullElements * PercentFragrant);
            MinCountElement(ref fragrantHerbsComponentsCount, random);
            
            //------------------------------------------Flesh-----------------------------------------------
            
            Descriptions.AddRange(Formula<ComponentsPizza.Flesh>.CreateElementsType(fleshComponentsCount,
                (index) => components.FleshComponent(index),
                (index) => components.CookingFleshComponent(index),    
                (type) =>
                {
                    // Casting back to the enum lets IndexOf search the layer list. An unlisted
                    // type falls back to MaxCountElementType.
                    var fleshType = (ComponentsPizza.Flesh) type;
                    var foundedIndex = FleshesElementsLayer.IndexOf(fleshType);
                    return foundedIndex >= 0 ? MaxFleshes[foundedIndex] : MaxCountElementType;
                },
                ComponentsPizza.Components.Flesh,
                random));
            
            //------------------------------------------Produce----------------------------------------------
            
            Descriptions.AddRange(Formula<ComponentsPizza.Produce>.CreateElementsType(produceComponentsCount,
                (index) => components.ProduceComponent(index),
                (index) => components.CookingProduceComponent(index),
                (type) =>
                {
                    var produceType = (ComponentsPizza.Produce) type;
                    var foundedIndex = ProducesElementsLayer.IndexOf(produceType);
                    return foundedIndex >= 0 ? MaxProduces[foundedIndex] : MaxCountElementType;
                },
                ComponentsPizza.Components.Produce,
                random));
            
            //------------------------------------------Cheeses----------------------------------------------
            
            Descriptions.AddRange(Formula<ComponentsPizza.Cheese>.CreateElementsOneUnderType(ref cheesesComponentsCount,
                true,
                (index) => components.CheeseComponent(index),
                (index) => components.CookingCheeseComponent(index),
                (type) =>
                {
                    // Cheese uses a single drawn type. The last argument centers its cooking
                    // sprite for every cheese type except Slices.
                    var cheeseType = (ComponentsPizza.Cheese) type;
                    var foundedIndex = CheesesElementsLayer.IndexOf(cheeseType);
                    return foundedIndex >= 0 ? MaxCheese[foundedIndex] : MaxCountElementType;
                },
                ComponentsPizza.Components.Cheese,
                random,
                (type) => type != (int) ComponentsPizza.Cheese.Slices));
            
            // Cheese elements that did not fit under the drawn type's limit carry over to the herb
            // count, so the cheese and herb request is still placed in full.
            fragrantHerbsComponentsCount += cheesesComponentsCount;
            
            //------------------------------------------FragrantHerbs----------------------------------------------
            
            Descriptions.AddRange(Formula<ComponentsPizza.FragrantHerb>.CreateElementsType(fragrantHerbsComponentsCount,
                (index) => components.FragrantHerbComponent(index),
                (index) => components.CookingFragrantHerbComponent(index),
                (type) =>
                {
                    var herbType = (ComponentsPizza.FragrantHerb) type;
                    var foundedIndex = FragrantHerbsElementsLayer.IndexOf(herbType);
                    return foundedIndex >= 0 ? MaxFragrantHerb[foundedIndex] : MaxCountElementType;
                },
                ComponentsPizza.Components.FragrantHerb,
                random));

            //------------------------------------------ResultValues----------------------------------------------

            var toppingCount = Descriptions.Count - 2;
            // Splits every element after base and sauce evenly across the words, and remainder
            // holds what is left over. Example: 17 elements over 7 words gives 2 each with 3 left
            // over. With fewer elements than words each element takes a word of its own.
            var elementsPerWord = Math.Max(1, toppingCount / countWords);
            var remainder       = toppingCount - elementsPerWord * countWords;

            // positionInGroup counts the elements already in the current word. id starts at 2
            // because 0 and 1 belong to the base and sauce.
            var positionInGroup = 0;
            var id = 2;
            
            for (var i = 2; i < Descriptions.Count; i++)
            {
                // Trace with elementsPerWord 2 and remainder 3 over 17 toppings: the first three
                // words take three elements each, and the remaining four take two each, which uses
                // ids 2 to 8.
                Descriptions[i].IdWord = id;
                // Closes a word's group once it reaches elementsPerWord elements. While a remainder
                // is left, one more element is pulled into the same group through ++i.
                if (positionInGroup + 1 == elementsPerWord)
                {
                    if (remainder > 0)
                    {
                        Descriptions[++i].IdWord = id;
                        remainder--;
                    }

                    id++;
                    // Set to -1 so that the increment below starts the next word's count at 0.
                    positionInGroup = -1;
                }

                positionInGroup++;
            }
        }
    }
}
