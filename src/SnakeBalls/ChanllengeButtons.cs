using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SnakeBalls
{
    public class ChanllengeButtons : MonoBehaviour
    {
        public ChallengeBlock challengeBlockItem;
        public Transform itemParentTrans;
        private ChallengeBlock temp;
        public ScrollRect scroll;
        // Start is called before the first frame update
        void Start()
        {
            // Fixed 50 blocks; the scroll maths below assumes indices 0 to 49.
            for (int i = 0; i < 50; i++)
            {
                temp = Instantiate(challengeBlockItem, itemParentTrans);
            }

            int refreshCount = 0;
            if (ChallengeManager.CustomChallengeModel)
            {
                refreshCount = ChallengeManager.curChallengeIndex - ChallengeManager.curChallengeIndex % 3;
            }
            else
            {
                // Highest completed index; stays 0 if none, which leaves the list at the top.
                for (int i = 49; i >= 0; i--)
                {
                    if (ChallengeCompletionSave.GetChallengeCompleted(i))
                    {
                        refreshCount = i;
                        break;
                    }
                }
            }

            // Snap to a multiple of 3, then map to a scroll fraction where 1 is the top: index 17
            // gives 15, and 1 - 15/49 ≈ 0.69.
            refreshCount -= refreshCount % 3;

            float v = (1f - (float)refreshCount / (float)49);
            scroll.verticalNormalizedPosition = v;

        }
    }
}
