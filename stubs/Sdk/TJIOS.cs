// Stands in for BelviNia.TJIOS of the TJ SDK, its iOS side: the sign-in/share platforms, native
// dialogs (message, share, feedback, more games) and the web view. Here each call only logs.
using UnityEngine;

namespace BelviNia.TJIOS
{
    public enum Platform
    {
        QQ,
        WEIXIN,
        SINA
    }

    public class TJNativeiOS
    {
        private static readonly TJNativeiOS instance = new TJNativeiOS();

        public static TJNativeiOS Instance
        {
            get { return instance; }
        }

        public void ShowMessage(string message)
        {
            Debug.Log("TJNativeiOS ShowMessage(" + message + ")");
        }

        public void NativeShare(string text, string url)
        {
            Debug.Log("TJNativeiOS NativeShare(" + text + ", " + url + ")");
        }

        public void FeedBack()
        {
            Debug.Log("TJNativeiOS FeedBack()");
        }

        public void MoreGame(string author)
        {
            Debug.Log("TJNativeiOS MoreGame(" + author + ")");
        }
    }

    public class TJWebView
    {
        private static readonly TJWebView instance = new TJWebView();

        public static TJWebView Instance
        {
            get { return instance; }
        }

        public void OpenUrl(string url)
        {
            Debug.Log("TJWebView OpenUrl(" + url + ")");
        }
    }
}
