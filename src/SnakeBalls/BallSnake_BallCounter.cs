/*
 * Shows the snake's ball count as a label every LateUpdate and, when place is set, moves the label
 * onto the head ball. The text color is picked from the saved theme each time the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BallSnake_BallCounter")]
    public class BallSnake_BallCounter : MonoBehaviour
    {
        public BallSnake ballSnake;
        public Text valueTextComponent;
        public bool place = true; // place le texte sur la boule principale.

        // Properties
        public int Value { get { return ballSnake.BallCount; } }

        // Unity messages

        private void OnEnable()
        {
            if (PrefData.GetUseGameTheme() == GameTheme.LightBlue)
            {
                valueTextComponent.color = Color.black;
            }
            else
            {
                valueTextComponent.color = Color.white;
            }
        }

        private void LateUpdate()
        {
            UpdateText();
        }

        private void UpdateText()
        {

            if (Value <= 0)
            {
                valueTextComponent.enabled = false;
            }
            else
            {
                valueTextComponent.enabled = true;
                
            }
            // With five balls the label reads 4. With no balls it would read -1, but the label has
            // just been disabled.
            valueTextComponent.text = (Value - 1).ToString(); // NE PAS AFFICHER LA BALLE DE TETE

            Ball mainBall = ballSnake.MainBall;
            if (mainBall == null)
                return;

            if (place)
                transform.position = mainBall.transform.position;
        }
    }
}
