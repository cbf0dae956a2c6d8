/*
 * Hosts the Xamarin.Forms app on Android and handles the result of an image-pick activity.
 * OnCreate sets up Forms and its plugins, registers the Android implementations of the shared
 * interfaces with DependencyService, and then loads App. When a result arrives with PickImageId,
 * each chosen item is read into bytes from its content stream. GetFilePath turns the item's URI
 * into a file path so EXIF GPS data can be read. PickImageTaskCompletionSource is then completed
 * with the photos and with the names of items that could not be opened, so a caller must set it
 * before starting the picker.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Content;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;

using ZXing.Mobile;
using ZXing.Net.Mobile.Android;

using Xamarin.Forms;

using AndroidX.AppCompat.App;
using System.Collections.Generic;
using Xamarin.Essentials;

using Android.Provider;
using Android.Database;

using Xamarin.Forms.Platform.Android;
using RedCorners.ExifLibrary;
using Fentetor.Apps.Common.Models;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Droid.PlatformServices;
using Fentetor.App2.Droid.PlatformServices;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.Utils.Containers;
using Java.Util.Zip;

namespace Fentetor.App2.Droid
{
    [Activity(Label = "FENTETOR-APP 2.0",
        Icon = "@drawable/icon",
        Theme = "@style/FentetorTheme",
        MainLauncher = false,
        Name = "de.fentetor_zeiterfassung.app2.MainActivity",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Assigned at the start of OnCreate, so it holds the most recently created activity for
        /// code that needs it outside the Forms layer.
        /// </summary>
        internal static MainActivity Instance { get; private set; }

        /// <summary>
        /// Request code that OnActivityResult compares against to send a result to
        /// HandlePickImageResult. The code that starts the picker must use the same value.
        /// </summary>
        public static readonly int PickImageId = 1000;

        protected override void OnCreate(Bundle bundle)
        {

            Instance = this;
            // Both layouts are assigned before base.OnCreate because FormsAppCompatActivity reads
            // them when it builds its tab bar and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Forms flags must be set before Forms.Init or they have no effect. This one enables
            // SwipeView.
            Forms.SetFlags("SwipeView_Experimental");

            Forms.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);
            Rg.Plugins.Popup.Popup.Init(this);
            CarouselView.FormsPlugin.Droid.CarouselViewRenderer.Init();
            global::ZXing.Net.Mobile.Forms.Android.Platform.Init();
            MobileBarcodeScanner.Initialize(Application);
            PanCardView.Droid.CardsViewRenderer.Preserve();
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);

            // The platform services the shared code asks DependencyService for.
            DependencyService.Register<ISQLite, SQLiteAndroid>();
            DependencyService.Register<IFileAccess, PlatformServices.FileAccess>();
            DependencyService.Register<IGeolocator, GeolocatorAndroid>();
            DependencyService.Register<IPicturePicker, PicturePicker>();
            DependencyService.Register<IDatenuebertragungTask, DatenuebertragungTaskAndroid>();
            DependencyService.Register<IImageScaler, ImageScalerAndroid>();
            DependencyService.Register<ILocalize, LocalizeAndroid>();
            DependencyService.Register<IPlatformFunctions, PlatformFunctions>();
            DependencyService.Register<IPlatformLogger, LoggerAndroid>();
            DependencyService.Register<IPopupHandler, PopupHandler>();
            DependencyService.Register<IPrintService, PrintServiceAndroid>();

            // Runs after every registration, so shared code that resolves these services while App
            // starts can find them.
            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode,
                                                        string[] permissions,
                                                        [GeneratedEnum] Android.Content.PM.Permission[] grantResults
            )
        {
            // Permission results are passed to both the ZXing handler and Xamarin.Essentials, so
            // requests made through either library can complete.
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Completed exactly once for each pick. A fresh instance is needed before every pick
        /// because SetResult on an already completed source throws InvalidOperationException.
        /// </summary>
        public TaskCompletionSource<(List<FotoModel>, List<string>)> PickImageTaskCompletionSource { set; get; }

        /// <summary>
        /// Holds the last URI path segment of each picked item whose stream could not be opened.
        /// This same list object is returned to the caller as part of the result.
        /// </summary>
        List<string> _errorFileNames = new List<string>();

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intent)
        {
            base.OnActivityResult(requestCode, resultCode, intent);

            if (requestCode == PickImageId)
            {
                // A new list is created for every pick, so names from an earlier pick do not carry
                // over and the list already given to the previous caller is left unchanged.
                _errorFileNames = new List<string>();

                HandlePickImageResult(resultCode, intent);

            }
        }

        private void HandlePickImageResult(Result resultCode, Intent intent)
        {
            // A cancelled pick, or one with no intent, completes with (null, null). Callers can
            // tell this apart from a pick that returned empty lists.
            if (resultCode != Result.Ok || intent == null)
            {
                PickImageTaskCompletionSource.SetResult((null, null));
            }
            else
            {
                var results = new List<FotoModel>();

                // A multi-selection delivers its items in ClipData. Otherwise the single chosen
                // item is in intent.Data, which the else branch handles the same way.
                if (intent.ClipData != null)
                {
                    for (int i = 0; i < intent.ClipData.ItemCount; i++)
                    {
                        // The path is used only to read EXIF coordinates. The image bytes always
                        // come from the content stream opened below.
                        string filePath = GetFilePath(intent.ClipData.GetItemAt(i).Uri);
                        System.IO.Stream stream = null;
                        try
                        {
                            stream = ContentResolver.OpenInputStream(intent.ClipData.GetItemAt(i).Uri);
                        }
                        catch (Exception ex)
                        {

                        }
                        float? Latitude = null;
                        float? Longitude = null;
                        if(stream != null)
                        {
                            try
                            {
                                if(!String.IsNullOrEmpty(filePath))
                                {
                                    // EndsWith is case-sensitive, so "a.JPG" or a .png file is not
                                    // read and its coordinates stay null.
                                    if (filePath.EndsWith(".jpg") || filePath.EndsWith(".jpeg"))
                                    {
                                        ImageFile file = ImageFile.FromFile(filePath);

                                        (float Latitude, float Longitude)? gps = file.GetGPSCoords();
                                        // GetGPSCoords yields null when the image has no GPS tags,
                                        // and both coordinates then stay null.
                                        if (gps != null)
                                        {
                                            Latitude = gps.Value.Latitude;
                                            Longitude = gps.Value.Longitude;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {

                            }

                            // Reads the bytes the same way as the single-item branch, where the
                            // read is described.
                            byte[] bytes = new byte[stream.Length];
                            Task.Run(async () => { int offset = 0, read; while (offset < bytes.Length && (read = await stream.ReadAsync(bytes, offset, bytes.Length - offset)) > 0) offset += read; }).Wait();

                            // If the EXIF lookup was skipped or failed, both coordinates are null
                            // when passed to Geokoordinate.CreateReadOnly.
                            results.Add(new FotoModel(bytes, Geokoordinate.CreateReadOnly(Latitude, Longitude).GetOrNull()));
                        }
                        else
                        {
                            // For example, a URI path of "/external/images/media/42" records "42".
                            _errorFileNames.Add(intent.ClipData.GetItemAt(i).Uri.PathSegments.Last());
                        }
                    }
                }
                else
                {
                    // Single-item branch, doing the same steps as the loop body for intent.Data.
                    string filePath = GetFilePath(intent.Data);
                    System.IO.Stream stream = null;
                    try
                    {
                        stream = ContentResolver.OpenInputStream(intent.Data);
                    }
                    catch (Exception ex)
                    {

                    }
                    float? Latitude = null;
                    float? Longitude = null;
                    if (stream != null)
                    {
                        try
                        {
                            if (!String.IsNullOrEmpty(filePath))
                            {
                                if (filePath.EndsWith(".jpg") || filePath.EndsWith(".jpeg"))
                                {
                                    ImageFile file = ImageFile.FromFile(filePath);

                                    (float Latitude, float Longitude)? gps = file.GetGPSCoords();
                                    if (gps != null)
                                    {
                                        Latitude = gps.Value.Latitude;
                                        Longitude = gps.Value.Longitude;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }

                        byte[] bytes = new byte[stream.Length];
                        // Sizes the buffer from stream.Length and reads until it is full or the
                        // stream ends, so it relies on the stream reporting its length; Wait
                        // blocks the UI thread until the read ends.
                        Task.Run(async () => { int offset = 0, read; while (offset < bytes.Length && (read = await stream.ReadAsync(bytes, offset, bytes.Length - offset)) > 0) offset += read; }).Wait();

                        results.Add(new FotoModel(bytes, Geokoordinate.CreateReadOnly(Latitude, Longitude).GetOrNull()));
                    }
                    else
                    {
                        _errorFileNames.Add(intent.Data.PathSegments.Last());
                    }
                }


                // A single pick can return both photos and error names. For example, if two of
                // three items open, results has two entries and the list has one name.
                PickImageTaskCompletionSource.SetResult((results, _errorFileNames));
            }
        }

        /// <summary>
        /// Turns a content URI into a filesystem path for the EXIF reader, or returns an empty
        /// string when it cannot.
        /// </summary>
        private string GetFilePath(Android.Net.Uri uri)
        {
            string filePath = "";

            try
            {
                // Keeps the text after the first "storage" and adds "/storage" back in front. For
                // example, "/document/raw:/storage/emulated/0/DCIM/a.jpg" splits into
                // "/document/raw:/" and "/emulated/0/DCIM/a.jpg", giving
                // "/storage/emulated/0/DCIM/a.jpg".
                if(uri.Path.Contains("storage"))
                {
                    string[] arr = uri.Path.Split("storage");
                    return "/storage" + arr[1];
                }
                else
                {
                    // GetDocumentId throws for a URI that is not a document URI. That exception
                    // ends in the catch, which returns "".
                    String wholeID = DocumentsContract.GetDocumentId(uri);

                    // Split at colon, use second item in the array
                    String id = wholeID.Split(':')[1];

                    // Asks MediaStore images for the DATA column of the row whose _ID equals the
                    // part after the colon. For example, a document id of "image:42" is looked up
                    // as "42".
                    String[] column = { MediaStore.Images.Media.InterfaceConsts.Data };

                    // where id is equal to            
                    String sel = MediaStore.Images.Media.InterfaceConsts.Id + "=?";

                    using (ICursor cursor = ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri,
                                                  column, sel, new String[] { id }, null))
                    {
                        int columnIndex = cursor.GetColumnIndex(column[0]);

                        // MoveToFirst is false when no row matches, and filePath then stays "".
                        if (cursor.MoveToFirst())
                        {
                            filePath = cursor.GetString(columnIndex);
                        }
                    }

                    if (!String.IsNullOrEmpty(filePath))
                        return filePath;

                    //Fallback
                    string fallback = "/storage/emulated/0/";
                    // Covers ids that are not MediaStore rows. For example, "primary:DCIM/a.jpg"
                    // gives the id "DCIM/a.jpg", which becomes "/storage/emulated/0/DCIM/a.jpg".
                    // An id that already starts with the prefix is returned unchanged.
                    if (id.StartsWith(fallback))
                        return id;

                    return fallback + id;
                }
            }
            catch (Exception ex)
            {
                // Returns whatever path was found so far, normally "". The caller then skips the
                // EXIF lookup but still reads the image bytes.
                return filePath;
            }
        }
    }
}
