/*
 * Links a collider object back to the Ball it belongs to.
 */
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/Ball_Collider")]
    public class Ball_Collider : MonoBehaviour
    {
        // Component
        public Ball ball;
    }
}
