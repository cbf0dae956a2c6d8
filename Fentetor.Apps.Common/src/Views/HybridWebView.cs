using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Fentetor.Apps.Common.Views
{
    /// <summary>
    /// Web view for the local form templates. The page script calls NativeFunc(action, data), whose message
    /// {a: action, d: data, c: callback index} the renderer hands to MessageReceived; the page calls the script
    /// through CallJsFunction and EvaluateJavaScriptAsync, which the renderer carries out.
    /// </summary>
    public class HybridWebView : View
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(HybridWebView));

        private readonly Dictionary<string, Action<string>> _callbacks = new Dictionary<string, Action<string>>();

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public event EventHandler LoadFinished;

        /// <summary>Set by the renderer: injects a script into the loaded page.</summary>
        public EventHandler<string> JavaScriptLoadRequested { get; set; }

        /// <summary>Set by the renderer: evaluates a script and answers its result.</summary>
        public event Func<string, Task<string>> EvaluateJavaScriptRequested;

        public void RegisterCallback(string name, Action<string> action) => _callbacks[name] = action;

        public bool RemoveCallback(string name) => _callbacks.Remove(name);

        /// <summary>Calls a function of the page's script with the arguments serialized as JSON.</summary>
        public void CallJsFunction(string funcName, params object[] parameters)
        {
            var argumente = string.Join(",", parameters.Select(p => JsonConvert.SerializeObject(p)));
            JavaScriptLoadRequested?.Invoke(this, $"{funcName}({argumente});");
        }

        public Task<string> EvaluateJavaScriptAsync(string script) =>
            EvaluateJavaScriptRequested?.Invoke(script) ?? Task.FromResult(string.Empty);

        public void OnLoadFinished(object sender, EventArgs e) => LoadFinished?.Invoke(sender, e);

        /// <summary>A message of the page's script: runs the callback registered for its action with its data.</summary>
        public void MessageReceived(string message)
        {
            var nachricht = JObject.Parse(message);
            var aktion = (string)nachricht["a"];
            var daten = nachricht["d"];
            if (aktion != null && _callbacks.TryGetValue(aktion, out var callback))
            {
                callback(daten == null || daten.Type == JTokenType.Null ? null
                    : daten.Type == JTokenType.String ? (string)daten : daten.ToString(Formatting.None));
            }
        }

        public void Cleanup()
        {
            _callbacks.Clear();
            JavaScriptLoadRequested = null;
            EvaluateJavaScriptRequested = null;
        }
    }
}
