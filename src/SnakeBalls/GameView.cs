/*
 * Runs the in-game HUD for one play session. It copies score changes into ScoreText, counts play
 * time outside challenge mode, keeps the longest time in PlayerPrefs, applies the selected theme's
 * coin sprite, text and mask colors, and toggles pause and background audio. In challenge mode,
 * Start instantiates checkerPre and attaches a goal component chosen by
 * ChallengeManager.curChallengeGoalData.goalType. It wires that component into the progression
 * counter and the completion checker, adjusts snake, spawn and speed settings for the goal, and
 * then calls ChallengeManager.Instance.OnChallengeStart. Awake attaches the handler for the paid
 * banner-removal button.
 */
using DG.Tweening;
using GameFramework;
using GameFramework.Ball;
using GameFramework.SimpleCanvasView;
using GameFramework.SimpleGame;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SnakeBalls
{
    public class GameView : MonoBehaviour
    {
        public static GameView Instance;

        public GameObject coinObj;
        public Text coinText;
        public Text ScoreText;
        public Text chanllengeHintText;

        public GameObject checkerPre;

        public bool hasRevive;
        public bool hasPayRevive;

        public GameObject christmasSnow;

        /// <summary>
        /// Seconds added by Update from Time.deltaTime. Nothing in this class resets it, so it
        /// counts from the moment this component was created.
        /// </summary>
        float gameTime;
        public GameObject pauseGo;
        public GameObject pauseBtn;
        private void Awake()
        {
            Instance = this;

            // FindGameObjectWithTag returns null when no object has the sound tag, and this line
            // then throws. SoundCon depends on bgAud being set here.
            bgAud = GameObject.FindGameObjectWithTag("sound").GetComponent<AudioSource>();

            closeBanBtn.SetActive(false);
            // The sound icon starts hidden only when the stored AudioState is exactly close, so a
            // missing key counts as sound on. Only the icon is set here; bgAud.enabled changes
            // only in SoundCon.
            if (PlayerPrefs.GetString("AudioState") == "close")
            {
                soundGo.SetActive(false);
            }
            else
            {
                soundGo.SetActive(true);
            }

            // The button hides itself and closes the banner at once, before the payment result
            // arrives. On a successful PayAndroid callback, the ad-free flag is saved through
            // PrefData.RemoveAD, the SDK closes banners, sets its awake time to 999 and removes
            // ads, and NO_ADS is logged. A failed payment does nothing more, so the button stays
            // hidden for the rest of this view's life.
            closeBanBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                closeBanBtn.SetActive(false);
                TJSDKBase.Instance.CloseBanner();
                TJSDKBase.Instance.PayAndroid("6", "去除广告", "1-个", it => {
                    if (it)
                    {
                        PrefData.RemoveAD();
                        TJSDKBase.Instance.CloseBanner();
                        TJSDKBase.Instance.SetAwakeTime(999);
                        TJSDKBase.Instance.RemoveAd();
                        TJSDKBase.Instance.AnalyzeEvent("NO_ADS", null);
                    }
                });

            });
        }
        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable stops the static onScoreChange event
            // from calling into a disabled or destroyed view.
            ScoreManager.onScoreChange += OnScoreChange;
        }
        private void OnDisable()
        {
            ScoreManager.onScoreChange -= OnScoreChange;
        }
        private void OnDestroy()
        {
            TJSDKBase.Instance.CloseBanner();
        }
        private void Update()
        {
            // Challenge runs add nothing to gameTime, so it stays 0 there and SetGameTime cannot
            // raise the record during a challenge.
            if (!ChallengeManager.CustomChallengeModel)
            {
                gameTime += Time.deltaTime;
            }
        }
        public float GetGameTime()
        {
            return gameTime;
        }

        public void SetGameTime()
        {
            // Only a strictly longer time overwrites GameTimeRecord. For example, a stored 42.5
            // and a current 40.1 leave the record unchanged. Because gameTime is never reset here,
            // repeated calls during one run can only raise the record.
            if (gameTime > GetGameTimeRecord())
            {
                PlayerPrefs.SetFloat("GameTimeRecord", gameTime);
            }
        }
        public float GetGameTimeRecord()
        {
            // Returns 0 until a record has been saved.
            return PlayerPrefs.GetFloat("GameTimeRecord", 0);
        }
        private void OnScoreChange()
        {
            // Start hides ScoreText in challenge mode, so score updates are skipped there.
            if (ChallengeManager.CustomChallengeModel)
            {
                return;
            }
            ScoreText.text = ScoreManager.Instance.Score.ToString();
        }

        private void InitTheme()
        {
            if (PrefData.GetUseGameTheme() == GameTheme.Christmas)
            {
                christmasSnow.SetActive(true);
            }
            else
            {
                christmasSnow.SetActive(false);
            }

            if (PrefData.GetUseGameTheme() == GameTheme.LightBlue)
            {
                // LightBlue loads its own coin sprite from Resources at
                // GameSprite/LightBlue/game_coin and uses black text for contrast. Every other
                // theme uses the Base sprite with white text.
                coinObj.transform.Find("CoinImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("GameSprite/" + GameTheme.LightBlue + "/game_coin");
                coinText.color = Color.black;
                ScoreText.color = Color.black;
            }
            else
            {
                coinObj.transform.Find("CoinImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("GameSprite/" + GameTheme.Base + "/game_coin");
                coinText.color = Color.white;
                ScoreText.color = Color.white;
            }

            // The default is an opaque dark gray (30, 30, 30 out of 255). It is kept for any theme
            // not listed below, and each listed theme replaces it with its own opaque RGB value
            // written as bytes over 255.
            Color maskColor = new Color(30f / 255, 30f / 255, 30f / 255, 255f / 255);

            if (PrefData.GetUseGameTheme() == GameTheme.LightBlue)
            {
                maskColor = new Color(8f / 255, 236f / 255, 255f / 255, 255f / 255); ;
            }
            else if (PrefData.GetUseGameTheme() == GameTheme.Orange)
            {
                maskColor = new Color(255f / 255, 79f / 255, 53f / 255, 255f / 255); ; ;
            }
            else if (PrefData.GetUseGameTheme() == GameTheme.DarkBlue)
            {
                maskColor = new Color(10f / 255, 62f / 255, 116f / 255, 255f / 255); ; ;
            }
            // Camera.main must have a child named Mask with a SpriteRenderer; otherwise Find or
            // GetComponent yields null and this line throws.
            Camera.main.transform.Find("Mask").GetComponent<SpriteRenderer>().color = maskColor;
        }
        void Start()
        {
            InitTheme();
            // The coin count is read once here, and nothing in this class refreshes coinText
            // afterwards.
            coinText.text = PrefData.GetCoins().ToString();
            // Challenge mode hides both the coin display and the score. Normal mode shows the
            // coins but leaves ScoreText in whatever active state the scene gave it.
            if (ChallengeManager.CustomChallengeModel)
            {
                this.coinObj.SetActive(false);
                ScoreText.gameObject.SetActive(false);
            }
            else
            {
                this.coinObj.SetActive(true);
            }
            if (ChallengeManager.CustomChallengeModel)
            {
                // The prefab must contain children named TypeModel,
                // SkinItemApplicator_ChallengeProgressionCounter and
                // SkinItemApplicator_ChallengeCompletionChecker. Each branch adds its goal
                // component to TypeModel at runtime and gives that same instance to both the
                // counter and the checker, so they read one shared goal.
                var go = GameObject.Instantiate(checkerPre, this.transform);
                var typeModelGo = go.transform.Find("TypeModel").gameObject;
                var progression = go.transform.Find("SkinItemApplicator_ChallengeProgressionCounter").GetComponent<SkinItemApplicator_ChallengeProgressionCounter>();
                var completeChecker = go.transform.Find("SkinItemApplicator_ChallengeCompletionChecker").GetComponent<SkinItemApplicator_ChallengeCompletionChecker>();
                // The meaning of each entry in curChallengeGoalData.data depends on goalType. Each
                // branch casts the counts and times it needs to int, but adds the speed bonus
                // without a cast. For BreakBlock, data[0] is blockCount and data[1] is blockValue.
                if (ChallengeManager.curChallengeGoalData.goalType == ChanllengeGoalData.GoalType.BreakBlock)
                {
                    var breakBlock = typeModelGo.AddComponent<SkinItem_ChallengeGoal_BreakBlock>();
                    breakBlock.blockCount = (int)ChallengeManager.curChallengeGoalData.data[0];
                    breakBlock.blockValue = (int)ChallengeManager.curChallengeGoalData.data[1];
                    progression.goal = breakBlock;
                    completeChecker.goal = breakBlock;
                }
                else if (ChallengeManager.curChallengeGoalData.goalType == ChanllengeGoalData.GoalType.SnakeLength)
                {
                    var snakeLength = typeModelGo.AddComponent<SkinItem_ChallengeGoal_SnakeLength>();
                    snakeLength.snakeLength = (int)ChallengeManager.curChallengeGoalData.data[0];
                    progression.goal = snakeLength;
                    completeChecker.goal = snakeLength;
                }
                else if (ChallengeManager.curChallengeGoalData.goalType == ChanllengeGoalData.GoalType.Score)
                {
                    var score = typeModelGo.AddComponent<SkinItem_ChallengeGoal_Score>();
                    score.score = (int)ChallengeManager.curChallengeGoalData.data[0];
                    progression.goal = score;
                    completeChecker.goal = score;
                }
                else if (ChallengeManager.curChallengeGoalData.goalType == ChanllengeGoalData.GoalType.SurviveDuringXTime)
                {
                    var surviveDuringXTime = typeModelGo.AddComponent<SkinItem_ChallengeGoal_SurviveDuringXTime>();
                    surviveDuringXTime.time = (int)ChallengeManager.curChallengeGoalData.data[0];
                    progression.goal = surviveDuringXTime;
                    completeChecker.goal = surviveDuringXTime;

                    // The snake is relaunched from its current position with data[1] starting
                    // balls. Ball item spawns are turned off, existing items are cleared through
                    // RealClear, forbidBarrageHole is set false, and the initial speed is raised
                    // by data[2]. For example, data {60, 5, 2} gives a 60-second goal, 5 balls and
                    // the initial speed plus 2.
                    BallSnake.Instance.StartBallCount = (int)ChallengeManager.curChallengeGoalData.data[1];
                    BallSnake.Instance.LaunchSnake(BallSnake.Instance.transform.position);

                    SpawnManager.Instance.disableBallItem = true;
                    BallItemFactory.Instance.RealClear();
                    SpawnManager.Instance.forbidBarrageHole = false;
                    BallMovementManager.Instance.SetInitialSpeed(BallMovementManager.Instance.GetInitialSpeed() + ChallengeManager.curChallengeGoalData.data[2]);
                }
                else if (ChallengeManager.curChallengeGoalData.goalType == ChanllengeGoalData.GoalType.DieQuick)
                {
                    var dieQuick = typeModelGo.AddComponent<SkinItem_ChallengeGoal_DieQuick>();
                    dieQuick.time = (int)ChallengeManager.curChallengeGoalData.data[0];
                    progression.goal = dieQuick;
                    completeChecker.goal = dieQuick;

                    // DieQuick relaunches the snake and raises the speed the same way as
                    // SurviveDuringXTime, but it leaves ball items and barrage holes as they are.
                    BallSnake.Instance.StartBallCount = (int)ChallengeManager.curChallengeGoalData.data[1];
                    BallSnake.Instance.LaunchSnake(BallSnake.Instance.transform.position);
                    BallMovementManager.Instance.SetInitialSpeed(BallMovementManager.Instance.GetInitialSpeed() + ChallengeManager.curChallengeGoalData.data[2]);
                }
                else if (ChallengeManager.curChallengeGoalData.goalType == ChanllengeGoalData.GoalType.ScoreXInYTime)
                {
                    var scoreXInYTime = typeModelGo.AddComponent<SkinItem_ChallengeGoal_ScoreXInYTime>();
                    scoreXInYTime.time = (int)ChallengeManager.curChallengeGoalData.data[0];
                    scoreXInYTime.score = (int)ChallengeManager.curChallengeGoalData.data[1];
                    progression.goal = scoreXInYTime;
                    completeChecker.goal = scoreXInYTime;

                    // ScoreXInYTime makes the ball invincible and removes ball items. Here data[0]
                    // is the time, data[1] the score and data[2] the speed bonus.
                    BallMovementManager.Instance.Invincible = true;
                    SpawnManager.Instance.disableBallItem = true;
                    BallItemFactory.Instance.RealClear();
                    BallMovementManager.Instance.SetInitialSpeed(BallMovementManager.Instance.GetInitialSpeed() + ChallengeManager.curChallengeGoalData.data[2]);
                }
                else if (ChallengeManager.curChallengeGoalData.goalType == ChanllengeGoalData.GoalType.GoTheDistance)
                {
                    var goTheDistance = typeModelGo.AddComponent<SkinItem_ChallengeGoal_GoTheDistance>();
                    goTheDistance.distance = (int)ChallengeManager.curChallengeGoalData.data[0];
                    progression.goal = goTheDistance;
                    completeChecker.goal = goTheDistance;


                    // GoTheDistance always starts with exactly one ball and takes its speed bonus
                    // from data[1]; data[0] is the distance.
                    BallSnake.Instance.StartBallCount = 1;
                    BallSnake.Instance.LaunchSnake(BallSnake.Instance.transform.position);

                    SpawnManager.Instance.disableBallItem = true;
                    BallItemFactory.Instance.RealClear();
                    SpawnManager.Instance.forbidBarrageHole = false;
                    BallMovementManager.Instance.SetInitialSpeed(BallMovementManager.Instance.GetInitialSpeed() + ChallengeManager.curChallengeGoalData.data[1]);
                }
                else if (ChallengeManager.curChallengeGoalData.goalType == ChanllengeGoalData.GoalType.BestScore)
                {
                    // BestScore reuses the Score goal component with the data[0] target. It
                    // differs from Score only by adding data[1] to the initial speed.
                    var score = typeModelGo.AddComponent<SkinItem_ChallengeGoal_Score>();
                    score.score = (int)ChallengeManager.curChallengeGoalData.data[0];
                    progression.goal = score;
                    completeChecker.goal = score;

                    BallMovementManager.Instance.SetInitialSpeed(BallMovementManager.Instance.GetInitialSpeed() + ChallengeManager.curChallengeGoalData.data[1]);
                }
                else if (ChallengeManager.curChallengeGoalData.goalType == ChanllengeGoalData.GoalType.TravelXInYTime)
                {
                    // data[0] is the time limit, data[1] the distance and data[2] the speed bonus.
                    var distanceXInYTime = typeModelGo.AddComponent<SkinItem_ChallengeGoal_TravelXInYTime>();
                    distanceXInYTime.time = (int)ChallengeManager.curChallengeGoalData.data[0];
                    distanceXInYTime.distance = (int)ChallengeManager.curChallengeGoalData.data[1];
                    progression.goal = distanceXInYTime;
                    completeChecker.goal = distanceXInYTime;

                    BallMovementManager.Instance.SetInitialSpeed(BallMovementManager.Instance.GetInitialSpeed() + ChallengeManager.curChallengeGoalData.data[2]);
                }
                // OnChallengeStart runs after the goal is wired and the settings are changed. A
                // goalType that matches no branch still reaches this call, with no goal assigned
                // to the counter or the checker.
                ChallengeManager.Instance.OnChallengeStart();
            } 
        }
        public void ShowChanllengeSuccess(bool success)
        {
            // Chooses one of two localized strings from the result, then scales the text from 0.7
            // up to 1 over 1.5 seconds with an elastic ease.
            chanllengeHintText.text = success?ZHLocalization.GetString("key_020"): ZHLocalization.GetString("key_023");
            chanllengeHintText.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            chanllengeHintText.transform.DOScale(1f, 1.5f).SetEase(Ease.OutElastic);
        }
        public void ShowPause()
        {
            // pauseGo follows Game.Instance.IsPause as read after PauseGame returns, so the panel
            // shows whenever the game ends up paused.
            Game.Instance.PauseGame();
            pauseGo.SetActive(Game.Instance.IsPause);
        }
        public void Back()
        {
            // Going home logs button_replay and closes the banner. OnDestroy closes the banner
            // again when this view is torn down.
            UISceneManager.Instance.BackToHome();
            TJSDKBase.Instance.AnalyzeEvent("button_replay", null);
            TJSDKBase.Instance.CloseBanner();
        }


        public GameObject soundGo;

        AudioSource bgAud;

        public GameObject closeBanBtn;

        public void SoundCon()
        {
            // The first read defaults to open, so when the key is missing the first click turns
            // sound off. The stored string, the icon and bgAud.enabled change together. A stored
            // value other than open or close matches neither branch and changes nothing.
            if (PlayerPrefs.GetString("AudioState", "open") == "open")
            {
                soundGo.SetActive(false);
                PlayerPrefs.SetString("AudioState", "close");
                bgAud.enabled = false;
            }
            else if (PlayerPrefs.GetString("AudioState") == "close")
            {
                soundGo.SetActive(true);
                PlayerPrefs.SetString("AudioState", "open");
                bgAud.enabled = true;
            }
        }

        static Action<bool> hv;
    }
}
