// Stands in for Umeng.GA, the Umeng analytics plugin's game API (levels and bonuses).
// Each call logs "Umeng <Method>(args)" and is kept in GA.Calls.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class GA
    {
        public enum BonusSource
        {
            Source2 = 2,
            Source3 = 3,
            Source4 = 4,
            Source5 = 5
        }

        public static List<string> Calls = new List<string>();

        // Runner.Boot: forget the calls.
        private static void ResetForBoot()
        {
            Calls.Clear();
        }

        private static void Note(string call)
        {
            Calls.Add(call);
            Debug.Log("Umeng " + call);
        }

        public static void StartLevel(string level)
        {
            Note("StartLevel(" + level + ")");
        }

        public static void FinishLevel(string level)
        {
            Note("FinishLevel(" + level + ")");
        }

        public static void FailLevel(string level)
        {
            Note("FailLevel(" + level + ")");
        }

        public static void Bonus(string item, int amount, double price, BonusSource source)
        {
            Note("Bonus(" + item + ", " + amount + ", " + price + ", " + source + ")");
        }
    }
}
