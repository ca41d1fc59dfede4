using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Knows the ball that currently leads the snake. BallSnake sets it each time a new head is
    /// chosen and clears it before its balls go back to the pool, so MainBall can be null.
    /// </summary>
    [AddComponentMenu("SnakeBalls/BallManager")]
    public class BallManager : MonoBehaviour
    {
        // Private
        private static BallManager instance;

        private Ball mainBall;

        // Properties
        public static BallManager Instance { get { return instance; } }
        public Ball MainBall { get { return mainBall; } }

        // Methods
        public void SetMainBall(Ball ball)
        {
            mainBall = ball;
        }

        // Unity messages
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }
    }
}
