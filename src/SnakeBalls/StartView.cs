/*
 * Sets up the start menu and routes its buttons. Start checks the ad-location state, applies
 * Christmas sprites when that theme is in use, sets the red dots and entry animations, and locks
 * ball mode below a best score. The shop dot compares coins with the minimum locked-skin price
 * saved by the shop grid. The click handlers log analytics events and pass scene changes to
 * UISceneManager, while the restore and gift handlers only toggle or animate their own objects.
 */
using System.Collections;
using DG.Tweening;
using BelviNia.EvviTec.Ads;
using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls {
    public class StartView : MonoBehaviour {
        public Button startBtn;
        public Transform removeAdBtn;
        public Text removeAdText;
        public Text startText;
        public GameObject shopBtn;
        public GameObject shopRedDot;
        public GameObject chanllengeBtn;
        public GameObject chanllengeRedDot;
        public Transform restorePanel;
        public Text restoreText;
        public Text restoreBtnText;
        public Transform restoreBtn;
        public Transform snakeStartBtn;
        public Transform ballStartBtn;
        public Transform titleName;
        public Transform titleBorder;
        public GameObject christmasSnow;
        public GameObject giftPanelGO;
        public GameObject giftBtn;

        private void Awake() {
            Localization();
            // Kept hidden until ChangeCheckAdloc learns the ad state.
            removeAdBtn.gameObject.SetActive(false);
        }

        private IEnumerator ChangeCheckAdloc() {
            removeAdBtn.gameObject.SetActive(false);
            // Polls every 0.1 s while the state is uninitialised. The button is shown only once
            // the state reads Open, and stays hidden for any other state.
            while (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnInit) {
                yield return new WaitForSeconds(0.1f);
            }
            if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Open) {
                removeAdBtn.gameObject.SetActive(true);
            }
            else {
                removeAdBtn.gameObject.SetActive(false);
            }
        }

        private void Localization() {
            removeAdText.text = ZHLocalization.GetString("key_001");
            restoreText.text = ZHLocalization.GetString("key_025");
            restoreBtnText.text = ZHLocalization.GetString("key_024");
        }

        private void Start() {
            StartCoroutine(ChangeCheckAdloc());
            // 检测当前主题是否为圣诞主题
            CheckTheme();
            ShowStartView();
            CheckBallStartButton();
        }
        private void CheckTheme() {
            if (PrefData.GetUseGameTheme() == GameTheme.Christmas) {
                // Sprites load from GameSprite/Christmas/, and SetNativeSize resizes each image to
                // fit its new sprite.
                snakeStartBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>("GameSprite/" + GameTheme.Christmas.ToString() + "/StartBn_Snake");
                titleName.GetComponent<Image>().sprite = Resources.Load<Sprite>("GameSprite/" + GameTheme.Christmas.ToString() + "/TitleName");
                snakeStartBtn.GetComponent<Image>().SetNativeSize();
                titleName.GetComponent<Image>().SetNativeSize();
                christmasSnow.SetActive(true);
                titleBorder.gameObject.SetActive(true);
                titleBorder.GetComponent<Image>().sprite = Resources.Load<Sprite>("GameSprite/" + GameTheme.Christmas.ToString() + "/TitleObj");
            }
        }

        // 检查球球模式按钮是否可点击
        private void CheckBallStartButton() {
            // With a best score below 150, such as 149, the ball button is greyed, shows its lock
            // and has its Button component disabled so it can't be clicked. Nothing here
            // re-enables it, so at 150 or more the prefab's state stands.
            if (GameFramework.SimpleGame.ScoreManager.Instance.BestScore < 150) {
                ballStartBtn.Find("Text").GetComponent<Text>().enabled = false;
                ballStartBtn.Find("Lock").gameObject.SetActive(true);
                ballStartBtn.GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 1f);
                ballStartBtn.GetComponent<Button>().enabled = false;
            }
        }

        private void ShowStartView() {
            // 是否显示还原按钮界面
            if (PlayerPrefs.GetInt("Restore", 0) == 1) {
                restoreBtn.gameObject.SetActive(false);
            }

            // 动画移动移除广告按钮入场
            removeAdBtn.DOBlendableLocalMoveBy(new Vector3(-105, -105, 0), 0.6f).SetEase(Ease.Linear).SetDelay(0.1f);

            // The red dot shows when coins reach the cheapest locked-skin price saved by the shop
            // grid, unless the UnlockAll preference is the string true. For example, 250 coins
            // against a minimum of 200 shows it.
            if (PrefData.GetCoins() >= PrefData.GetPriceMin() && PlayerPrefs.GetString("UnlockAll") != "true") {
                shopRedDot.SetActive(true);
                // 播放红点、商店UI操作动画
                shopRedDot.GetComponent<Animation>().Play();
                shopBtn.GetComponent<Animation>().Play();
            } else {
                shopRedDot.SetActive(false);
            }

            Debug.Log("CompletedAllLevel:" + PrefData.CheckAllLevelUnlock());
            // The challenge dot and both animations play while any level is still locked.
            if (!PrefData.CheckAllLevelUnlock()) {
                chanllengeRedDot.SetActive(true);
                chanllengeRedDot.GetComponent<Animation>().Play();
                chanllengeBtn.GetComponent<Animation>().Play();
            }
            else {
                chanllengeRedDot.SetActive(false);
            }
        }

        /// <summary>
        /// 贪吃蛇模式开始按钮点击事件
        /// </summary>
        public void StartSnakeButtonClick() {
            // Both events are logged and the level start is reported to Umeng before the snake
            // mode starts.
            TJSDKBase.Instance.AnalyzeEvent("KSYX");
            TJSDKBase.Instance.AnalyzeEvent("Start_the_game");
            Umeng.GA.StartLevel("level0");
            UISceneManager.Instance.CallStartSnake();
        }

        /// <summary>
        /// 球球模式开始按钮点击事件
        /// </summary>
        public void StartBallButtonClick() {
            UISceneManager.Instance.CallStartBall();
        }

        /// <summary>
        /// 商店按钮点击事件
        /// </summary>
        public void ShopButtonClick() {
            TJSDKBase.Instance.AnalyzeEvent("SDTB");
            TJSDKBase.Instance.AnalyzeEvent("Shop");
            UISceneManager.Instance.SwitchScene(UISceneManager.SceneName.ShopView);
        }

        /// <summary>
        /// 挑战关卡按钮点击事件
        /// </summary>
        public void ChanllengeButtonClick() {
            TJSDKBase.Instance.AnalyzeEvent("FKMS_TB");
            TJSDKBase.Instance.AnalyzeEvent("Challenge_model");
            UISceneManager.Instance.SwitchScene(UISceneManager.SceneName.ChanllengeView);
        }

        /// <summary>
        /// 排行榜按钮点击事件
        /// </summary>
        public void RankButtonClick() {
            UISceneManager.Instance.ShowRank();
        }

        /// <summary>
        /// 恢复按钮点击事件
        /// </summary>
        public void RestoreButtonClick() {
        }


        /// <summary>
        /// 打开还原面板
        /// </summary>
        public void OpenRestore() {
            restorePanel.gameObject.SetActive(true);
        }
        /// <summary>
        /// 关闭还原面板
        /// </summary>
        public void CloseRestore() {
            restorePanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// 隐藏还原按钮
        /// </summary>
        public void HideRestore() {
            // The restore button shrinks away and the ad button slides by (120, 120) over 0.5 s,
            // both after a 0.3 s delay.
            restoreBtn.DOScale(0, 0.4f).SetDelay(0.3f);
            removeAdBtn.DOBlendableLocalMoveBy(new Vector3(120, 120, 0), 0.5f).SetEase(Ease.Linear).SetDelay(0.3f);
        }

        public void GiftPackageClick() {
            TJSDKBase.Instance.AnalyzeEvent("DHTB");
            TJSDKBase.Instance.AnalyzeEvent("Redeem_Code");
            giftPanelGO.SetActive(true);
        }
    }
}
