/*
 * Each frame sets the orthographic size, which is half the view height, so the view spans width
 * world units across. A 1080x1920 screen with width 10.8 gives 9.6.
 */
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/CameraAdaptSizeToKeepSameWidth")]
    [ExecuteInEditMode]
    public class CameraAdaptSizeToKeepSameWidth : MonoBehaviour
    {
        #region Fields

        public Camera cameraComponent;
        public float width = 10.8f;

        #endregion

        #region MonoBehaviour Callbacks

        private void LateUpdate()
        {
            int screenWidth = Screen.width;
            int screenHeight = Screen.height;

            // Skips the update while the screen width reads zero, which would divide by zero.
            if (screenWidth != 0)
            {
                this.cameraComponent.orthographicSize = 0.5f * this.width * screenHeight / screenWidth;
            }
        }

        #endregion
    }
}
