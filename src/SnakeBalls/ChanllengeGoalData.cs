using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// The goals of the 50 challenge levels, read once from Resources/Challenge/ChallengeGoalData
    /// (CSV: a header row, then one row a level in level order: GoalType, Data0, Data1, Data2,
    /// Mission). Lazy singleton like SkinConfig.
    /// </summary>
    public class ChanllengeGoalData
    {
        public enum GoalType
        {
            BreakBlock,
            SnakeLength,
            Score,
            SurviveDuringXTime,
            DieQuick,
            ScoreXInYTime,
            GoTheDistance,
            BestScore,
            TravelXInYTime
        }

        /// <summary>
        /// One level's goal. data always holds three numbers; what each means depends on goalType
        /// (GameView applies them):
        /// BreakBlock [blocks, lowest block value, -]; SnakeLength [length, -, -]; Score [score, -, -];
        /// SurviveDuringXTime and DieQuick [seconds, start balls, speed bonus];
        /// ScoreXInYTime [seconds, score, speed bonus]; GoTheDistance [distance, speed bonus, -];
        /// BestScore [score, speed bonus, -]; TravelXInYTime [seconds, distance, speed bonus].
        /// mission is the text shown for the level, with XXX, YYY and ZZZ standing for data[0..2].
        /// </summary>
        [System.Serializable]
        public class GoalData
        {
            public GoalType goalType;
            public float[] data;
            public string mission;

            public string GetMissionText()
            {
                return mission.Replace("XXX", data[0].ToString())
                              .Replace("YYY", data[1].ToString())
                              .Replace("ZZZ", data[2].ToString());
            }
        }

        private const string FILE_PATH = "Challenge/ChallengeGoalData";

        private static ChanllengeGoalData instance;

        /// <summary>
        /// Indexed by the zero-based challenge index.
        /// </summary>
        public List<GoalData> goalDatas;

        private ChanllengeGoalData()
        {
            goalDatas = new List<GoalData>();
            LoadGoalData();
        }

        public static ChanllengeGoalData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ChanllengeGoalData();
                }
                return instance;
            }
        }

        private void LoadGoalData()
        {
            TextAsset textAsset = Resources.Load<TextAsset>(FILE_PATH);
            ZHCSVLoader csvLoader = new ZHCSVLoader();
            csvLoader.ReadMultiLine(textAsset.text);

            // Row 0 is the header. Numbers are written with a dot whatever the device's culture.
            for (int row = 1; row < csvLoader.GetRow(); row++)
            {
                GoalData goalData = new GoalData();
                goalData.goalType = (GoalType)System.Enum.Parse(typeof(GoalType), csvLoader.GetValueAt(0, row));
                goalData.data = new float[3];
                for (int i = 0; i < 3; i++)
                {
                    goalData.data[i] = float.Parse(csvLoader.GetValueAt(i + 1, row), CultureInfo.InvariantCulture);
                }
                goalData.mission = csvLoader.GetValueAt(4, row);
                goalDatas.Add(goalData);
            }
        }
    }
}
