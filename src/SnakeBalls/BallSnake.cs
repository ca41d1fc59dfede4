using GameFramework;
using GameFramework.SimpleGame;
using System;
using System.Collections.Generic;
using UniUtilities;
using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    /// <summary>
    /// Keeps a trail of head positions in points (index 0 at the head) and places every follower
    /// along it, one ball every Spacing units of path length. balls[0] is always the head and is
    /// the only ball with active movement.
    /// </summary>
    [AddComponentMenu("SnakeBalls/BallSnake")]
    public class BallSnake : GameBehaviour
    {
        public static Action onSnakeLengthChange;

        // Static
        private static BallSnake instance;

        [SerializeField]
        private int startBallCount = 5;
        private int startBallCount_save; // A challenge's start count lasts one load.

        public float trailResolution = 0.1f;
        public float spacing = 0.75f;
        public float spacingScale = 1;
        public float headDirectionSmoothTime = 0.05f;

        public ESnakeOrientationMode snakeOrientationMode;

        public Block deathBlock; // Bloc avec qui le serpent à perdu la dernière fois

        public bool useSmoothForHeadDirection;           

        // Private
        private Vector3 deathPosition;
        private List<Vector3> points = new List<Vector3>();
        private List<Ball> balls = new List<Ball>();
        private Ball mainBall; // La boule principale.
        private float currentHeadAngleVelocity;
        public SkinInfo currentSkin;


        // Properties
        public static BallSnake Instance { get { return instance; } }

        public List<Ball> Balls { get { return balls; } }
        public int BallCount { get { return balls.Count; } }
        public Ball MainBall { get { return mainBall; } }

        public int StartBallCount
        {
            get { return startBallCount; }
            set { startBallCount = value; }
        }

        public float TopY { get { return mainBall.transform.position.y + mainBall.Radius; } }
        public float DistanceTraveled { get { return MainBall.transform.position.y; } }

        /// <summary>
        /// Effective gap between ball centres along the trail, for example 0.75 * 1 = 0.75 world
        /// units. OnAwake overwrites spacing from the current skin, so the inspector value does not
        /// last.
        /// </summary>
        private float Spacing { get { return spacing * spacingScale; } }

        // Methods
        public void Give(int ballValue)
        {
            if (ColorModeManager.ModeEnabled)
            {
                // CreateBall appends at the tail. The loop then shifts every value one place
                // toward the tail so the new value can go on the head. For example [A,B,C] plus X
                // gives [A,B,C,?], then [A,A,B,C], then [X,A,B,C].
                CreateBall(ballValue);
                for (int i = balls.Count - 2; i >= 0; i--)
                    balls[(i + 1) % balls.Count].Value = balls[i].Value;
                balls[0].Value = ballValue;  // La boule de tête a la même couleur que la boule du mode partiel actuelle
            }
            else
            {
                // Here ballValue is a count of balls to append, not a colour.
                CreateBalls(ballValue); // On crée toutes les boules en une fois.
                UpdateSnakeBallsValue(); // On donne à toutes les boules leur valeur en fonction de leur position par rapport à la tête.
            }
            // Event
            OnSnakeLengthChange();

        }

        /// <summary>
        /// Only the current head can be hurt; hits reported by followers are ignored.
        /// </summary>
        public bool CanHit(Ball ball)
        {
            // On ne peut être blessé que par la boule principale.
            return ball == mainBall;
        }

        // Le serpent a raté une porte ou un bloc.
        public bool Hit(Ball ball, Block block)
        {
            if (!CanHit(ball))
                return false;

            // Brings the trail and followers up to this frame before positions are read from them.
            UpdateSnake();

            Vector3 position = Vector3.zero;

            // On supprime la boule principale.
            if (balls.Count > 0)
            {
                // The removed head's position becomes the death position if no ball is left.
                position = balls[0].movementController.Position_Visual;
                balls.RemoveAt(0);
                // Three-element skins keep the body sprite "0" on balls[1], as CreateBalls does.
                // Removing the head shifts a different ball into that slot.
                if (currentSkin.bodyElementCount == 3 && balls.Count >= 2)
                {
                    var sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/0");
                    balls[1].GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);
                }              
            }

            //Il ne reste plus de boule
            if (balls.Count <= 0)
            {
                // action
                deathPosition = position;
                deathBlock = block;

                // deathPosition and deathBlock are recorded before game over so OnContinue can
                // relaunch there.
                if(!BallMovementManager.Instance.disableGameOverAtDeath)
                    Game.Instance.GameOver();
            }
            else
            {
                // balls[0] is now the former second ball.
                var nextPosition = balls[0].movementController.Position_Visual; // On ne peut pas le récupérer avant d'avoir retiré la boule.

                var offsetDirection = position - nextPosition;
                var offsetDirectionNormalized = offsetDirection.normalized;
                // Finds the last trail point still ahead of the new head, measured along the
                // direction toward the old head. That point becomes points[0]. If both positions
                // coincide, the direction is zero and every dot is 0, so nothing is trimmed.
                int index = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    if (Vector3.Dot(nextPosition - points[i], offsetDirectionNormalized) >= 0)
                        break; // Si le vecteur de la boule secondaire à l'un des points la dépasse, on sélectionne ce point. 
                    index = i;
                }
                points.RemoveRange(0, index); // Tous les points plus petits sont effacés dans la liste de points.

                // The new head takes the old head's x and its own y.
                nextPosition.x = position.x; // On choisit que la boule qui prendra la place de la boule principale se décale latéralement.
                // SetMainBall promotes balls[0], giving it back its rigidbody, before it is moved and
                // the trail is rebuilt from it.
                SetMainBall();
                mainBall.movementController.Position_Physical = nextPosition;

                // Le premier point est propulsé en avant pour commencer à dessiner le serpent à partir du point actuel (faux en soit) de la boule principale.
                points[0] = nextPosition;
                UpdateSnake();
                // Renumbers values so the new head is 0.
                UpdateSnakeBallsValue();        
            }

            // Event
            OnSnakeLengthChange();

            return true;
        }

        protected override void OnLoadGame()
        {
            startBallCount = startBallCount_save;
            LaunchSnake(transform.position);
        }

        // Unity messages

        protected override void OnAwake()
        {
            // FindIndex gives -1 when the saved skin is not in SkinConfig, and indexing with -1
            // throws. The saved skin must therefore exist there.
            int index = SkinConfig.Instance.Infos.FindIndex(s=>s.skinIndex == PrefData.GetCurrentSkin());
            Debug.Log("UpdataSkin" + index);
            currentSkin = SkinConfig.Instance.Infos[index];
            spacing = currentSkin.Spacing;
            if (instance == null)
            {
                instance = this;
                startBallCount_save = startBallCount;
                // Only the surviving instance listens for continues. The subscription is removed
                // again in OnAwakeEnd.
                ContinueManager.onContinue += OnContinue;
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(gameObject);
            }
        }

        protected override void OnAwakeEnd()
        {
            if (instance == this)
                instance = null;

            ContinueManager.onContinue -= OnContinue;
        }

        /// <summary>
        /// Runs every rendered frame on the head's interpolated visual position, after the physics
        /// step has moved it.
        /// </summary>
        private void LateUpdate()
        {
            if (Game.Instance.IsGameOver)
                return; // Le gameplay est figé quand le jeu est terminé.

            UpdateSnake();
        }

        /// <summary>
        /// Value equals position, so 5 balls get 0,1,2,3,4 with the head at 0. Skipped in colour
        /// mode, where values are colours.
        /// </summary>
        private void UpdateSnakeBallsValue()
        {
            if (ColorModeManager.ModeEnabled)
                return;

            for (int i = 0; i < balls.Count; i++)
            {
                var ball = balls[i];
                ball.ForceSetValue(i);
            }
        }

        /// <summary>
        /// Moves points[0] to the head, adds a trail point when the head has moved far enough,
        /// orients the balls, walks the trail placing followers, then drops points no longer
        /// needed.
        /// </summary>
        private void UpdateSnake()
        {
            if (points.Count <= 0)
                return; // Le serpent tout entier est effacé.

            // On these big-head skins the trail starts slightly below the head's centre, 0.15 or
            // 0.1 units depending on type.
            if (currentSkin.skinKind == SkinKind.HeadBigger && currentSkin.bodyElementCount == 3)
            {
                if (currentSkin.skinType == SkinType.MGDZ || currentSkin.skinType == SkinType.BFX)
                {
                    points[0] = mainBall.movementController.Position_Visual + new Vector3(0, -0.15f, 0);
                }
                else
                {
                    points[0] = mainBall.movementController.Position_Visual + new Vector3(0, -0.1f, 0);
                }
                
            }
            else
            {
                points[0] = mainBall.movementController.Position_Visual;
            }


            // ------------ Les calculs de l'effet trail se font sur le rendu ------------
            if (points.Count == 1)
            {
                // Guarantees at least one segment, even a zero-length one.
                points.Add(points[0]);
            }
            else
            {
                // Squared lengths avoid a square root, so 0.1 is compared as 0.01. Below that
                // threshold points[0] just slides; at or above it, the old head position is kept
                // as a new trail point.
                var firstSegmentSqrLength = (points[0] - points[1]).sqrMagnitude;
                if (firstSegmentSqrLength >= trailResolution * trailResolution)
                {
                    // On insère à l'index 1 un point pour clamper les positions excessivement rapprochées de la tête du serpent.
                    points.Insert(1, points[0]);
                }
            }

            // Mise à jour de l'orientation de la boule principale qui fait la tête
            if (snakeOrientationMode == ESnakeOrientationMode.Fixed)
            {
                mainBall.ballImage.transform.up = Vector3.up;
            }
            else
            {
                // Horizontal comes from the rigidbody, but vertical comes from the smoothed target
                // velocity.
                var v = mainBall.movementController.rigidbodyComponent.velocity;
                v.y = mainBall.movementController.VerticalVelocity; // Ajustement : on force l'orientation d'avancer verticalement.
                v.z = 0;

                var direction =
                    (v != Vector3.zero) ? v : // oriente la boule principale dans la direction donnée.
                    Vector3.up; // fixé verticalement.

                if (useSmoothForHeadDirection)
                {
                    var currentMainBallAngle =
                            Angle2DUtility.Angle(mainBall.ballImage.transform.up);

                    var nextMainBallAngle =
                        Angle2DUtility.Angle(direction);

                    // SmoothDampAngle handles wrap-around at 360. The velocity is kept between
                    // frames and reset in LaunchSnake.
                    currentMainBallAngle = Mathf.SmoothDampAngle(currentMainBallAngle, nextMainBallAngle, ref currentHeadAngleVelocity, headDirectionSmoothTime);

                    mainBall.ballImage.transform.up = Angle2DUtility.VectorFromAngle(currentMainBallAngle);
                }
                else
                {
                    mainBall.ballImage.transform.up = direction;
                }
            }

            // Mise à jour de l'orientation des autres boules qui suivent
            var ballIndex = 1; // La première boule est déjà assignée, on démarre donc à la deuxième.
            var firstDesirableBallSpacing = Spacing; // doit être apprécié comme le spacing des boules une par une primordialement avant la première
            // Remaining path length before the next ball, carried across segments. With spacing
            // 0.75 and segments 0.5 then 1.0: no ball fits in the first, leaving 0.25. The second
            // gets balls at 0.25 and 1.0 into it, and 0.75 carries on.
            var nextBallSpacing = firstDesirableBallSpacing; // Doit être apprécié comme le spacing princeps vers la prochaine boule. Affection d'un point à l'autre.
            int i = 0;
            // Stops when every follower is placed or the trail runs out.
            for (; i < points.Count - 1 && ballIndex < balls.Count; i++)
            {
                var p0 = points[i];
                var p1 = points[i + 1];
                var distance = (p1 - p0).magnitude;

                // On effectue la correction de répartition des balles que si les points sont atteignables physiquement.
                if (distance > 0) // Pas besoin de rattraper les points qui collent à la même position.
                {
                    var direction = (p1 - p0).normalized;
                    var point = p0; // On affecte un point intermédiaire provisoire pour chercher une position entre deux points ("lerp" entre deux points).

                    // Tant que la position entre deux points (léger décalage de positionement) n'est pas inférieure à la distance entre les deux points.
                    for (var ballCount = balls.Count; nextBallSpacing <= distance && ballIndex < ballCount; ballIndex++, nextBallSpacing = firstDesirableBallSpacing)
                    {
                        // "Lerp" de remise en place de la position.
                        point += direction * nextBallSpacing;
                        distance -= nextBallSpacing;

                        // "interpolation" de la prochaine boule
                        var ball = balls[ballIndex];
                        ball.transform.position = point;

                        Vector3 up = Vector3.zero;

                        if (snakeOrientationMode == ESnakeOrientationMode.Fixed)
                        {
                            // Alors, trajectoire horizontale, orientation strictement verticale pour les boules.
                            up = Vector3.up;
                        }
                        else
                        {
                            var prevBall = balls[ballIndex - 1];
                            Ball nextBall = null;

                            switch (snakeOrientationMode)
                            {
                                case ESnakeOrientationMode.LookNextBall: nextBall = ball; break;                         
                                // The ball behind has not been placed yet this frame, so its
                                // position here is from the previous frame.
                                case ESnakeOrientationMode.FollowTangent: nextBall = (ballIndex <= ballCount - 2) ? balls[ballIndex + 1] : ball; break;
                            }

                            var lookDirection = prevBall.transform.position - nextBall.transform.position;

                            // Overlapping balls give a zero direction, and up is used instead.
                            if (lookDirection != Vector3.zero)
                            {
                                up = lookDirection;
                            }
                            else
                            {
                                up = Vector3.up;
                            }
                        }

                        ball.ballImage.transform.up = up;
                    }

                    // Calcule de la prochaine position rattachée au premier point, car "nextBallSpacing > distance". 
                    // Le point découvert reste le même par rapport au premier point tant que nextBallSpacing reste supérieur à distance.
                    nextBallSpacing -= distance; 
                }
            }

            // On repousse les boules restantes sur le dernier point.
            var p = points[points.Count - 1];
            // Followers the trail is too short for are stacked on its last point, as happens right
            // after launch.
            for (var j = ballIndex; j < balls.Count; j++)
                balls[j].transform.position = p;

            // ------------ On supprime les points qui ne seront plus jamais utilisés ------------
            i++;
            if (i < points.Count)
                points.RemoveRange(i, points.Count - i);
        }


        private void OnDrawGizmos()
        {
            for (int i = 0; i < points.Count - 1; i++)
            {
                var p0 = points[i];
                var p1 = points[i + 1];

                Gizmos.DrawLine(p0, p1);
            }
        }

        public void UpdataSkin()
        {
            int index = SkinConfig.Instance.Infos.FindIndex(s => s.skinIndex == PrefData.GetCurrentSkin());
            Debug.Log("UpdataSkin" + index);
            currentSkin = SkinConfig.Instance.Infos[index];
            spacing = currentSkin.Spacing;
            // Rebuilds the whole snake so every ball takes the new skin's sprites.
            LaunchSnake(transform.position);
            BallItemFactory.Instance.RealClear();
        }

        /// <summary>
        /// Seeds the trail with two identical points so UpdateSnake always has a segment. All
        /// followers start stacked on the head.
        /// </summary>
        public void LaunchSnake(Vector3 position)
        {
            points.Clear();
            CreateBalls();
            SetMainBall();

            mainBall.movementController.Position_Physical = position;

            points.Add(mainBall.movementController.Position_Visual);
            points.Add(points[0]);
            UpdateSnakeBallsValue();

            currentHeadAngleVelocity = 0;
        }

        /// <summary>
        /// balls must not be empty. The head gets the head sprite and size, and a non-trigger
        /// collider so it collides physically.
        /// </summary>
        private void SetMainBall()
        {
            mainBall = balls[0];

            // Register ball to the ball manager
            BallManager.Instance.SetMainBall(mainBall);

            // Ball control
            mainBall.movementController.Active = true;

            var sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/head");
            mainBall.GetComponent<BallImage>().UpdateBallImg(currentSkin.HeadSizeDelta, sprite);

            
            mainBall.GetComponent<SphereCollider>().isTrigger = false;
        }

        private void ClearBalls()
        {
            // The manager's reference is cleared before the balls go back to the pool.
            BallManager.Instance.SetMainBall(null);

            foreach (var ball in balls)
                ball.DestroyPoolInstance();

            balls.Clear();
        }

        private void CreateBalls()
        {
            ClearBalls(); // On supprime toutes les balles existantes

            if (ColorModeManager.ModeEnabled)
            {
                // On génère le premier cycle de couleur
                var colorCount = ColorModeManager.Instance.ColorCount; // On récupère le nombre de couleur proposées
                // One colour per ball cycling, for example 3 colours × 2 sequences = 6 balls
                // valued 0,1,2,0,1,2.
                var ballCount = colorCount * ColorModeManager.Instance.startSequenceCount; // Nombre balles - un cycle de couleur
                for (int i = 0; i < ballCount; i++)
                    CreateBall(i % colorCount); // La boule possède la couleur de son index (et cela boucle à mesure que l'on avance)

                CreateBall(-1); // On génère la boule principale.
            }
            else
            {
                // On génère x boules (valeur par défaut)
                CreateBalls(startBallCount);
            }
        }

        private void CreateBalls(int ballCount)
        {
            // For tailed skins, the current last ball held the "end" sprite. It goes back to a
            // body sprite because new balls are appended after it.
            if(currentSkin.skinKind== SkinKind.HeadBiggerAndTail)
            {
                if (balls.Count > 1)
                {
                    var bodyElementCount = currentSkin.bodyElementCount;
                    Sprite sprite = default(Sprite);
                    switch (bodyElementCount)
                    {
                        case 1:
                            sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/0");
                            Util.GetLast(balls).GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);
                            break;
                        case 2:
                            sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/" + (balls.Count - 1) % 2);
                            Util.GetLast(balls).GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);
                            break;
                        default:
                            break;
                    }
                }
                
            }

            // Each new ball goes on the tail with movement off. Its sprite depends on
            // bodyElementCount: 0 uses the head sprite, 1 uses "0", and 2 alternates "0"/"1" by
            // index parity unless the skin is HeadBigger.
            for (int i = 0; i < ballCount; i++)
            {
                Ball ball = BallFactory.Instance.CreateBall();
                ball.BallSnake = this;
                ball.movementController.Active = false; // On désactive les balles qui suivent le mouvement (puisque la balle principale est déjà créée).

                var bodyElementCount = currentSkin.bodyElementCount;
                Sprite sprite = default(Sprite);
                switch (bodyElementCount)
                {
                    case 0:
                        sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/head");
                        ball.GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);
                        break;
                    case 1:               
                        sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/0");
                        ball.GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);                      
                        break;
                    case 2:
                        if (currentSkin.skinKind == SkinKind.HeadBigger)
                        {
                            sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/head");
                            ball.GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);                         
                        }
                        else
                        {
                            sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/" + balls.Count % 2);
                            ball.GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);
                        }                  
                        break;
                    case 3:
                        if (currentSkin.skinKind != SkinKind.HeadBodySame)                       
                        {
                            if (currentSkin.skinKind == SkinKind.HeadBigger)
                            {
                                sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/0");
                                ball.GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);
                            }
                            else
                            {
                                sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/1");
                                ball.GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);
                            }
                        }
                        else
                        {
                            sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/0");
                            ball.GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);
                        }                    
                        break;
                    default:
                        break;
                }


                balls.Add(ball);

                // Each new ball is put first among its siblings; under a Canvas, later siblings
                // draw on top, so earlier balls cover newer ones.
                ball.transform.SetAsFirstSibling();
            }
            if(currentSkin.skinKind == SkinKind.HeadBiggerAndTail)
            {
                // The last ball always shows the tail sprite on this skin kind.
                var sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/end");
                Util.GetLast(balls).GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);
                
            }
            
            if (currentSkin.bodyElementCount == 3&&balls.Count > 2)
            {
                var sprite = Resources.Load<Sprite>("Skin/Sprite/" + currentSkin.skinIndex + "/0");
                balls[1].GetComponent<BallImage>().UpdateBallImg(currentSkin.BodySizeDelta, sprite);
            }
        }

        // Le serpent regagne une position en première place
        private void CreateBall(int ballValue)
        {
            Ball ball = BallFactory.Instance.CreateBall();
            ball.Value = ballValue;
            ball.BallSnake = this;
            ball.movementController.Active = false; // On désactive pour l'instant le mouvement tant que la mainBall n'est pas rajoutée en sélectionée.

            balls.Add(ball);

            ball.transform.SetAsFirstSibling();
        }

        private void OnContinue()
        {
            Debug.Log("OnContinue");
            // Restores a fresh snake of the start length at the death spot. The killing block is
            // removed unless its pool instance is already destroyed.
            LaunchSnake(deathPosition); // Relance le serpent
            if (deathBlock != null && !deathBlock.PoolInstanceIsDestroyed)
                deathBlock.Kill(false); // on supprime le bloc
        }       

        private void OnSnakeLengthChange()
        {
            if(onSnakeLengthChange != null)
                onSnakeLengthChange();

        }
    }
}
