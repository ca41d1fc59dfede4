/*
 * A pooled particle effect shown where a block dies. Awake saves the renderer's sorting layer and
 * GameObject layer. SetAsPopUpFx moves the effect to the "PopUpFx" sorting layer and the UI layer.
 * OnDestroy_Pool restores the saved values on release, so a reused effect starts on its prefab
 * layers. LateUpdate sends the effect back to the pool once its particles are done.
 */
using UniPool;
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BlockFx")]
    [SelectionBase]
    public class BlockFx : PoolInstance
    {
        #region Fields

        public ParticleSystem particleSystemComponent;
        public string skinColorName = "BlockFx";

        private ParticleSystemRenderer particleSystemRenderer;
        private string sortingLayerName_save;
        private int layer_save;

        #endregion

        #region Methods

        public void SetAsPopUpFx()
        {
            this.particleSystemRenderer.sortingLayerName = "PopUpFx";
            this.particleSystemRenderer.gameObject.layer = LayerMask.NameToLayer("UI");
        }

        public void InitializeColor(int blockValue)
        {
            if (ColorModeManager.ModeEnabled)
            {
                Color color = ColorModeManager.Instance.colors[blockValue];
            }
        }

        public override void OnDestroy_Pool()
        {
            if (this.particleSystemRenderer != null)
            {
                this.particleSystemRenderer.sortingLayerName = this.sortingLayerName_save;
                this.particleSystemRenderer.gameObject.layer = this.layer_save;
            }
        }

        #endregion

        #region MonoBehaviour Callbacks

        private void Awake()
        {
            this.particleSystemRenderer = this.GetComponent<ParticleSystemRenderer>();
            // Captured once per object, before any SetAsPopUpFx call, so the restore always
            // returns to the prefab's layers.
            this.sortingLayerName_save = this.particleSystemRenderer.sortingLayerName;
            this.layer_save = this.particleSystemRenderer.gameObject.layer;
        }

        private void LateUpdate()
        {
            // IsAlive() with no argument also checks child systems, so the effect is released only
            // after every child has finished.
            if (!this.particleSystemComponent.IsAlive())
            {
                this.DestroyPoolInstance();
            }
        }

        #endregion
    }
}
