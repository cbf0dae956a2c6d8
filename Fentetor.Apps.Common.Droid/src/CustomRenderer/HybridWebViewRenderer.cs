/*
 * Hosts a HybridWebView in an Android WebView and connects page script to the Forms element in
 * both directions. OnElementChanged creates the WebView once and registers a JSBridge under the
 * name jsBridge. It loads the element's Uri from the resource directory reported by IFileAccess
 * and subscribes to the element's load and evaluate requests. After the page finishes,
 * OnPageFinished injects the Native and NativeFunc helpers, which post JSON messages through
 * jsBridge.call, and then notifies the element. Scripts run either fire-and-forget through a
 * javascript: URL or through EvaluateJavascript with the result awaited.
 */
using Android.Content;
using Android.Webkit;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Views;
using Java.Interop;
using Java.Lang;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AWebView = Android.Webkit.WebView;

namespace Fentetor.Apps.Common.Droid.CustomRenderer
{
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, AWebView>
    {
        #region Fields

        private const string NativeFuncCall = "jsBridge.call";
        /// <summary>
        /// Native(action, data) sends {a, d} with no callback index; NativeFuncCall must match the
        /// registered bridge name and its exported call method.
        /// </summary>
        private const string NativeFunction = @"function Native(action, data) { " + NativeFuncCall + "(JSON.stringify({ a: action, d: data })); }";
        private readonly Context _context;
        /// <summary>
        /// When set, this chooses the WebViewClient for every renderer instance; when it is unset
        /// or returns null, a default Client bound to this renderer is used.
        /// </summary>
        public static Func<HybridWebViewRenderer, Client> GetWebViewClientDelegate;

        #endregion Fields

        #region Constructors

        public HybridWebViewRenderer(Context context) : base(context)
        {
            _context = context;
        }

        #endregion Constructors

        #region Methods

        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                AWebView webView = new AWebView(_context);

                webView.Settings.SetSupportZoom(true);
                webView.Settings.BuiltInZoomControls = true;
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                webView.SetWebViewClient(GetWebViewClient());

                SetNativeControl(webView);
            }
            // The old element's bridge is removed and its Cleanup runs before the new element gets
            // a bridge that points at this renderer.
            if (e.OldElement != null)
            {
                Control?.RemoveJavascriptInterface("jsBridge");
                e.OldElement.Cleanup();
            }
            if (e.NewElement != null)
            {
                Control?.AddJavascriptInterface(new JSBridge(this), "jsBridge");

                IFileAccess fileAccess = DependencyService.Get<IFileAccess>();
                Control?.LoadUrl($"file://{fileAccess?.GetRessourcenverzeichnis()}/{Element.Uri}");
            }

            Unbind(e.OldElement);
            Bind();
        }

        public class JavascriptResult : Java.Lang.Object, IValueCallback
        {
            private Action<string> _callback;

            public JavascriptResult(Action<string> callback)
            {
                _callback = callback;
            }

            public void OnReceiveValue(Java.Lang.Object result)
            {
                _callback?.Invoke(Convert.ToString(result));
            }
        }

        private async Task<string> WebView_EvaluateJavaScriptRequested(string script)
        {
            // The evaluation must run on the main thread, and its callback sets the event; the
            // wait happens on a pool thread so that the main thread stays free to deliver the
            // callback.
            ManualResetEvent reset = new ManualResetEvent(false);
            string response = string.Empty;

            Device.BeginInvokeOnMainThread(() =>
            {
                // The callback receives the script's value as JSON text, so a string result
                // arrives with its quotes.
                Control?.EvaluateJavascript($"javascript: {script}", new JavascriptResult((r) =>
                {
                    response = r;
                    reset.Set();
                }));
            });

            await Task.Run(() =>
            {
                reset.WaitOne();
            });

            return response;
        }

        private string GetFuncScript()
        {
            var scriptBuilder = new System.Text.StringBuilder();

            scriptBuilder.Append("NativeFuncs = [];");
            scriptBuilder.Append("function NativeFunc(action, data, callback){");
            // push returns the new length, so the first callback gets index 0 and the second gets
            // 1; the index is sent as c with the message.
            scriptBuilder.Append("  var callbackIdx = NativeFuncs.push(callback) - 1;");
            scriptBuilder.Append(NativeFuncCall);
            scriptBuilder.Append("(JSON.stringify({ a: action, d: data, c: callbackIdx }));}");
            // A page that defines window.NativeFuncsReady is told when NativeFunc exists.
            scriptBuilder.Append(" if (typeof(window.NativeFuncsReady) !== 'undefined') { ");
            scriptBuilder.Append("   window.NativeFuncsReady(); ");
            scriptBuilder.Append(" } ");

            return scriptBuilder.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Element != null)
                {
                    // Stop local file navigation
                    Control?.StopLoading();

                    Unbind(Element);
                }
            }

            base.Dispose(disposing);
        }

        private void Bind()
        {
            if (Element != null)
            {
                // The load handler is assigned, replacing any previous one, while the evaluate
                // handler is added; Unbind removes both from the old element.
                Element.JavaScriptLoadRequested = OnInjectRequest;
                Element.EvaluateJavaScriptRequested += WebView_EvaluateJavaScriptRequested;
            }
        }

        private void Unbind(HybridWebView oldElement)
        {
            if (oldElement != null)
            {
                oldElement.JavaScriptLoadRequested -= OnInjectRequest;
                oldElement.EvaluateJavaScriptRequested -= WebView_EvaluateJavaScriptRequested;
            }
        }

        private void OnInjectRequest(object sender, string script)
        {
            Inject(script);
        }

        protected virtual Client GetWebViewClient()
        {
            return GetWebViewClientDelegate?.Invoke(this) ?? new Client(this);
        }

        public void OnPageFinished()
        {
            if (Element == null)
            {
                return;
            }

            // Both helpers are injected before the element is notified, so its load-finished
            // handlers can already call them.
            Inject(NativeFunction);
            Inject(GetFuncScript());

            Element.OnLoadFinished(this, EventArgs.Empty);
        }

        private void Inject(string script)
        {
            Control?.LoadUrl($"javascript: {script}");
        }

        #endregion Methods
    }
}
