/*
 * Creates 50 challenge blocks and scrolls the list to the current custom challenge, or else to the
 * highest completed one, aligned to the start of its row of three.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SnakeBalls
{
    public class ChanllengeButtons : MonoBehaviour
    {
        public ChallengeBlock challengeBlockItem;
        public Transform itemParentTrans;
        private ChallengeBlock lastBlock;
        public ScrollRect scroll;
        // Start is called before the first frame update
        void Start()
        {
            for (int i = 0; i < 50; i++)
            {
                lastBlock = Instantiate(challengeBlockItem, itemParentTrans);
            }

            int scrollIndex = 0;
            if (ChallengeManager.CustomChallengeModel)
            {
                scrollIndex = ChallengeManager.curChallengeIndex - ChallengeManager.curChallengeIndex % 3;
            }
            else
            {
                for (int i = 49; i >= 0; i--)
                {
                    if (ChallengeCompletionSave.GetChallengeCompleted(i))
                    {
                        scrollIndex = i;
                        break;
                    }
                }
            }

            // Rounds down to the start of the row, so index 13 becomes 12; the custom branch is
            // already aligned, so this step leaves it unchanged.
            scrollIndex -= scrollIndex % 3;

            // Index 0 maps to the top (1) and index 49 to the bottom (0); index 12 gives 1 -
            // 12/49, about 0.755.
            scroll.verticalNormalizedPosition = 1f - (float)scrollIndex / 49;

        }
    }
}
