/*
 * Creates an Android Java object and, when key[0] is given, passes it to the object's init; no
 * show or event handling is overridden here.
 */
using UnityEngine;
using LitJson;

using BelviNia.TJIOS;

namespace BelviNia.EvviTec.Ads
{
    /*******************************
	 * 锁屏
	 * LockAds
	 * ****************************/
    public class LockAds : AdsBase
    {
        public LockAds() : base() { }

        public override void Init(params string[] key)
        {
            jo = new AndroidJavaObject("com.dtsea.Main");

            if(key.Length > 0 && key[0] != null)
            {
                jo.Call("init", key[0]);
            }
        }
    }
}
