using UniPool;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Base of what the Spawner puts ahead of the snake (blocks, bars, ball items). Extent is half
    /// the item's height around its position: once the item's top has fallen below the camera's
    /// view, the item goes back to its pool.
    /// </summary>
    public abstract class SpawnItem : PoolInstance
    {
        // Properties
        protected abstract float Extent { get; }

        // Unity messages
        protected void LateUpdate()
        {
            Camera cameraComponent = Camera.main;
            if (cameraComponent == null)
                return;

            // orthographicSize is half the visible height, so this is the bottom of the view.
            float cameraBottomY = cameraComponent.transform.position.y - cameraComponent.orthographicSize;
            if (transform.position.y + Extent < cameraBottomY)
                DestroyPoolInstance();
        }
    }
}
