/*
 * Builds a challenge's mission description from localised lines. Each MissionTextModifier fetches
 * its string by id and replaces "[0]", "[1]" and so on with the integer from the skin item at that
 * index. Items that are not SkinItem_IntBase leave their placeholder in the text. The outer method
 * puts a newline and "- " before each line, so the result starts with a newline and is empty when
 * there are no modifiers.
 */
using GameFramework.SimpleGame;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UniSkin;
using DG.Tweening;
using UniLocalisation;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/ChallengeLocalisedMissionTextModifiers")]
    public class ChallengeLocalisedMissionTextModifiers : MonoBehaviour
    {
        [System.Serializable]
        public class MissionTextModifier
        {
            #region Fields

            public string localisationId;
            public List<SkinItemBase> skinItems;

            #endregion
            #region Methods

            public string GetMissionText()
            {
                string value = Localisation.GetString(this.localisationId);

                for (int i = 0; i < skinItems.Count; i++)
                {
                    string key = "[" + i + "]";
                    SkinItemBase skinItemBase = skinItems[i];

                    if (skinItemBase is SkinItem_IntBase)
                    {
                        // Example: "Reach [0] points" with item 0 returning 50 becomes "Reach 50
                        // points".
                        value = value.Replace(key, (skinItemBase as SkinItem_IntBase).GetInt(0, 1).ToString());
                    }
                }

                return value;
            }

            #endregion
        }

        #region Fields

        public List<MissionTextModifier> modifiers;
        #endregion

        #region Methods

        public string GetMissionText()
        {
            string text = string.Empty;

            foreach (var modifier in this.modifiers)
            {
                text += "\n- " + modifier.GetMissionText();
            }

            return text;
        }
        #endregion


    }
}
