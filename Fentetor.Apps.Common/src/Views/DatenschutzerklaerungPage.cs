/*
 * Shows the privacy policy by reading an HTML file embedded in the assembly and handing it to a
 * WebView as inline HTML.
 */
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace Fentetor.Apps.Common.Views
{
    public class DatenschutzerklaerungPage : ContentPage
    {
        public DatenschutzerklaerungPage()
        {
            Content = new WebView {Source = new HtmlWebViewSource {Html = LadeHtml()}};
        }

        private string LadeHtml()
        {
            var assembly = typeof(DatenschutzerklaerungPage).GetTypeInfo().Assembly;
            var _ = assembly.GetManifestResourceNames();
            string text;
            // The name must match the embedded resource's fully qualified name exactly; otherwise
            // the stream is null and the StreamReader constructor throws.
            using (var streamReader =
                new StreamReader(assembly.GetManifestResourceStream(
                    "Fentetor.Apps.Common.Resources.Datenschutzerklaerung_FENTETOR-Apps.html")))
            {
                text = streamReader.ReadToEnd();
            }

            return text;
        }
    }
}
