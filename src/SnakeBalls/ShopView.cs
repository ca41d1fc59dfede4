/*
 * Drives the shop screen. It shows the coin balance and the count of rewarded ad views, switches
 * between the skin and theme tabs, and sends coin purchases, ad rewards and the unlock-all
 * purchase through TJSDKBase and UISceneManager. Start moves PKListener.State from OnStart to
 * OnStore or from OnEnd to OnStoreSecond, and BackButtonClick uses that state to show the start
 * view or hide the scene. The coin label follows PrefData.CoinChange from Start until OnDestroy,
 * and the purchase handlers also set it directly.
 */
using DG.Tweening;
using GameFramework.SimpleCanvasView;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace SnakeBalls
{
    public class ShopView : MonoBehaviour
    {
        public Text coinText;

        public static int adShow = -1;
        /// <summary>
        /// WatchAds ignores clicks once PrefData.ADTimes reaches this cap, and the Times label
        /// shows the count over the cap, for example 4/15.
        /// </summary>
        public const int watchAdTimes = 15;
        public Text Times;
        public GameObject[] buyItems;
        public GameObject allUnlock;

        public static ShopView Instance;
        public Text shopTitle;
        public Text shopPrice0;
        public Text shopPrice1;
        public Text shopPrice2;
        public Text watchAdAndDown;
        public Text watchAdPrice;

        public Text unlockAll;
        public Text unlockAllPrice;

        public GameObject watchAdGo;
        public GameObject skinShopView;
    
        public GameObject themeShopView;
    
        public GameObject noAdGo;
        public Button closeNoAdBtn;
    
        public GameObject buttonsGo;

        public Image skinButtonImage;
        public Image themeButtonImage;

        public Text skinButtonText;
        public Text themeButtonText;
        public Text titleText;
        public GameObject image1;
        public GameObject image2;
        public GameObject image3;
        private bool _isSkinShop = false;

        /// <summary>
        /// The setter acts only on a real change. It shows the chosen tab's highlight at full
        /// alpha, makes the other one transparent, and activates exactly one of the two shop
        /// panels. Because the backing field starts false, the assignment of true in Start is what
        /// first applies the skin tab; assigning false first would leave both panels as the scene
        /// set them.
        /// </summary>
        bool isSkinShop
        {
            get 
            {
                return _isSkinShop;
            }
            set
            {
                if (_isSkinShop != value)
                {
                    _isSkinShop = value;
                    if (_isSkinShop)
                    {
                        skinButtonImage.color = new Color(1, 1, 1, 1);
                        themeButtonImage.color = new Color(1, 1, 1, 0);
                    }
                    else
                    {
                        skinButtonImage.color = new Color(1, 1, 1, 0);
                        themeButtonImage.color = new Color(1, 1, 1, 1);
                    }
                    skinShopView.SetActive(_isSkinShop);
                    themeShopView.SetActive(!_isSkinShop);
                }
               
            }
        }
        private void Awake()
        {
            Instance = this;
            Localization();
            // The close button only hides the notice.
            noAdGo.SetActive(false);
            closeNoAdBtn.onClick.AddListener(() => {
                noAdGo.SetActive(false);
            });
            // The offer is also destroyed by UnlockAll after a successful purchase.
            if (PrefData.IsUnlockAllSkin())
                Destroy(allUnlock);
            // The watch-ad row is hidden and the button group moves down 100 units to take its
            // place. The IsNoAD branch below repeats the hide and the shift, so for an ad-free
            // player the buttons end 200 units below their scene position.
            watchAdGo.SetActive(false);
            var oldPos = buttonsGo.transform.localPosition;
            buttonsGo.transform.localPosition = new Vector3(oldPos.x, oldPos.y - 100, oldPos.z);
            
                CheckImage();

            if (PrefData.IsNoAD())
            {
                watchAdGo.SetActive(false);
                var oldPos2 = buttonsGo.transform.localPosition;
                buttonsGo.transform.localPosition = new Vector3(oldPos2.x, oldPos2.y - 100, oldPos2.z);
            }
        }


        void Localization()
        {
           
            shopTitle.text = ZHLocalization.GetString("key_014");
            watchAdAndDown.text = ZHLocalization.GetString("key_016");
            // The reward label shows +10 before a localized word, matching the 10 coins WatchAdSuc
            // adds.
            watchAdPrice.text = "+" + 10 + ZHLocalization.GetString("key_022");


            // The prices are fixed yuan strings after a localized prefix. The three pack prices
            // match the amounts BuyCoin passes to PayAndroid: 3, 6 and 12.
            shopPrice0.text = ZHLocalization.GetString("key_015") + "￥3";
            shopPrice1.text = ZHLocalization.GetString("key_015") + "￥6";
            shopPrice2.text = ZHLocalization.GetString("key_015") + "￥12";

            unlockAll.text = ZHLocalization.GetString("key_009");
            skinButtonText.text = ZHLocalization.GetString("key_050");
            themeButtonText.text = ZHLocalization.GetString("key_043");

            unlockAllPrice.text = ZHLocalization.GetString("key_015") + "￥40";



        }



        void Start()
        {
            // Any other state is left as it is, and BackButtonClick then matches neither branch
            // and does nothing.
            if(PKListener.State == GameState.OnStart)
                PKListener.State= GameState.OnStore;
            else if(PKListener.State == GameState.OnEnd)
                PKListener.State = GameState.OnStoreSecond;


            coinText.text = PrefData.GetCoins().ToString();
            Times.text = PrefData.ADTimes+"/"+ watchAdTimes;
            shopTitle.text = ZHLocalization.GetString("key_014");
          
            // Unsubscribed in OnDestroy so the static event does not keep calling a destroyed
            // shop.
            PrefData.CoinChange += CoinChange;
            isSkinShop = true;
          
            ERROREXIT_Time = System.DateTime.Now.Ticks;
        }
        private void OnDestroy()
        {
            PrefData.CoinChange -= CoinChange;
        }
        void CoinChange()
        {
            coinText.text = PrefData.GetCoins().ToString();
        }


        public void BackButtonClick()
        {
            if (PKListener.State == GameState.OnStore)
            {
                UISceneManager.Instance.ShowStartView();
            }
            else if (PKListener.State == GameState.OnStoreSecond)
            {
                UISceneManager.Instance.HideScene(true);
            }
           
        }

        public void ShopImageAni()
        {
            // Killing any running tween and resetting the scale first stops overlapping punches
            // from leaving the label enlarged. The punch adds up to 0.3 scale over 1.4 seconds
            // with 10 vibrations, and the completion handler resets the scale again.
            coinText.transform.DOKill();
            coinText.transform.localScale = Vector3.one;
          

            coinText.transform.DOPunchScale(Vector3.one * 0.3f, 1.4f, 10, 1)
               .OnComplete(() =>
               {
                   coinText.transform.localScale = Vector3.one;
               });

        }

        public void WatchAds()
        {
            // Once the cap is reached the click gets no feedback. Otherwise three analytics events
            // are logged before any ad is checked. An incentive ad is tried first and an insert ad
            // second. If neither is ready, or the ad shown reports failure, the noAdGo notice
            // opens.
            if (PrefData.ADTimes >= watchAdTimes)
                return;
            TJSDKBase.Instance.AnalyzeEvent("SDJM_SPJL_DJ", null);
            TJSDKBase.Instance.AnalyzeEvent("Getcoins", null);
            TJSDKBase.Instance.AnalyzeEvent("Incent_show", null);
            if (TJSDKBase.Instance.IsIncentReady())
            {
                TJSDKBase.Instance.ShowIncent(b=>{
                    if (b)
                    {
                        WatchAdSuc();
                    }
                    else
                    {
                        noAdGo.SetActive(true);
                    }
                }, null);
            }
            else if (TJSDKBase.Instance.IsInsertReady())
            {
                TJSDKBase.Instance.ShowInsert((bool b) =>
                {
                    if (b)
                    {
                        WatchAdSuc();
                    }
                    else
                    {
                        noAdGo.SetActive(true);
                    }
                });
            }
            else
            {
                noAdGo.SetActive(true);
            }

        }

        public void WatchAdSuc()
        {
            // The new count is saved under the ADTimes key before 10 coins are granted, and
            // PromitMsg then shows a success message.
            PrefData.ADTimes++;
            Times.text = PrefData.ADTimes + "/" + watchAdTimes;

           
            PlayerPrefs.SetInt("ADTimes", PrefData.ADTimes);

          
            PrefData.AddCoins(10);

            Umeng.GA.Bonus("金币激励", 1, 1, Umeng.GA.BonusSource.Source5);
            coinText.text = PrefData.GetCoins().ToString();
            UISceneManager.Instance.PromitMsg("获取金币成功");
        }

        public void BuyCoin(int coinCount)
        {

            // coinCount picks one of three packs by exact match: 300, 800 and 2000 cost 3, 6 and
            // 12. Any other value does nothing. Only a successful payment reaches
            // BoughtCoinCallback, and the price is passed as its key.
            if (coinCount == 800)
            {
                TJSDKBase.Instance.AnalyzeEvent("6_yuan", null);
                TJSDKBase.Instance.PayAndroid(6.ToString(), "800金币", "1-个", it => {
                    if (it)
                    {
                        BoughtCoinCallback(6, it);
                    }
                });
              
            }
            else if (coinCount == 2000)
            {
                TJSDKBase.Instance.AnalyzeEvent("12_yuan", null);
                TJSDKBase.Instance.PayAndroid("12", "2000金币", "1-个", it => {
                    if (it)
                    {
                        BoughtCoinCallback(12, it);
                    }
                });
            }
            else if (coinCount == 300)
            {
                TJSDKBase.Instance.AnalyzeEvent("3_yuan", null);
                TJSDKBase.Instance.PayAndroid("3", "300金币", "1-个", it => {
                    if (it)
                    {
                        BoughtCoinCallback(3, it);
                    }
                });
            }
           
        }
        public void BoughtCoinCallback(float coinNum, bool suc)
        {
            Debug.Log("Coin --->" + coinNum+"suc");
            // coinNum is the price, not the coin amount. Each known price logs its own Umeng bonus
            // source and payment event and adds 20 coins through PrefData.AddCoins. A successful
            // call with any other price still shows the success prompt, while a failed payment
            // shows nothing.
            if (suc)
            {
                if (coinNum == 6)
                {
                    Umeng.GA.Bonus("普通模式", 1, 1, Umeng.GA.BonusSource.Source3);
                    TJSDKBase.Instance.AnalyzeEvent("payment_6", null);
                    PrefData.AddCoins(20);
                    coinText.text = PrefData.GetCoins().ToString();
                }
                else if (coinNum == 12)
                {
                    Umeng.GA.Bonus("普通模式", 1, 1, Umeng.GA.BonusSource.Source4);
                    TJSDKBase.Instance.AnalyzeEvent("payment_12", null);
                    PrefData.AddCoins(20);
                    coinText.text = PrefData.GetCoins().ToString();
                }
                else if (coinNum == 3)
                {
                    Umeng.GA.Bonus("普通模式", 1, 1, Umeng.GA.BonusSource.Source2);
                    TJSDKBase.Instance.AnalyzeEvent("payment_3", null);
                    PrefData.AddCoins(20);
                    coinText.text = PrefData.GetCoins().ToString();
                }
                UISceneManager.Instance.PromitMsg("购买金币成功");
            }
           
            
            
          
        }

        public void UnlockAll()
        {
            TJSDKBase.Instance.AnalyzeEvent("SDJM_QBJS_DJ", null);
            // UISceneManager.UnlockAll handles the purchase. On success, every skin in the first
            // ShopItems found in this hierarchy is marked bought and the offer is destroyed. When
            // the state is OnStoreSecond, the end view's unlock-all offer is hidden as well.
            UISceneManager.Instance.UnlockAll((success) =>
            {
                if (success)
                {
                    foreach (var skin in GetComponentInChildren<ShopItems>().skins)
                    {
                        skin.BeBought();
                    }


                    Destroy(allUnlock);
                    TJSDKBase.Instance.AnalyzeEvent("payment_30", null);
                    if (PKListener.State == GameState.OnStoreSecond)
                    {
                        EndView.Instance.allUnlock.SetActive(false);
                    }
                }
            });

        }
        public void SkinButtonClick()
        {
            // Both tab handlers log an event before switching. Clicking the tab that is already
            // active changes nothing visible, because the setter ignores unchanged values.
            TJSDKBase.Instance.AnalyzeEvent("skin", null);
            isSkinShop = true;

        }
        public void ThemeButtonClick()
        {
            TJSDKBase.Instance.AnalyzeEvent("theme", null);
            isSkinShop = false;


        }
        private void CheckImage()
        {
        }

        private long ERROREXIT_Time;


    }


}
