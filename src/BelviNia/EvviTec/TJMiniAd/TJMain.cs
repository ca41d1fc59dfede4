/*
 * Manages self-hosted promotion ads through a lazily created, persistent singleton component. Init
 * sends a config request; LoginCallBack reads on/off switches and fetches the icon and insert
 * lists for enabled kinds. AnalysisData turns each list into TJDataItem entries, then ReqImage
 * downloads their images one at a time into a URL-keyed texture cache that promo images share.
 * Callers poll isIconReady or isInsertReady, which rebuild the ready-index lists that the Get,
 * Show, Open and Fresh methods index through a wrapping show index, so a ready check must come
 * first. A separate path takes promo JSON from OnPromoEvent into promoDataDic, keyed by promoName.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using BelviNia.Tools.TJMiniJSON;

namespace BelviNia.EvviTec.TJMiniAd{
	/// <summary>
	/// Data item.
	/// </summary>
	public class TJPromoDataItem{
		public string id = string.Empty;
		public string promoName = string.Empty;
		/// <summary>
		/// Filled by splitting a semicolon-separated string; each link is downloaded into
		/// texture2DList.
		/// </summary>
		public string[] promoImgLinks;
		public string promoLink = string.Empty;
		public bool promoState = false;
		public SHOWSTYLE showStyle = SHOWSTYLE.icon;

		public List<Texture2D> texture2DList = new List<Texture2D>();
		
		/// <summary>
		/// Ready needs at least one downloaded image and a promoState of "on".
		/// </summary>
		public bool isPromoReady{
			get{
				return texture2DList.Count > 0 && promoState;
			}
		}
		
		public Texture2D texture2D{
			get{
				if(texture2DList.Count > 0){
					// The integer Random.Range excludes its upper bound, so the index falls in [0,
					// Count); each read may return a different texture.
					int index = UnityEngine.Random.Range(0, texture2DList.Count);
					return texture2DList[index];
				}
				return null;
			}
		}
		
		public Sprite sprite{
			get{
				if(texture2DList.Count > 0){
					Texture2D texture = texture2D;
					// Each read builds a new Sprite with a centred pivot from a randomly picked
					// texture, so it may differ from an earlier texture2D read.
					return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				}
				return null;
			}
		}
	}
	public class TJMain : MonoBehaviour {
		/// <summary>
		/// Embedded as a query value in all three request URLs below.
		/// </summary>
		public const string version = "1.0.2";
		const string os = "android";
		
		/// <summary>
		/// {0} is filled with the game id and {1} with the device identifier in Init; the other two
		/// URLs take only the device identifier.
		/// </summary>
		const string initURL = "https://console.promo-server.example:8089/api/promo/config?appid={0}&os=android&version="+version+"&deviceId={1}";
		const string iconURL = "https://console.promo-server.example:8089/api/promo/icon?os=android&version="+version+"&deviceId={0}";
		const string insertURL = "https://console.promo-server.example:8089/api/promo/inters?os=android&version="+version+"&deviceId={0}";
		
		//------------------request status-----------
		const string SETUP = "初始化";
		const string LOGIN = "正在登录";
		const string SELFINFO = "查询信息";
		const string REQFAIL = "请求失败";
		const string UNLOGIN = "需要先登录才能进行其它操作";
		/// <summary>
		/// InquiryInfo sends list requests only while this is true.
		/// </summary>
		bool hasLogin = false;
		
		/// <summary>
		/// Fallback JSON: an array of one item with the same fields AnalysisData reads. It is used
		/// only when the icon list request fails.
		/// </summary>
		const string failIconDefaultValue = "[\n{\n\"id\": 17,\n\"title\": \"推啊互动广告\",\n\"enable\": \"on\",\n\"appTitle\": \"推啊互动广告\",\n\"appDescription\": \"推啊互动广告\",\n\"appCtatext\": \"推啊互动广告\",\n\"clickUrl\": \"https://engine.ad-engine.example/index/activity?appKey=YOUR_APP_KEY&adslotId=5548\",\n\"iconPicUrl\": \"http://image.promo-server.example/0e32a5d64dae4ce39d7b2e62cabc7fcf.png\",\n\"portraitPicUrl\": \"\",\n\"landscapePicUrl\": \"\",\n\"videoUrl\": \"\",\n\"urlType\": \"h5\",\n\"packages\": \"\"\n}\n]";
		
		//------------------name-------------------
		string gameKey = string.Empty;

		//--------------Data----------------------
		List<TJDataItem> iconDataList = new List<TJDataItem>();
		List<TJDataItem> insertDataList = new List<TJDataItem>();
		Dictionary<string, TJPromoDataItem> promoDataDic = new Dictionary<string, TJPromoDataItem>();
		/// <summary>
		/// Texture cache keyed by image URL, shared by icon, insert and promo downloads so that a
		/// repeated URL is not fetched again.
		/// </summary>
		Dictionary<string, Texture2D> textureDic = new Dictionary<string, Texture2D>();
		/// <summary>
		/// Indexes into iconDataList of items that passed the last isIconReady check.
		/// </summary>
		List<int> iconReadyList = new List<int>();
		List<int> insertReadyList = new List<int>();

		bool iconOpenState = true;
		bool insertOpenState = true;

		int iconShowIndex = 0;
		/// <summary>
		/// Wraps to 0 on both read and write once the index reaches the ready count; for example,
		/// with 3 ready icons, FreshIcon from index 2 writes 3, which is stored as 0.
		/// </summary>
		int IconShowIndex{
			get{
				if(iconShowIndex >= iconReadyList.Count){
					iconShowIndex = 0;
				}
				return iconShowIndex;
			}
			set{
				if(value >= iconReadyList.Count){
					value = 0;
				}
				iconShowIndex = value;
			}
		}
		int insertShowIndex = 0;
		public bool EventOpenState {
			get {
				return eventOpenState;
			}
		}

		int InsertShowIndex{
			get{
				if(insertShowIndex >= insertReadyList.Count){
					insertShowIndex = 0;
				}
				return insertShowIndex;
			}
			set{
				if(value >= insertReadyList.Count){
					value = 0;
				}
				insertShowIndex = value;
			}
		}

		bool eventOpenState = false;

		static TJMain instance;
		/// <summary>
		/// Creates a GameObject named after the class on first use and keeps it across scene loads.
		/// Init passes that same name to the plugin as the callback target.
		/// </summary>
		public static TJMain Instance{
			get{
				if(instance == null){
					GameObject go = new GameObject(typeof(TJMain).Name);
					instance = go.AddComponent<TJMain>();
					DontDestroyOnLoad(go);
				}
				return instance;
			}
		}

		//自定义添加方法
		protected virtual void TJLog(string log){
			Debug.Log("TJGP---" + GetType() + ": " + log);
		}


		AndroidJavaObject tool;
		AndroidJavaObject promos;
		/// <summary>
		/// The config request runs as a coroutine, so LoginCallBack fires after Init returns. The
		/// analytics calls and Java object setup run immediately; the optional reyun key is applied
		/// before the analytics start-up calls.
		/// </summary>
		public void Init(string id, string reyun = null){
			TJLog(LOGIN + ":" + id);
			gameKey = id;
			hasLogin = true;
			
			SendReq(string.Format(initURL, id, SystemInfo.deviceUniqueIdentifier), LoginCallBack);
			
			if(reyun != null){
				TJAnalysis.SetReyunKey(reyun);
			}
			TJAnalysis.SetGameKey(id);
			TJAnalysis.Install();
			TJAnalysis.Startup();
			TJAnalysis.Register();
			TJAnalysis.Loggedin();

			tool = new AndroidJavaObject("com.tjad.Main");
			// Registers this object's name and OnADEvent as the receiver for plugin events.
			tool.Call("setCallBack", typeof(TJMain).Name, "OnADEvent");

			//-----------------
			promos = new AndroidJavaObject("com.location.Main");
			promos.CallStatic("init", id);
		}
		
		/// <summary>
		/// Plugin event strings are forwarded to analytics unchanged.
		/// </summary>
		public void OnADEvent(string param){
			TJAnalysis.Event(param);
		}
		
		/// <summary>
		/// Ons the promo event.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public void OnPromoEvent(string param){
			// Runs as a coroutine because parsing is followed by image downloads that yield.
			StartCoroutine(AnalysisPromoData(param));
		}
		
		/// <summary>
		/// Only the icon, inters and event keys are read. A missing key leaves icon and insert at
		/// their default true and event at false; any value other than the string "on" turns a
		/// switch off.
		/// </summary>
		private void LoginCallBack(string data){
			hasLogin = true;
			TJAnalysis.Event(AnalysisEvent.服务器连接成功.ToString());
			Dictionary<string, object> dataDic = Json.Deserialize(data) as Dictionary<string, object>;
			foreach(string key in dataDic.Keys){
				if(key == "icon"){
					iconOpenState = dataDic[key].Equals("on");
				}else if(key == "inters"){
					insertOpenState = dataDic[key].Equals("on");
				}else if(key == "event"){
					eventOpenState = dataDic[key].Equals("on");
				}
			}
			// Lists are requested only for kinds the server left on.
			if(iconOpenState)InquiryInfo(ADTYPE.icon);
			if(insertOpenState)InquiryInfo(ADTYPE.insert);
		}
		
		/// <summary>
		/// Freshs the ad data.
		/// </summary>
		/// <param name="adtype">Adtype.</param>
		public void FreshAdData(ADTYPE adtype){
			// A closed kind is logged by GetAdOpenState and not refetched.
			if(GetAdOpenState(adtype)){
				InquiryInfo(adtype);
			}
		}
		
		/// <summary>
		/// Gets the ad open state.
		/// </summary>
		/// <returns><c>true</c>, if ad open state was gotten, <c>false</c> otherwise.</returns>
		/// <param name="adtype">Adtype.</param>
		public bool GetAdOpenState(ADTYPE adtype){
			if(adtype == ADTYPE.icon && !iconOpenState){
				TJLog("图标处于关闭状态");
				return false;
			}
			if(adtype == ADTYPE.insert && !insertOpenState){
				TJLog("插屏处于关闭状态");
				return false;
			}
			return true;
		}
		
		void InquiryInfo(ADTYPE adtype){
			TJLog(SELFINFO);
			if(hasLogin){
				if(adtype == ADTYPE.icon){
					TJAnalysis.Event(AnalysisEvent.请求图标数据.ToString());
					// The response goes to AnalysisData along with the type, so the right list is
					// rebuilt.
					SendReq(string.Format(iconURL, SystemInfo.deviceUniqueIdentifier), adtype, AnalysisData);
				}else if(adtype == ADTYPE.insert){
					TJAnalysis.Event(AnalysisEvent.请求插屏数据.ToString());
					SendReq(string.Format(insertURL, SystemInfo.deviceUniqueIdentifier), adtype, AnalysisData);
				}
			}else{
				TJLog(SELFINFO);
			}
		}

	

		/// <summary>
		/// Determines whether this instance is icon ready.
		/// </summary>
		/// <returns><c>true</c> if this instance is icon ready; otherwise, <c>false</c>.</returns>
		public bool isIconReady(){
			// Rebuilt on every call, so the indexes always reflect the current list and downloaded
			// images.
			iconReadyList.Clear();
			for(int i = 0; i < iconDataList.Count; i++){
				if(iconDataList[i].isIconReady){
					iconReadyList.Add(i);
				}
			}
			return iconReadyList.Count > 0;
		}
		/// <summary>
		/// Determines whether this instance is insert ready.
		/// </summary>
		/// <returns><c>true</c> if this instance is insert ready; otherwise, <c>false</c>.</returns>
		public bool isInsertReady(){
			insertReadyList.Clear();
			for(int i = 0; i < insertDataList.Count; i++){
				// Insert readiness uses only the portrait image, matching GetImage, which
				// downloads only the portrait URL for inserts.
				if(insertDataList[i].isInsertReady_portrait){
					insertReadyList.Add(i);
				}
			}
			return insertReadyList.Count > 0;
		}
		/// <summary>
		/// Gets the icon data.
		/// </summary>
		/// <returns>The icon data.</returns>
		public TJDataItem GetIconData(){
			if(isIconReady()){
				// Mapping example: with four items where only 1 and 3 are ready, iconReadyList is
				// [1,3], and IconShowIndex 1 returns iconDataList[3].
				return iconDataList[iconReadyList[IconShowIndex]];
			}
			return null;
		}
		/// <summary>
		/// Gets the insert data.
		/// </summary>
		/// <returns>The insert data.</returns>
		public TJDataItem GetInsertData(){
			if(isInsertReady()){
				return insertDataList[insertReadyList[InsertShowIndex]];
			}
			return null;
		}
		/// <summary>
		/// Shows the icon event.
		/// </summary>
		public void ShowIconEvent(){
			// Uses iconReadyList as left by the last ready check and does not rebuild it, so call
			// it after GetIconData to log the same item.
			TJAnalysis.Event("ID:"+iconDataList[iconReadyList[IconShowIndex]].id+"|"+iconDataList[iconReadyList[IconShowIndex]].title+"|"+AnalysisEvent.展示图标.ToString());
		}
		/// <summary>
		/// Shows the insert event.
		/// </summary>
		public void ShowInsertEvent(){
			TJAnalysis.Event("ID:"+insertDataList[insertReadyList[InsertShowIndex]].id+"|"+insertDataList[insertReadyList[InsertShowIndex]].title+"|"+AnalysisEvent.展示插屏.ToString());
		}
		/// <summary>
		/// Gets the icon count.
		/// </summary>
		/// <returns>The icon count.</returns>
		public int GetIconCount(){
			// Returns the count from the last ready check; it is not recomputed here.
			return iconReadyList.Count;
		}
		/// <summary>
		/// Gets the insert count.
		/// </summary>
		/// <returns>The insert count.</returns>
		public int GetInsertCount(){
			return insertReadyList.Count;
		}
		/// <summary>
		/// Freshs the icon.
		/// </summary>
		public void FreshIcon(){
			// Advances the rotation; the setter wraps past the end back to 0.
			IconShowIndex += 1;
		}
		/// <summary>
		/// Freshs the insert.
		/// </summary>
		public void FreshInsert(){
			InsertShowIndex += 1;
		}
		/// <summary>
		/// Opens the icon URL.
		/// </summary>
		public void OpenIconUrl(){
			// Picks the same item GetIconData returned if the ready list has not been rebuilt
			// since. For urlType h5 it opens the link and for download it downloads the file; any
			// other type logs only the click.
			TJDataItem item = iconDataList[iconReadyList[IconShowIndex]];
			TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.点击图标.ToString());
			if(item.urlType == URLTYPE.h5){
				TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.打开图标连接.ToString());
				tool.Call("openUrl", item.id, item.title, item.clickUrl);
			}else if(item.urlType == URLTYPE.download){
				TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.下载图标文件.ToString());
				tool.Call("downloadFile", item.id, item.title, item.clickUrl);
			}
		}
		/// <summary>
		/// Opens the icon URL.
		/// </summary>
		/// <param name="item">Item.</param>
		public void OpenIconUrl(TJDataItem item){
			TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.点击图标.ToString());
			if(item.urlType == URLTYPE.h5){
				TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.打开图标连接.ToString());
				tool.Call("openUrl", item.id, item.title, item.clickUrl);
			}else if(item.urlType == URLTYPE.download){
				TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.下载图标文件.ToString());
				tool.Call("downloadFile", item.id, item.title, item.clickUrl);
			}
		}
		/// <summary>
		/// Opens the insert URL.
		/// </summary>
		public void OpenInsertUrl(){
			TJDataItem item = insertDataList[insertReadyList[InsertShowIndex]];
			TJAnalysis.Event(item.title+"|"+AnalysisEvent.点击插屏.ToString());
			if(item.urlType == URLTYPE.h5){
				TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.打开插屏连接.ToString());
				tool.Call("openUrl", item.id, item.title, item.clickUrl);
			}else if(item.urlType == URLTYPE.download){
				TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.下载插屏文件.ToString());
				tool.Call("downloadFile", item.id, item.title, item.clickUrl);
			}
		}
		/// <summary>
		/// Opens the insert URL.
		/// </summary>
		/// <param name="item">Item.</param>
		public void OpenInsertUrl(TJDataItem item){
			TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.点击插屏.ToString());
			if(item.urlType == URLTYPE.h5){
				TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.打开插屏连接.ToString());
				tool.Call("openUrl", item.id, item.title, item.clickUrl);
			}else if(item.urlType == URLTYPE.download){
				TJAnalysis.Event("ID:"+item.id+"|"+item.title+"|"+AnalysisEvent.下载插屏文件.ToString());
				tool.Call("downloadFile", item.id, item.title, item.clickUrl);
			}
		}
		/// <summary>
		/// Opens the URL.
		/// </summary>
		/// <param name="url">URL.</param>
		public void OpenUrl(string url){
			// Uses "-1" as the id and a fixed title, since the URL has no matching data item.
			tool.Call("openUrl", "-1", "无内容", url);
		}

		/// <summary>
		/// Member names are sent as analytics text through ToString, so renaming one changes the
		/// reported event strings.
		/// </summary>
		enum AnalysisEvent{
			服务器连接成功,
			请求图标数据,
			请求插屏数据,
			请求数据失败,
			解析数据失败,
			展示图标,
			展示插屏,
			展示推广图标,
			点击图标,
			点击插屏,
			点击推广图标,
			打开图标连接,
			打开插屏连接,
			下载图标文件,
			下载插屏文件,
		}

		void SendReq(string mUrl, ADTYPE adtype, Action<string, ADTYPE> act = null){
			StartCoroutine(ReqData(mUrl, adtype, act));
		}
		void SendReq(string mUrl, Action<string> act = null){
			StartCoroutine(ReqData(mUrl, act));
		}
		
		/// <summary>
		/// Yielding the WWW suspends until the download finishes, so the loop body normally runs
		/// once. On success act receives the text; on failure the error goes only to analytics and
		/// the log.
		/// </summary>
		IEnumerator ReqData(string mUrl, Action<string> act = null){
			WWW www = new WWW(mUrl);
			TJLog("请求地址:" + mUrl);
			while(!www.isDone){
				yield return www;
				if(www.error == null){
					TJLog("获取内容:" + www.text);
					act(www.text);
				}else{
					TJAnalysis.Event(AnalysisEvent.请求数据失败.ToString() + ": " + www.error);
					TJLog("请求失败: " + www.error);
				}
			}
		}

		IEnumerator ReqData(string mUrl, ADTYPE adtype, Action<string, ADTYPE> act = null){
			WWW www = new WWW(mUrl);
			TJLog("请求地址:" + mUrl);
			while(!www.isDone){
				yield return www;
				if(www.error == null){
					TJLog("获取内容:" + www.text);
					act(www.text, adtype);
				}else{
					TJAnalysis.Event(AnalysisEvent.请求数据失败.ToString() + ": " + www.error);
					TJLog("请求失败: " + www.error);
					
					// Only icon requests fall back to the built-in JSON; a failed insert request
					// leaves insertDataList untouched.
					if(adtype == ADTYPE.icon){
						TJLog("重新赋值: " + failIconDefaultValue);
						act(failIconDefaultValue, adtype);
					}
				}
			}
		}

		/// <summary>
		/// The whole response is parsed first, so a malformed body leaves both lists unchanged.
		/// Only then is the target list cleared and rebuilt. An entry missing any field, or with an
		/// unknown urlType, is skipped, so three entries with one lacking videoUrl give two items.
		/// </summary>
		void AnalysisData(string data, ADTYPE adtype){
			List<Dictionary<string, object>> dataDicList = new List<Dictionary<string, object>>();
			try{
				List<object> listObj = TJJson.Deserialize(data) as List<object>;
				for(int i = 0; i < listObj.Count; i++){
					Dictionary<string, object> dic = listObj[i] as Dictionary<string, object>;
					dataDicList.Add(dic);
				}
			}catch(Exception e){
				TJAnalysis.Event(AnalysisEvent.解析数据失败.ToString() + ": " + e.Message);
				TJLog("解析失败");
				return;
			}
			
			TJLog("解析成功:" + dataDicList.Count);
			if(adtype == ADTYPE.icon){
				iconDataList.Clear();
			}else if(adtype == ADTYPE.insert){
				insertDataList.Clear();
			}
			for(int i = 0; i < dataDicList.Count; i++){
				TJDataItem item = new TJDataItem();
				try{
					item.id = dataDicList[i]["id"].ToString();
					item.title = dataDicList[i]["title"].ToString();
					item.enable = dataDicList[i]["enable"].ToString().Equals("on");
					
					item.appTitle = dataDicList[i]["appTitle"].ToString();
					item.appDescription = dataDicList[i]["appDescription"].ToString();
					item.appCtatext = dataDicList[i]["appCtatext"].ToString();
					item.clickUrl = dataDicList[i]["clickUrl"].ToString();
					
					
					item.iconUrl = dataDicList[i]["iconPicUrl"].ToString();
					item.insertUrl_portrait = dataDicList[i]["portraitPicUrl"].ToString();
					item.insertUrl_landscape = dataDicList[i]["landscapePicUrl"].ToString();
					item.videoUrl = dataDicList[i]["videoUrl"].ToString();
					item.packages = dataDicList[i]["packages"].ToString();
					
					// Enum.Parse is case-sensitive here, so the server value must match a URLTYPE
					// member name exactly.
					item.urlType = (URLTYPE)Enum.Parse(typeof(URLTYPE), dataDicList[i]["urlType"].ToString());
				}catch(Exception e){
					TJAnalysis.Event(AnalysisEvent.解析数据失败.ToString() + ": " + e.Message);
					TJLog("解析失败");
					continue;
				}
				
				// Each kept item's package list is registered with the plugin before the item
				// joins its list.
				AddPackages(item.id, item.title, item.packages);
				
				if(adtype == ADTYPE.icon){
					iconDataList.Add(item);
				}else if(adtype == ADTYPE.insert){
					insertDataList.Add(item);
				}
			}
			
			// Images are fetched after the list is complete; each item becomes ready as its image
			// arrives.
			StartCoroutine(ReqImage(adtype));
		}
		/// <summary>
		/// Adds the packages.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="title">Title.</param>
		/// <param name="packages">Packages.</param>
		void AddPackages(string id, string title, string packages){
			tool.Call("addPackages", id, title, packages);
		}
		/// <summary>
		/// Reqs the image.
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="adtype">Adtype.</param>
		IEnumerator ReqImage(ADTYPE adtype){
			if(adtype == ADTYPE.icon){
				for(int i = 0; i < iconDataList.Count; i ++){
					// Waiting on each nested coroutine downloads images one at a time, in list
					// order.
					yield return StartCoroutine(GetImage(i, adtype));
				}
			}else if(adtype == ADTYPE.insert){
				for(int i = 0; i < insertDataList.Count; i++){
					yield return StartCoroutine(GetImage(i, adtype));
				}
			}
		}
		/// <summary>
		/// 请求图片
		/// </summary>
		/// <returns>The image.</returns>
		/// <param name="index">Index.</param>
		/// <param name="adtype">Adtype.</param>
		IEnumerator GetImage(int index, ADTYPE adtype){
			string url = string.Empty;
			if(adtype == ADTYPE.icon){
				url = iconDataList[index].iconUrl;
			}else if(adtype == ADTYPE.insert){
				url = insertDataList[index].insertUrl_portrait;
			}
			// On a cache hit the texture is assigned without any network request.
			if(textureDic.ContainsKey(url)){
				TJLog("已存在图片:" + url);
				if(adtype == ADTYPE.icon){
					iconDataList[index].iconTexture2D = textureDic[url];
				}else if(adtype == ADTYPE.insert){
					insertDataList[index].insertTexture2D_portrait = textureDic[url];
				}
				yield break;
			}
			WWW www = new WWW(url);
			TJLog("请求地址:" + url);
			while(!www.isDone){
				yield return www;
				if(www.error == null){
					if(adtype == ADTYPE.icon){
						iconDataList[index].iconTexture2D = www.texture;
					}else if(adtype == ADTYPE.insert){
						insertDataList[index].insertTexture2D_portrait = www.texture;
					}
					if(!textureDic.ContainsKey(url)){
						textureDic.Add(url, www.texture);
					}
					// Once the cache holds more than 50 entries it is emptied completely. Textures
					// already assigned to items stay on those items.
					if(textureDic.Count > 50){
						textureDic.Clear();
					}
				}else{
					TJLog("请求失败: " + www.error);
				}
			}
		}

		/// <summary>
		/// An unknown key and a not-ready entry both return false, each with its own log line.
		/// </summary>
		public bool isPromoReady(string key){
			if(promoDataDic.ContainsKey(key)){
				if(promoDataDic[key].isPromoReady){
					return true;
				}else{
					Debug.Log("Key:"+key + " 没有准备好");
					return false;
				}
			}else{
				Debug.Log("不包含Key:"+key);
				return false;
			}
		}

		public TJPromoDataItem GetPromoData(string key){
			if(promoDataDic.ContainsKey(key)){
				if(promoDataDic[key].isPromoReady){
					return promoDataDic[key];
				}else{
					Debug.Log("Key:"+key + " 没有准备好");
					return null;
				}
			}else{
				Debug.Log("不包含Key:"+key);
				return null;
			}
		}

		public void ShowPromoEvent(string key){
			if(promoDataDic.ContainsKey(key)){
				TJAnalysis.Event("ID:"+promoDataDic[key].id +"|" + promoDataDic[key].promoName+"|"+AnalysisEvent.展示推广图标.ToString());
			}else{
				Debug.Log("不包含Key:"+key);
			}
		}

		public void ClickPromoEvent(string key){
			if(promoDataDic.ContainsKey(key)){
				TJAnalysis.Event("ID:" + promoDataDic[key].id +"|"+promoDataDic[key].promoName+"|"+AnalysisEvent.点击推广图标.ToString());
			}else{
				Debug.Log("不包含Key:"+key);
			}
		}

		/// <summary>
		/// Entries whose promoName is already stored are skipped, so the first definition of a name
		/// is kept. Missing required fields skip the entry, while a bad showStyle falls back to
		/// icon. The item is stored before its images download, so isPromoReady stays false until
		/// the first image arrives.
		/// </summary>
		IEnumerator AnalysisPromoData(string data){
			List<Dictionary<string, object>> dataDicList = new List<Dictionary<string, object>>();
			try{
				List<object> listObj = TJJson.Deserialize(data) as List<object>;
				for(int i = 0; i < listObj.Count; i++){
					Dictionary<string, object> dic = listObj[i] as Dictionary<string, object>;
					dataDicList.Add(dic);
				}
			}catch(Exception e){
				TJAnalysis.Event(AnalysisEvent.请求数据失败.ToString() + ": " + e.Message);
				TJLog("AnalysisPromoData 解析失败:" + e.Message);
				yield break;
			}
			
			TJLog("AnalysisPromoData 解析成功:" + dataDicList.Count);
			for(int i = 0; i < dataDicList.Count; i++){
				string promoName = dataDicList[i]["promoName"].ToString();
				if(promoDataDic.ContainsKey(promoName)){
					continue;
				}
				TJPromoDataItem dataItem = new TJPromoDataItem();
				try{
					dataItem.promoName = promoName;
					dataItem.promoImgLinks = dataDicList[i]["promoImgLinks"].ToString().Split(';');
					dataItem.promoLink = dataDicList[i]["promoLink"].ToString();
					dataItem.promoState = dataDicList[i]["promoState"].ToString().Equals("on");
				}catch(Exception e){
					TJLog("AnalysisPromoData 解析错误:" + e.Message);
					continue;
				}
				try{
					dataItem.showStyle = (SHOWSTYLE)Enum.Parse(typeof(SHOWSTYLE), dataDicList[i]["showStyle"].ToString());
				}catch{
					dataItem.showStyle = SHOWSTYLE.icon;
				}
				
				promoDataDic.Add(promoName, dataItem);
				
				for(int j = 0; j < dataItem.promoImgLinks.Length; j++){
					// Images download in sequence; the next promo entry waits until the previous
					// entry's images are done.
					yield return StartCoroutine(GetPromoImage(promoName, j));
				}
			}
		}

		IEnumerator GetPromoImage(string promoName, int index){
			string url = promoDataDic[promoName].promoImgLinks[index];
			if(textureDic.ContainsKey(url)){
				TJLog("已存在图片了:" + url);
				// The Contains check stops the same cached texture from being added twice to one
				// promo.
				if(!promoDataDic[promoName].texture2DList.Contains(textureDic[url])){
					promoDataDic[promoName].texture2DList.Add(textureDic[url]);
				}
				yield break;
			}
			
			WWW www = new WWW(url);
			TJLog("GetPromoImage 请求地址:" + url);
			while(!www.isDone){
				yield return www;
				if(www.error == null){
					if(!promoDataDic[promoName].texture2DList.Contains(www.texture)){
						promoDataDic[promoName].texture2DList.Add(www.texture);
					}
					if(!textureDic.ContainsKey(url)){
						textureDic.Add(url, www.texture);
					}
					// The same cache limit as GetImage applies: more than 50 entries empties the
					// shared cache.
					if(textureDic.Count > 50){
						textureDic.Clear();
					}
				}else{
					TJLog("请求失败: " + www.error);
				}
			}
		}
	}
}
