/*
 * A numbered tile on the challenge selection screen. In Start its value becomes its sibling index,
 * so hierarchy order decides the number. The label shows value+1, so index 0 shows "1", while
 * BlockColorManager picks the color from the zero-based value. The setter refreshes only on
 * change, so OnEnable refreshes explicitly for the serialized value.
 */
using SnakeBalls;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/ChallengeBlock")]
    [SelectionBase]
    [ExecuteInEditMode]
    public class ChallengeBlock : MonoBehaviour
    {
        #region Fields


        [SerializeField]
        private int value;
        public Text valueTextComponent;
        public Image colorImage;
        #endregion

        #region Properties

        public int Value
        {
            get
            {
                return this.value;
            }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    this.OnValueChange();
                }
            }
        }

        #endregion

        #region MonoBehaviour Callbacks

        private void OnEnable()
        {
            this.OnValueChange();
        }

        private void Start()
        {
            this.Value = this.transform.GetSiblingIndex();
        }

        #endregion

        #region Methods

        private void OnValueChange()
        {
            // One-based for display only; the stored value stays zero-based.
            this.valueTextComponent.text = (this.value + 1).ToString();

            this.colorImage.color = BlockColorManager.Instance.GetBlockColor(this.value);
        }

        #endregion
    }
}
