using UnityEngine;

namespace BelviNia.EvviTec.TJMiniAd
{
    /// <summary>
    /// Starts the promo service (TJMain) with the game's ids once per app run and gives the promo
    /// the H5 panel shows. Kept across scene loads; a second one destroys itself.
    /// </summary>
    public class TjminiCon : MonoBehaviour
    {
        // The promo the H5 panel shows and reports.
        private const string PromoKey = "wawaji";

        public static TjminiCon instance;

        public string appId;
        // Analytics key; empty keeps TJAnalysis's own.
        public string reyunKey;

        /// <summary>
        /// The "wawaji" promo once its image has arrived and it is on; null before.
        /// </summary>
        public TJPromoDataItem promoOne
        {
            get { return TJMain.Instance.GetPromoData(PromoKey); }
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            if (instance == this)
                TJMain.Instance.Init(appId, string.IsNullOrEmpty(reyunKey) ? null : reyunKey);
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }
    }
}
