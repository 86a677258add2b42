/*
 * Generic list helper that shuffles with Unity's random generator.
 */
using System.Collections.Generic;

namespace MainApplication.Models
{
    public static class Logic<T>
    {
        /// <summary>
        /// Shuffles the list in place.
        /// </summary>
        public static void SortRandom(List<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                // The int overload of Range excludes its upper bound, so j runs over 0..i, as a
                // Fisher–Yates shuffle needs.
                var j = UnityEngine.Random.Range(0, i + 1);
                var temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }
    }
}
