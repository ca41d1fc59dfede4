/*
 * Connects an Android ad plugin object to the AdsBase interface. Init creates the Java object and
 * sets up each ad kind whose key is given. The show methods store the caller's callback and then
 * ask the plugin to display an ad. The plugin later reports outcomes as "Kind|event" strings to
 * OnADCallBack, which invokes the stored callback and clears it. Init must run first, because
 * every other method calls through jo.
 */
namespace BelviNia.EvviTec.Ads{
	using System;
	using UnityEngine;
	public class VivoAds : AdsBase {

		/// <summary>
		/// Keys are positional: index 0 initializes the plugin, 1 the banner, 2 the insert and 3
		/// the splash. A missing or null key skips that slot, so {"a", null, "c"} sets up the
		/// plugin and the insert only.
		/// </summary>
		public override void Init(params string[] key){
			jo = new AndroidJavaObject("com.vivo.ads.Main");
			// Without the first key the method logs and returns before any ad kind is set up, so
			// hasSplash keeps its previous value.
			if(key.Length > 0 && key[0] != null){
				jo.Call("init", key[0]);
			}else{
				TJLog("初始化错误");
				return;
			}
			
			if(key.Length > 1 && key[1] != null){
				//初始化banner位置
				jo.Call("initBanner", key[1], (int)bannerPos, (int)bannerWidth);
			}
			
			if(key.Length > 2 && key[2] != null){
				//初始化插屏
				jo.Call("initInsert", key[2]);
			}
			
			if(key.Length > 3 && key[3] != null){
				//初始化开屏
				jo.Call("initSplash", key[3]);
				// hasSplash is the only source for IsIncentReady; this class sets it here and
				// never clears it.
				hasSplash = true;
			}
		}
		
		/// <summary>
		/// 展示banner广告
		/// </summary>
		/// <param name="ac">Ac.</param>
		public override void ShowBanner(Action<bool> ac){
			TJLog("展示Banner广告");
			// The callback is kept until OnADCallBack reports Banner onNoAD or onADExposure. A
			// second call before then replaces it, so only the latest caller is notified.
			bannerCallBack = ac;
			jo.Call("showBanner");
		}
		
		/// <summary>
		/// 关闭banner广告
		/// </summary>
		public override void CloseBanner(){
			TJLog("关闭Banner广告");
			jo.Call("closeBanner");
		}
		
		/// <summary>
		/// 展示插屏广告
		/// </summary>
		/// <param name="ac">Ac.</param>
		public override void ShowInsert(Action<bool> ac){
			TJLog("展示插屏广告");
			// For inserts, success is reported on onADClosed rather than on exposure, so the
			// callback runs after the ad is dismissed.
			insertCallBack = ac;
			jo.Call("showInsert");
		}
		
		/// <summary>
		/// 展示激励开屏
		/// </summary>
		public override void ShowIncent(Action<bool> ac){
			TJLog("展示激励开屏广告");
			// The rewarded ("incent") flow uses the splash slot; its callback is resolved by the
			// Splash branch of OnADCallBack.
			incentCallBack = ac;
			jo.Call("showSplash");
		}
		
		/// <summary>
		/// 监测banner是否准备好啦
		/// </summary>
		/// <returns><c>true</c>, if banner ready was ised, <c>false</c> otherwise.</returns>
		public override bool IsBannerReady(){
			TJLog("检测Banner状态");
			if(jo.Call<bool>("isBannerReady")){
				TJLog("Banner加载好啦");
				return true;
			}else{
				TJLog("Banner没加载好");
				return false;
			}
		}
		
		
		/// <summary>
		/// 监测插屏是否准备好啦
		/// </summary>
		/// <returns><c>true</c>, if insert ready was ised, <c>false</c> otherwise.</returns>
		public override bool IsInsertReady(){
			TJLog("检测插频状态");
			if(jo.Call<bool>("isInsertReady")){
				TJLog("插屏加载好啦");
				return true;
			}else{
				TJLog("插屏没加载好");
				return false;
			}
		}
		
		/// <summary>
		/// 监测激励开屏状态
		/// </summary>
		/// <returns><c>true</c>, if incent ready was ised, <c>false</c> otherwise.</returns>
		public override bool IsIncentReady(){
			TJLog("检测激励开屏状态");
			// No plugin query is made here: this reports only whether a splash key was given to
			// Init.
			bool isSplashReady = hasSplash;
			TJLog(isSplashReady ? "激励开屏已加载":"激励开屏没加载好");
			return isSplashReady;
		}
		
		/// <summary>
		/// 广告回调
		/// </summary>
		/// <param name="str">String.</param>
		public override void OnADCallBack(string str){
			TJLog("广告回调: " + str);
			// Messages are "Kind|event" with an optional third field; only Insert onNoAD reads
			// vals[2].
			string[] vals = str.Split('|');
			switch(vals[0]){
			case "Banner":
				switch(vals[1]){
				case "onADReceive":
					TJLog("接收到Banner广告");
					break;
				case "onNoAD":
					TJLog("无Banner广告");
					if(bannerCallBack != null){
						bannerCallBack(false);
						bannerCallBack = null;
					}
					break;
				case "onADExposure":
					TJLog("曝光Banner广告");
					if(bannerCallBack != null){
						bannerCallBack(true);
						bannerCallBack = null;
					}
					break;
				}
				break;
			case "Insert":
				switch(vals[1]){
				case "onADReceive":
					TJLog("已收到插屏广告");
					break;
				case "onNoAD":
					TJLog("无插屏广告:" + vals[2]);
					if(insertCallBack != null){
						insertCallBack(false);
						insertCallBack = null;
					}
					break;
				case "onADExposure":
					TJLog("曝光插屏广告");
					break;
				case "onADClosed":
					TJLog("关闭插屏广告");
					if(insertCallBack != null){
						insertCallBack(true);
						insertCallBack = null;
					}
					break;
				}
				break;
			case "Splash":
				switch(vals[1]){
				case "onADExposure":
					TJLog("曝光开屏广告");
					break;
				case "onADClicked":
					TJLog("点击开屏广告");
					break;
				case "onADClosed":
					TJLog("关闭开屏广告");
					if(incentCallBack != null){
						incentCallBack(true);
						incentCallBack = null;
					}
					break;
				case "onNoAD":
					if(incentCallBack != null){
						// When the splash has no ad, the pending callback goes to the SDK's insert
						// ad if one is ready, so the caller still gets a result; otherwise it
						// receives false. The callback is cleared either way.
						if(BelviNia.TJSDKBase.Instance.IsInsertReady()){
							BelviNia.TJSDKBase.Instance.ShowInsert(incentCallBack, null);
						}else{
							incentCallBack(false);
						}
						incentCallBack = null;
					}
					break;
				}
				break;
			}
		}
	}
}
