using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Landetor.Common
{
    /// <summary>
    /// Provides The Definition For Time.
    /// </summary>
    public class Time
    {
        #region Properties
        /// <summary>
        /// Gets and sets the unique value.
        /// </summary>
        [Key]
        public int Value { get; set; }
        /// <summary>
        /// Gets and sets the text that represents the time.
        /// </summary>
        public string Text { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Returns the string representation of the object.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // For example, Value 20 gives "20|9:30 AM".
            return String.Format("{0}|{1}", Value.ToString(), Text);
        }
        /// <summary>
        /// Returns the time representation of the incoming value.
        /// </summary>
        /// <param name="value">Value to search for.</param>
        /// <returns>Time representation of the incoming value.</returns>
        public static Time GetTime(int value)
        {
            // Values run from 1 to 48, and any other value returns null. Each call builds a new
            // list.
            return (from time in Time.GetTimes() where time.Value == value select time).FirstOrDefault();
        }
        /// <summary>
        /// Returns the time representation of the incoming value.
        /// </summary>
        /// <param name="text">Text to search for.</param>
        /// <returns>Time representation of the incoming value.</returns>
        public static Time GetTime(string text)
        {
            // This is an exact, case-sensitive match such as "9:30 AM". Hours have no leading
            // zero.
            return (from time in Time.GetTimes() where time.Text == text select time).FirstOrDefault();
        }
        /// <summary>
        /// Returns the time representation of the incoming value.
        /// </summary>
        /// <param name="dateTime">DateTime to search for.</param>
        /// <returns>Time representation of the incoming value.</returns>
        public static Time GetTime(DateTime dateTime)
        {
            // This depends on the current culture's short time format. It matches only times on
            // the hour or half hour, or 11:59 PM, and returns null otherwise.
            return (from time in Time.GetTimes() where time.Text.ToLower() == dateTime.ToShortTimeString().ToLower() select time).FirstOrDefault();
        }
        /// <summary>
        /// Returns the list of Times that match the given criteria.
        /// </summary>
        /// <param name="start">Start interval position of the list to return.</param>
        /// <param name="end">End interval position of the list to return.</param>
        /// <returns>List of Times that match the given criteria.</returns>
        public static List<Time> GetTimeframe(int start, int end)
        {
            // Both bounds are inclusive. A start greater than end gives an empty list.
            return (from time in GetTimes() where time.Value >= start && time.Value <= end select time).ToList();
        }
        /// <summary>
        /// Gets a list of Times.
        /// </summary>
        /// <returns>List of all Times of the day.</returns>
        public static List<Time> GetTimes()
        {
            // Builds 48 entries where Value v is (v - 1) * 30 minutes after midnight, so 20 is
            // 9:30 AM. Entry 48 is the exception and reads 11:59 PM.
            List<Time> times = new List<Time>();
            int nHours = 0;
            int totalHours = 12;
            int hours = 12;
            string minSecs = "00";
            string timespan = "AM";
            for (int time = 1; time <= 48; time++)
            {
                // Set Hours Based On Time ...
                if ((time == 1) || (time == 25)) hours = 12;
                // Resetting nHours to 11 at entry 26 makes the PM hours repeat the AM sequence.
                if ((time == 2) || (time == 26)) nHours = 11;
                // Modulus To Check For Evens ...
                int result = (time % 2);
                // If Result Is Zero It Is An Even Number ...
                // All Odd Numbers Will Be On The Hour And Evens On The Half ...
                if (result == 0) minSecs = "30";
                else minSecs = "00";
                // Need To Change AM ...
                if (time == 48) minSecs = "59";
                // Entries 25 to 48 are PM.
                if (time >= 25) timespan = "PM";
                string text = String.Format("{0}:{1} {2}", hours.ToString(), minSecs, timespan);
                Time item = new Time { Value =  time, Text = text };
                times.Add(item);
                // Change The Hour After Every Second Entry ...
                // This Will Allow Those Odd And Even.
                if (result == 0)
                {
                    // After entry 2k the hour becomes k. For example, it is 1 after entry 2 and 12
                    // after entry 24, which entry 25 also sets.
                    hours = totalHours - nHours;
                    nHours--;
                }
            }
            return times;
        }
        #endregion
    }
}
