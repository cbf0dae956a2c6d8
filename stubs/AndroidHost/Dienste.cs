// Stand-ins for the app's Android platform services (Fentetor.App2.Droid, Fentetor.Apps.Common.Droid) that need a device: no location, no
// camera or gallery of its own, toasts printed, plain PDF output, images passed through unscaled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Models;
using Fentetor.Apps.Common.Views;
using Fentetor.BusinessLayer.Data.Tagged;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Domainmodel.ReadOnly;
using Fentetor.BusinessLayer.Domainmodel.Units;
using Fentetor.BusinessLayer.WebServiceAccess;
using Fentetor.BusinessLayer.WebServiceAccess.Requests;
using Fentetor.Utils.Containers;
using NodaTime;
using RedCorners.ExifLibrary;
using ZXing.Mobile;

namespace Fentetor.AndroidHost
{
    /// <summary>The device's language: a German phone.</summary>
    internal sealed class Lokalisierung : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo() => new CultureInfo("de-DE");

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }

    /// <summary>Toasts go to the console.</summary>
    internal sealed class Toasts : IPopupHandler
    {
        public void ShowActionToast(string message) => Console.WriteLine($"Hinweis: {message}");
    }

    /// <summary>Every permission the app asks for is granted.</summary>
    internal sealed class Plattformfunktionen : IPlatformFunctions
    {
        public void CloseApp() => Xamarin.Forms.Device.PlatformServices.QuitApplication();

        /// <summary>
        /// Every check reports Granted without asking anything, whereas Xamarin.Essentials'
        /// Permissions.CheckStatusAsync returns the status the device actually holds.
        /// </summary>
        public Task<Xamarin.Essentials.PermissionStatus> CheckStatusAsync<T>() where T : Xamarin.Essentials.Permissions.BasePermission, new() =>
            Task.FromResult(Xamarin.Essentials.PermissionStatus.Granted);

        public Task<Xamarin.Essentials.PermissionStatus> RequestAsync<T>() where T : Xamarin.Essentials.Permissions.BasePermission, new() => CheckStatusAsync<T>();

        /// <summary>There is no mail app: the mail the user would send is printed.</summary>
        public Task ComposeEmailAsync(Xamarin.Essentials.EmailMessage message)
        {
            Console.WriteLine($"Mail an {string.Join(", ", message.To)}: {message.Subject} ({string.Join(", ", message.Attachments.Select(a => a.FullPath))})");
            return Task.CompletedTask;
        }
    }

    /// <summary>This machine has no location provider.</summary>
    internal sealed class KeinStandort : IGeolocator
    {
        public event ProcessPositionHandler UpdatePositionEvent;
        public event ProcessPositionHandler ProcessPositionEvent;

        public Task<bool> ShouldShowRationalePopupAsync() => Task.FromResult(false);

        public Task<EPositionStatus> GetPositionActiveAsync() => Task.FromResult(EPositionStatus.KeinProvider);

        public Task<IErfassteGeoposition> GetLastPositionAsync() => Task.FromResult<IErfassteGeoposition>(null);

        public void RequestPosition(Duration timeout, TaggedInt<Meter> genauigkeit, Duration maxAlter) =>
            ProcessPositionEvent?.Invoke(new NichtErfassteGeoposition(ENichtErfassteGeopositionStatus.Inaktiv));
    }

    /// <summary>Images keep their size: there is no image library of the device to scale them.</summary>
    internal sealed class Bildskalierung : IImageScaler
    {
        public Task<byte[]> ScaleImageFileAsync(string fileName, int requestedWidth, int requestedHeight, int quality) =>
            Task.FromResult(File.ReadAllBytes(fileName));

        public Task<byte[]> ResizeImageByteArrayAsync(byte[] imageData, float width, float height, int quality) =>
            Task.FromResult(imageData);
    }

    /// <summary>The gallery: hands over the image files a caller put into Bilder, once; none means cancelled.</summary>
    public sealed class Bildauswahl : IPicturePicker
    {
        public static List<string> Bilder { get; } = new List<string>();

        public Task<(List<FotoModel> fotos, List<string> fehler)> GetImageStreamAsync()
        {
            if (Bilder.Count == 0)
            {
                return Task.FromResult<(List<FotoModel>, List<string>)>((null, null));
            }
            var fotos = Bilder.Select(pfad =>
            {
                var gps = ImageFile.FromFile(pfad).GetGPSCoords();
                return new FotoModel(File.ReadAllBytes(pfad), Geokoordinate.CreateReadOnly(gps?.latitude, gps?.longitude).GetOrNull());
            }).ToList();
            Bilder.Clear();
            return Task.FromResult((fotos, new List<string>()));
        }
    }

    /// <summary>Prints a form as a one-page PDF that names it; there is no web view to render it.</summary>
    internal sealed class PdfDrucker : IPrintService
    {
        public void Print(HybridWebView viewToPrint, string formularname) => Console.WriteLine($"Drucken: {formularname}");

        public Task<string> PrintToPdfAsync(HybridWebView view, string verzeichnis, string formularname)
        {
            Directory.CreateDirectory(verzeichnis);
            var dateipfad = Path.Combine(verzeichnis, formularname + ".pdf");
            var text = formularname.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var inhalt = $"BT /F1 12 Tf 50 780 Td ({text}) Tj ET";
            var objekte = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {inhalt.Length} >>\nstream\n{inhalt}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var positionen = new List<int>();
            for (var i = 0; i < objekte.Length; i++)
            {
                positionen.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objekte[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objekte.Length + 1}\n0000000000 65535 f \n");
            positionen.ForEach(p => pdf.Append($"{p:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objekte.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllBytes(dateipfad, Encoding.Latin1.GetBytes(pdf.ToString()));
            return Task.FromResult(dateipfad);
        }
    }

    internal sealed class Scannerfabrik : IMobileBarcodeScannerFactory
    {
        public MobileBarcodeScanner GetScanner() => new MobileBarcodeScanner();
    }

    /// <summary>The transfer runs as a Task, where Android runs it in a foreground service.</summary>
    internal sealed class DatenuebertragungTask : IDatenuebertragungTask
    {
        private CancellationTokenSource _cts;

        /// <summary>The transfer started last; the app ends only after it, as Android's foreground service runs on.</summary>
        internal static Task Laufend { get; private set; } = Task.CompletedTask;

        public void StartTask(DatenuebertragungQueueItem datenuebertragungQueueItem, IDatenuebertragungRunner rec, WebServiceRequestHandler handler,
            IReadOnlyCollection<IWebServiceRequest> requests, Logger logger)
        {
            var cts = _cts = new CancellationTokenSource();
            Laufend = Task.Run(async () =>
            {
                logger?.RegisterClient("Datenuebertragung");
                try
                {
                    await DatenuebertragungStarter.BearbeiteRequestsAsync(datenuebertragungQueueItem, rec, handler, requests, cts.Token);
                }
                catch (OperationCanceledException)
                {
                }
                finally
                {
                    if (cts.IsCancellationRequested)
                    {
                        rec.OnTaskStopped();
                    }
                    logger?.DeregisterClient("Datenuebertragung");
                }
            });
        }

        public void StopTask() => _cts?.Cancel();
    }
}
