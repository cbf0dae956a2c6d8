/*
 * Receives messages posted from page script through jsBridge.call and hands them to the
 * HybridWebView that belongs to the renderer that created the bridge.
 */
using Android.Webkit;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Views;
using Java.Interop;
using Java.Lang;
using System;

namespace Fentetor.Apps.Common.Droid.CustomRenderer
{
    public class JSBridge : Java.Lang.Object
    {
        #region Fields

        /// <summary>
        /// Held weakly so that the WebView-owned bridge does not keep the renderer alive; once the
        /// renderer has been collected, messages are dropped.
        /// </summary>
        private readonly WeakReference<HybridWebViewRenderer> _hybridWebViewRenderer;

        #endregion Fields

        #region Constructors

        public JSBridge(HybridWebViewRenderer hybridRenderer)
        {
            _hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// JavascriptInterface and Export("call") expose this method to script as call on the
        /// registered bridge object.
        /// </summary>
        [JavascriptInterface]
        [Export("call")]
        public void Call(string message)
        {
            if (_hybridWebViewRenderer != null && _hybridWebViewRenderer.TryGetTarget(out HybridWebViewRenderer hybridRenderer))
            {
                if (hybridRenderer.Element is HybridWebView element)
                {
                    element.MessageReceived(message);
                }
            }
        }

        #endregion Methods
    }
}
