// Stand-in for the HybridWebViewRenderer of Fentetor.Apps.Common.Droid: this machine has no web view, so the form template is not
// loaded and its script never runs. Attached once to each HybridWebView the host shows, it reports the
// page loaded (as OnPageFinished does) and answers scripts as an empty page would.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Fentetor.Apps.Common.Views;
using Xamarin.Forms;

namespace Fentetor.AndroidHost
{
    internal static class Webansicht
    {
        private static readonly ConditionalWeakTable<HybridWebView, object> Verbunden = new ConditionalWeakTable<HybridWebView, object>();

        public static void Verbinde(HybridWebView ansicht)
        {
            if (Verbunden.TryGetValue(ansicht, out _))
            {
                return;
            }
            Verbunden.Add(ansicht, null);
            ansicht.EvaluateJavaScriptRequested += Auswerten;
            Device.BeginInvokeOnMainThread(() => ansicht.OnLoadFinished(ansicht, EventArgs.Empty));
        }

        /// <summary>An empty page has no elements: a list of them is empty (length 0, some() false), one of them is missing (null).</summary>
        private static Task<string> Auswerten(string skript) =>
            Task.FromResult(skript.EndsWith(".length") ? "0" : skript.EndsWith(".some(x => x);") ? "false" : "null");
    }
}
