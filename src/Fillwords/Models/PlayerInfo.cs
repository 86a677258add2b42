/*
 * Holds a player's id and score, and converts them to and from one text in which the two values
 * are separated by Delimeter.
 */
using System;
using System.Text;
using UnityEngine;

namespace Fillwords.Models
{
    public class PlayerInfo
    {
        private const char Delimeter = ' ';
        public string id;
        public int score;

        public PlayerInfo()
        {}

        /// <summary>
        /// Reads text such as "abc 42" back into id and score. On any failure to split or parse, id
        /// is set to null, score keeps 0, and the error is logged instead of thrown.
        /// </summary>
        public PlayerInfo(string description)
        {
            try
            {
                var values = description.Split(Delimeter);
                id = values[0];
                score = int.Parse(values[1]);
            }
            catch (Exception ex)
            {
                id = null;
                Debug.LogError("Failed to parse PlayerInfo: " + description + ". Exception: " + ex);
            }
        }

        public PlayerInfo(string id, int score, bool isBot, int speed = 100)
        {
            this.id = id;
            this.score = score;
        }

        public string Description()
        {
            return new StringBuilder().Append(id).Append(Delimeter).Append(score).ToString();
        }
    }
}
