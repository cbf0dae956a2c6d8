using Android.OS;
using Android.Print;
using Android.Webkit;
using Fentetor.Apps.Common.Droid.CustomRenderer;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Views;
using Java.IO;
using Java.Lang;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Uri = Android.Net.Uri;

namespace Fentetor.Apps.Common.Droid.PlatformServices
{
    public class PrintServiceAndroid : IPrintService
    {
        /// <summary>
        /// Hands the web view content to the Android print dialog.
        /// </summary>
        public void Print(HybridWebView viewToPrint, string formularname)
        {
            Android.Webkit.WebView webview = (Platform.GetRenderer(viewToPrint) as HybridWebViewRenderer)?.Control;
            var printManager = (PrintManager)Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.GetSystemService(Android.Content.Context.PrintService);
            printManager?.Print(formularname, webview?.CreatePrintDocumentAdapter(formularname), null);
        }

        /// <summary>
        /// Writes the web view content as an A4 PDF and returns its path. It returns null when
        /// there is no native view, when the view has no size yet, or on API levels below 19, where
        /// CreateNewFile and the print adapter are not available.
        /// </summary>
        public async Task<string> PrintToPdfAsync(HybridWebView view, string verzeichnis, string formularname)
        {
            Android.Webkit.WebView webview = (Platform.GetRenderer(view) as HybridWebViewRenderer)?.Control;
            string dateipfad = null;

            if (webview != null && webview.Height > 0 && webview.Width > 0)
            {
                if ((int)Build.VERSION.SdkInt < 19)
                {
                    return null;
                }

                System.IO.Directory.CreateDirectory(verzeichnis);

                // Create a PrintAttributes object with the desired print attributes
                // Specify printing resolution = 150dpi
                // Add min margins to print all the fields of the form
                // Set paper size = A4 Portrait
                dateipfad = Path.Combine(verzeichnis, formularname + ".pdf");

                PrintAttributes attributes = new PrintAttributes.Builder()
                    .SetMediaSize(PrintAttributes.MediaSize.IsoA4)
                    .SetResolution(new PrintAttributes.Resolution("pdf", "pdf", 150, 150))
                    .SetMinMargins(PrintAttributes.Margins.NoMargins)
                    .Build();

                // Get an adapter from the webview to support PDF print
                // https://developer.android.com/reference/android/webkit/WebView#createPrintDocumentAdapter(java.lang.String)
                var pageRanges = new PageRange[] { PageRange.AllPages };
                var printPdf = new PrintPdf();
                printPdf.Print(webview.CreatePrintDocumentAdapter(formularname), pageRanges, attributes, GetOutputFile(dateipfad));

                // The method polls every second until the writer reports completion. If the writer
                // never finishes, the loop never ends.
                while (!printPdf.WriteFinished)
                {
                    await Task.Delay(1000);
                }
            }
            return dateipfad;
        }

        private static ParcelFileDescriptor GetOutputFile(string filepath)
        {
            var file = new Java.IO.File(filepath);

            // CreateNewFile does nothing if the file already exists, so an earlier PDF with the
            // same name is opened and truncated.
            file.CreateNewFile();

            return ParcelFileDescriptor.Open(file, ParcelFileMode.ReadWrite | ParcelFileMode.Truncate);
        }
    }
}
