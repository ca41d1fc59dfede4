using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Pooled ball creator with a single instance. BallSnake takes every ball it adds from here
    /// and gives them back with DestroyPoolInstance.
    /// </summary>
    [AddComponentMenu("SnakeBalls/BallFactory")]
    public class BallFactory : UniPool.Pool<Ball>
    {
        // Components
        public Transform ballsRoot;

        // Static
        private static BallFactory instance;

        // Properties
        public static BallFactory Instance { get { return instance; } }

        // Unity messages
        protected override void Awake()
        {
            if (instance == null)
            {
                instance = this;
                base.Awake();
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

        // Methods
        public Ball CreateBall()
        {
            var ball = CreatePoolInstance();
            // BallSnake places the ball itself, so only the parent matters here.
            ball.transform.SetParent(ballsRoot, false);

            return ball;
        }
    }
}
