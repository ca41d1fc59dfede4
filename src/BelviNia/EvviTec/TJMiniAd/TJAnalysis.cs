/*
 * Sends analytics records as HTTP POST requests with JSON bodies, posting each to the base Url
 * with the action name appended. A hidden GameObject is created on first use to run the request
 * coroutines. Each public method builds a body holding appid, sometimes "who", and a context
 * holding the device id. Event also posts a plain text record to TJEventUrl when TJMain allows it.
 * Errors are only logged, and responses are not read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace BelviNia.EvviTec.TJMiniAd
{
    public class TJAnalysis : MonoBehaviour
    {
        static TJAnalysis instance;
        const string Url = "http://log.reyun.com/receive/rest/";
        const string TJEventUrl = "http://console.promo.example:8089/api/promo/event";
        static string reyunKey = "YOUR_REYUN_APP_KEY";
        static string gameKey;

        static TJAnalysis Instance
        {
            get
            {
                // Unity's bool test is also false for a destroyed object, so a destroyed instance
                // is created again.
                if (!instance)
                {
                    var go = new GameObject(typeof(TJAnalysis).Name);
                    instance = go.AddComponent<TJAnalysis>();
                    // The object survives scene loads, so running request coroutines are not cut
                    // off.
                    DontDestroyOnLoad(go);
                }

                return instance;
            }
        }
        static string Who
        {
            get
            {
                // The same device id also goes into each body's context.
                return SystemInfo.deviceUniqueIdentifier;
            }
        }
        public static void SetReyunKey(string key)
        {
            reyunKey = key;
        }
        public static void SetGameKey(string key)
        {
            gameKey = key;
        }
        static IEnumerator Request(string api, string data)
        {

            // Passing a byte array body makes WWW send a POST.
            WWW www = new WWW(Url + api, System.Text.Encoding.UTF8.GetBytes(data));

            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
            }
            else
            {
                Debug.Log(www.error);
            }
        }
        static IEnumerator TJRequest(string data)
        {
            WWW www = new WWW(TJEventUrl, System.Text.Encoding.UTF8.GetBytes(data));

            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
            }
            else
            {
                Debug.Log(www.error);
            }
        }
        public static void Install()
        {
            if (!Instance) return;
            // The flag is stored before the request is sent, so a failed install report is not
            // retried on later runs.
            if (PlayerPrefs.GetInt("Install", 0) == 0)
            {
                PlayerPrefs.SetInt("Install", 1);
                Dictionary<string, object> data = new Dictionary<string, object>();
                Dictionary<string, object> context = new Dictionary<string, object>();
                data["appid"] = reyunKey;
                data["context"] = context;
                context["deviceid"] = SystemInfo.deviceUniqueIdentifier;

                Instance.StartCoroutine(Request("install", TJJson.Serialize(data)));
            }
        }
        public static void Startup()
        {
            if (!Instance) return;
            Dictionary<string, object> data = new Dictionary<string, object>();
            Dictionary<string, object> context = new Dictionary<string, object>();
            data["appid"] = reyunKey;
            data["context"] = context;
            context["deviceid"] = SystemInfo.deviceUniqueIdentifier;

            Instance.StartCoroutine(Request("startup", TJJson.Serialize(data)));
        }
        public static void Register()
        {
            if (!Instance) return;
            Dictionary<string, object> data = new Dictionary<string, object>();
            Dictionary<string, object> context = new Dictionary<string, object>();
            data["appid"] = reyunKey;
            data["who"] = Who;
            data["context"] = context;
            context["deviceid"] = SystemInfo.deviceUniqueIdentifier;

            Instance.StartCoroutine(Request("register", TJJson.Serialize(data)));
        }
        public static void Loggedin()
        {
            if (!Instance) return;
            Dictionary<string, object> data = new Dictionary<string, object>();
            Dictionary<string, object> context = new Dictionary<string, object>();
            data["appid"] = reyunKey;
            data["who"] = Who;
            data["context"] = context;
            context["deviceid"] = SystemInfo.deviceUniqueIdentifier;

            Instance.StartCoroutine(Request("loggedin", TJJson.Serialize(data)));
        }
        public static void Event(string evt)
        {
            if (!Instance) return;
            Debug.Log("TJAnalysis:" + evt);
            Dictionary<string, object> data = new Dictionary<string, object>();
            Dictionary<string, object> context = new Dictionary<string, object>();
            data["appid"] = reyunKey;
            data["who"] = Who;
            // With gameKey "g1" and evt "level_start" this is "g1|level_start"; an unset gameKey
            // gives "|level_start".
            data["what"] = gameKey + "|" + evt;
            data["context"] = context;
            context["deviceid"] = SystemInfo.deviceUniqueIdentifier;

            Instance.StartCoroutine(Request("event", TJJson.Serialize(data)));

            if (TJMain.Instance.EventOpenState)
            {
                // This body is the raw "gameKey|evt" text, not JSON, and is sent only while
                // EventOpenState is true.
                Instance.StartCoroutine(TJRequest(gameKey + "|" + evt));
            }
        }
        public static void Heartbeat()
        {
            if (!Instance) return;
            Dictionary<string, object> data = new Dictionary<string, object>();
            Dictionary<string, object> context = new Dictionary<string, object>();
            data["appid"] = reyunKey;
            data["who"] = Who;
            data["context"] = context;
            context["deviceid"] = SystemInfo.deviceUniqueIdentifier;

            Instance.StartCoroutine(Request("heartbeat", TJJson.Serialize(data)));
        }
    }
}
