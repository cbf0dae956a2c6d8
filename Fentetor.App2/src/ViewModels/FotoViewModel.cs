/*
 * A view model for a photo screen. It lists stored photo media as entries grouped by order and
 * timestamp, and it keeps an editable carousel of pages. Pages come from a stored entry, from the
 * gallery picker or from the camera. FotoPages holds the pages, and CurrentIndex and CurrentPage
 * track the visible position. Removed pages are only queued in _idsToDelete until FotosSpeichern
 * runs. FotosSpeichern then deletes the queued records, writes new images into the media directory
 * with optional EXIF GPS coordinates, and stores or updates the medium records for the chosen
 * order and service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;


using NodaTime;
using RedCorners.ExifLibrary;

using Plugin.Media;
using Plugin.Media.Abstractions;

using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Models;

using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Functions;

using Fentetor.DatabaseLayer.Common.Interfaces;

using Fentetor.Utils.Containers;

using static Fentetor.Apps.Common.Resources.AppResourcesCommon;
using static Fentetor.App2.Resources.AppResources;
using Xamarin.Forms;
using Fentetor.App2.Services;
using Fentetor.App2.Functions;
using Xamarin.Essentials;

namespace Fentetor.App2.ViewModels
{
    public class FotoViewModel : INotifyPropertyChanged
    {
        private readonly IAlertHandler _alerthandler;
        /// <summary>
        /// Written by FotoAufnehmenAsync from the position status query and by the UpdatePosition
        /// and FinishPosition callbacks. A new camera photo gets coordinates only when this holds
        /// an ErfassteGeoposition.
        /// </summary>
        private IGeoposition _position;

        #region Felder
        /// <summary>
        /// Stored photo entries shown as a list, refilled by DatenNeuLaden.
        /// </summary>
        private ObservableCollection<FotoListItem> _fotos = new ObservableCollection<FotoListItem>();
        private string _currentpage;
        private int _currentIndex;
        private readonly AuftragLeistungAuswahlViewModel _auftragLeistungAuswahlViewModel;
        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;
        /// <summary>
        /// Mirrors whether the loaded entry is not yet transferred; Fotoload sets it from
        /// IstUebertragen.
        /// </summary>
        private bool _istVeraenderbar;
        #endregion

        #region Properties
        /// <summary>
        /// Invoked by DeleteItem with null sender and args once the last page is gone. It is called
        /// without a null check, so a handler must be attached before pages can be deleted.
        /// </summary>
        public EventHandler Speichern;

        public string CurrentPage
        {
            get { return _currentpage; }
            set
            {
                _currentpage = value;
                OnPropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// Negative values are ignored without notice. Setting Count - 1 on an empty carousel (-1)
        /// therefore keeps the old index. Each accepted value refreshes CurrentPage.
        /// </summary>
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set
            {
                if (value < 0)
                {
                    return;
                }
                _currentIndex = value;
                OnPropertyChanged();

                UpdateCurrentPage();
            }
        }

        public ObservableCollection<FotoListItem> Fotos
        {
            get { return _fotos; }
            set
            {
                _fotos = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Database ids of removed pages. Nothing is deleted from the database until FotosSpeichern
        /// passes this list to DeleteMedien and clears it.
        /// </summary>
        private readonly List<int> _idsToDelete = new List<int>();

        /// <summary>
        /// Removing the page raises FotoPages_CollectionChanged first, and then the index is
        /// clamped to the last remaining page. For example, with 3 pages and index 2, deleting
        /// leaves 2 pages and index 1. When no page remains, Speichern fires.
        /// </summary>
        public void DeleteItem(FotoCarouselItem item)
        {
            _idsToDelete.Add(item.FotoDbId);
            FotoPages.Remove(item);
            if (CurrentIndex >= FotoPages.Count)
            {
                CurrentIndex = FotoPages.Count - 1;
            }
            if (!FotoPages.Any())
            {
                Speichern(null,null);
            }
            OnPropertyChanged("SwipeAllowed");
            OnPropertyChanged("FotoPages");
        }

        //Nicht vernachlässigbare Kosten entstehen für Bilder an insertierten Datensätzen, insbesondere kann die Größe des Bildes nicht optimiert werden. 
        //Daher sollten fremde Bilder nicht löschbar sein
        public bool IstVeraenderbar
        {
            get { return _istVeraenderbar; }
            set
            {
                _istVeraenderbar = value;
                OnPropertyChanged("IstVeraenderbar");
            }
        }

        public ICommand PositionChangedCommand { get; }
        public ICommand RemoveCurrentItemCommand { get; }
        public ICommand PlusCommand { get; }
        public ICommand KameraCommand { get; }

        /// <summary>
        /// Not raised by FotoPages itself, so code that changes the pages raises it explicitly.
        /// </summary>
        public bool SwipeAllowed => FotoPages.Count > 1;

        /// <summary>
        /// The CollectionChanged handler is attached to the initial instance in the constructor,
        /// and the setter does not notify. Change the contents rather than assigning a new
        /// collection.
        /// </summary>
        public ObservableCollection<FotoCarouselItem> FotoPages { get; set; } = new ObservableCollection<FotoCarouselItem>();

        #endregion

        /// <summary>
        /// DatenNeuLaden runs before Fotos.CollectionChanged is subscribed, so the initial fill
        /// raises no per-item Fotos notifications. The commands call the async loaders and then
        /// jump to the last page.
        /// </summary>
        public FotoViewModel(IAlertHandler alerthandler, AuftragLeistungAuswahlViewModel auftragLeistungAuswahlViewModel, IDatabaseService db, AppKonfig konfig, Logger logger)
        {
            _alerthandler = alerthandler;
            _auftragLeistungAuswahlViewModel = auftragLeistungAuswahlViewModel;
            _db = db;
            _konfig = konfig;
            _logger = logger;
            DatenNeuLaden();
            Fotos.CollectionChanged += Fotos_CollectionChanged;
            FotoPages.CollectionChanged += FotoPages_CollectionChanged;
            PlusCommand = new Command( async () =>
            {
                await FotosAuswaehlenAsync(hinzufuegen: true);
                CurrentIndex = FotoPages.Count - 1;
            });
            KameraCommand = new Command(async () =>
            {
                await FotoAufnehmenAsync();
                CurrentIndex = FotoPages.Count - 1;
            });
            PositionChangedCommand = new Command(p =>
            {
                // The parameter "R" moves one page right and anything else moves left, wrapping at
                // both ends. With 4 pages, "R" from index 3 gives 4, which becomes 0. Left from
                // index 0 gives -1, which becomes 3.
                var newIndex = CurrentIndex + (p.ToString() == "R" ? 1 : -1);

                if (newIndex >= FotoPages.Count)
                {
                    newIndex -= FotoPages.Count;
                }
                else if (newIndex < 0)
                {
                    newIndex = FotoPages.Count + newIndex;
                }
                CurrentIndex = newIndex;
            });
            RemoveCurrentItemCommand = new Command(async () =>
            {
                // The confirmation is shown before the empty check, so the dialog appears even
                // when there is no page.
                var delete = await Application.Current.MainPage.DisplayAlert(PopupFotoLoeschen, Resources.AppResources.FotoLoeschen, ButtonJa, ButtonNein);
                if (!FotoPages.Any() || !delete)
                {
                    return;
                }

                DeleteItem(FotoPages[CurrentIndex]);
            });
        }

        /// <summary>
        /// Builds a one-based "n/total" label. An index at or past the end wraps. For example,
        /// index 3 with 3 pages gives (3 - 3 + 1) = "1/3", which can happen between a removal and
        /// the clamp in DeleteItem.
        /// </summary>
        public void UpdateCurrentPage()
        {
            if (CurrentIndex >= FotoPages.Count)
            {
                CurrentPage = (CurrentIndex - FotoPages.Count + 1).ToString() + "/" + FotoPages.Count.ToString();
            }
            else
            {
                CurrentPage = (CurrentIndex + 1).ToString() + "/" + FotoPages.Count.ToString();
            }
        }

        /// <summary>
        /// Keeps CurrentPage in step with every add, remove or clear, including the ones the
        /// loaders make.
        /// </summary>
        private void FotoPages_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("FotoPages");
            UpdateCurrentPage();
        }

        private void Fotos_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("Fotos");
        }

        //Parameterloser Konstruktor wird vom XAML-Previewer aufgerufen
        public FotoViewModel() { }

        /// <summary>
        /// Selects media whose Typ equals Foto ignoring case and orders them newest first by
        /// instant. It then groups them by AuftragsId and Zeitstempel. Photos stored in one
        /// FotosSpeichern call share the same timestamp, so they form one entry.
        /// </summary>
        public void DatenNeuLaden()
        {
            Fotos.Clear();
            var fotosGruppiert =
                _db.GetMedien(m => m.Typ.Equals(EMedientyp.Foto.ToString(), StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(m => m.Zeitstempel, ZonedDateTime.Comparer.Instant)
                .GroupBy(g => new { g.AuftragsId, g.Zeitstempel })
                .ToDictionary(d => d.Key, d => d.Select(m => m));

            _logger.Trace(GetType(), $"FotoViewModel.DatenNeuLaden(), {fotosGruppiert.Count} Fotos");

            var bildquelle = ImageSource.FromFile("item_foto.png");
            var handauftragsbez = "";
            var leistungsbez = "";

            foreach (var gruppe in fotosGruppiert)
            {
                // The group's first medium supplies the labels, the timestamp and the transfer
                // flag for the whole entry.
                var foto = gruppe.Value.FirstOrDefault();
                if(foto == null)
                {
                    continue;
                }
                if (foto.AuftragsId.HasValue)
                {
                    handauftragsbez = _db.GetAuftragById(foto.AuftragsId.Value)?.BezeichnungGeraet;
                }
                // Checked after AuftragsId, so when both ids are set the hand order label wins.
                if (foto.HandauftragsId.HasValue)
                {
                    handauftragsbez = _db.GetHandauftragByUuid(foto.HandauftragsId.Value)?.Bezeichnung;
                }
                if (foto.LeistungsId != 0)
                {
                    leistungsbez = _db.GetLeistung(foto.LeistungsId)?.Bezeichnung;
                }

                // Each entry carries all media of its group and a shared placeholder image. Its
                // timestamp is formatted with the general short date/time pattern "g".
                var f = new FotoListItem(
                    gruppe.Value,
                    bildquelle,    
                    handauftragsbez,
                    leistungsbez,
                    foto.Zeitstempel.LocalDateTime.ToString("g", null),
                    foto.IstUebertragen);

                Fotos.Add(f);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns early without storage permission. A failure to create the directory is only
        /// logged. Without hinzufuegen the current pages are cleared before new ones are added, so
        /// picking replaces the carousel.
        /// </summary>
        public async Task FotosAuswaehlenAsync(bool hinzufuegen = false)
        {
            var permissionStatus = await CleanUpFunctions.CheckStoragePermissionAsync(_alerthandler, Fentetor.Apps.Common.Resources.AppResourcesCommon.FotoZwischenspeichernZugriff);
            if (permissionStatus != PermissionStatus.Granted)
            {
                return;
            }
            var fileAccess = DependencyService.Get<IFileAccess>();

            try
            {
                fileAccess.EnsureDirExists(fileAccess.GetMedienverzeichnis());
            }
            catch (Exception ex)
            {
                _logger.Error(GetType(), $"Verzeichnis '{fileAccess.GetMedienverzeichnis()} konnte nicht angelegt werden, {ex.GetType().Name}!");
            }
            
            var (fotos, fehler) = await DependencyService.Get<IPicturePicker>().GetImageStreamAsync();
            if(!hinzufuegen)
            {
                FotoPages.Clear();
            }
            // Picker errors are joined with "; " into one toast, and the same text is logged at
            // info level.
            if(fehler != null && fehler.Any())
            {
                var popup = string.Format(FotoLadenFehler, string.Join("; ", fehler));
                DependencyService.Get<IPopupHandler>().ShowActionToast(popup);
                _logger.OpenLog();
                _logger.Info(GetType(), popup);
            }
            if (fotos != null)
            {
                // Drops picked images whose Data equals the Data of an existing page, so a picture
                // is not added twice by this comparison.
                foreach(var page in FotoPages)
                {
                    if(fotos.Select(f => f.Data).Contains(page.Data))
                    {
                        fotos.Remove(fotos.FirstOrDefault(fd => fd.Data == page.Data));
                    }
                }
                foreach (var foto in fotos)
                {

                    // Each image is resized to the configured maximum width and height and the
                    // configured quality before it becomes a page. Pagecount is its one-based
                    // position after the existing pages.
                    foto.Data =
                        await DependencyService.Get<IImageScaler>().ResizeImageByteArrayAsync(foto.Data,
                            _konfig.Get<int>(Konfig.FotoMaxBreiteHoehe), _konfig.Get<int>(Konfig.FotoMaxBreiteHoehe),
                            _konfig.Get<int>(Konfig.FotoQualitaet));
                    FotoPages.Add(new FotoCarouselItem(foto) { Pagecount = FotoPages.Count + 1, IstVeraenderbar= true});
                }
                OnPropertyChanged("FotoPages");
                OnPropertyChanged("SwipeAllowed");
            }
        }

        /// <summary>
        /// On UWP, Fotoload is posted to the main thread with BeginInvokeOnMainThread, which does
        /// not wait. The returned task can therefore finish before the pages are loaded there. On
        /// other platforms Fotoload runs on a thread-pool thread.
        /// </summary>
        public async Task FotoLadenAsync(FotoListItem fli)
        {
            //Unter UWP wird auf dem Hauptthread geladen
            await Task.Run( () =>
            {
                if (Xamarin.Forms.Device.RuntimePlatform == "UWP")
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Fotoload(fli);
                    });
                }
                else
                {
                    Fotoload(fli);
                }
            });
        }

        /// <summary>
        /// Rebuilds the carousel from one stored entry. Its pages are editable only if the entry
        /// has not been transferred.
        /// </summary>
        private void Fotoload(FotoListItem fli)
        {
            FotoPages.Clear();
            int i = 0;
            IstVeraenderbar = !fli.IstUebertragen;
            var notAvailable = new List<int>();
            foreach (var medium in fli.Medien)
            {
                // The counter advances for every medium, including missing files, so Pagecount can
                // skip numbers after a file that is absent.
                i++;
                var fileAccess = DependencyService.Get<IFileAccess>();
                var pfad = System.IO.Path.Combine(fileAccess.GetMedienverzeichnis(), medium.Dateipfad);
                
                float? latitude = null;
                float? logitude = null;
                try
                {
                    // Coordinates are read before the existence check. Any read failure is logged
                    // and leaves both values null, and an existing file still becomes a page.
                    var temp = RedCorners.ExifLibrary.ImageFile.FromFile(pfad).GetGPSCoords();
                    if (temp.HasValue)
                    {
                        latitude = temp.Value.latitude;
                        logitude = temp.Value.longitude;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(GetType(), $"Fehler beim Schreiben der Koordinaten. Dateiname: {pfad} Fehler: {ex.Message}");
                }
                

                if (fileAccess.FileExists(pfad))
                {
                    FotoPages.Add(new FotoCarouselItem(
                        new FotoModel(fileAccess.Load(pfad),
                                        Geokoordinate.CreateReadOnly(latitude, logitude).GetOrNull()))
                    {
                        Bemerkungstext = medium.Bemerkung,
                        IstVeraenderbar = !fli.IstUebertragen,
                        FotoDbId = medium.Id,
                        Dateipfad = medium.Dateipfad,
                        Pagecount = i
                    });
                }
                else
                {
                    notAvailable.Add(medium.Id);
                }
            }
            // Records whose files are gone are deleted from the database at once, unlike pages
            // removed through DeleteItem, and the user is told their count.
            if (notAvailable.Any())
            {
                DependencyService.Get<IPopupHandler>().ShowActionToast(string.Format(BilderGeloescht, notAvailable.Count));
                _db.DeleteMedien(notAvailable);
            }

            IstVeraenderbar = !fli.IstUebertragen;
        }

        /// <summary>
        /// Position tracking is started before the permission outcome is checked, so it runs even
        /// when the photo is refused. The camera opens only when both camera and storage permission
        /// are granted.
        /// </summary>
        public async Task FotoAufnehmenAsync()
        {
            var storagePermission = await CleanUpFunctions.CheckStoragePermissionAsync(_alerthandler, Fentetor.Apps.Common.Resources.AppResourcesCommon.FotoZwischenspeichernZugriff);
            var camPermission = await CameraHelper.CheckCameraPermissionAsync();
            var geohelper = new GeopositionHelper(_alerthandler, _logger, _konfig);
            var (_, pos) = await geohelper.SetzeStatusPositionssucheAsync();
            await Task.Run(() => geohelper.StartePositionsermittlung(UpdatePosition, FinishPosition));
            _position = pos;
            if (camPermission == PermissionStatus.Granted && storagePermission == PermissionStatus.Granted)
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable ||
                    !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await _alerthandler.ShowAlert(PopupHinweis, FotoKameraNichtVerfuegbar);
                    return;
                }

                // Uses the rear camera, with size and quality from the same settings the gallery
                // path resizes with, and keeps the photo metadata.
                var takePhotoOptions = new StoreCameraMediaOptions
                {
                    DefaultCamera = CameraDevice.Rear,
                    CompressionQuality = _konfig.Get<int>(Konfig.FotoQualitaet),
                    MaxWidthHeight = _konfig.Get<int>(Konfig.FotoMaxBreiteHoehe),
                    PhotoSize = PhotoSize.MaxWidthHeight,
                    SaveMetaData = true,
                };

                var fotoMedia = await CrossMedia.Current.TakePhotoAsync(takePhotoOptions);
                // A cancelled capture returns null and adds no page.
                if (fotoMedia != null)
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        // The stream is rotated for external storage before being copied, so the
                        // stored bytes carry the upright orientation.
                        fotoMedia.GetStreamWithImageRotatedForExternalStorage().CopyTo(ms);
                        var bild = ms.ToArray();

                        FotoPages.Add(new FotoCarouselItem(new FotoModel(bild, (_position as ErfassteGeoposition)?.Koordinate)) {Pagecount = FotoPages.Count + 1, IstVeraenderbar = true });
                        OnPropertyChanged("SwipeAllowed");
                    }
                }
                return;
            }
            await CameraHelper.ShowAlertFotoBerechtigungAsync(_alerthandler, _logger);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or catch its exceptions. Queued
        /// deletions run before the permission result is checked, and so they are applied even when
        /// storage access is denied.
        /// </summary>
        internal async void FotosSpeichern()
        {
            var permissionStatus = await CleanUpFunctions.CheckStoragePermissionAsync(_alerthandler, Fentetor.Apps.Common.Resources.AppResourcesCommon.FotoZwischenspeichernZugriff);
            _db.DeleteMedien(_idsToDelete);
            _idsToDelete.Clear();

            if (permissionStatus == PermissionStatus.Granted)
            {
                var jetzt = CommonFunctions.GetNow();

                // Order, hand order and service come from the current selection. A missing service
                // becomes 0, which DatenNeuLaden treats as no service label.
                var auftragsId = _auftragLeistungAuswahlViewModel.AuftragsbaumViewModel.GewaehlterAuftrag?.AuftragsId;
                var handauftragsId = _auftragLeistungAuswahlViewModel.AuftragsbaumViewModel.GewaehlterAuftrag?.HandauftragsId;
                var leistungsId = _auftragLeistungAuswahlViewModel.LeistungAuswahlViewModel.GewaehlteLeistung?.Id ?? 0;
                // Expects an employee id to be configured, because Value is read without a check
                // and outside the try.
                var erfasserId = MitarbeiterService.GetMitarbeiterId(_konfig, _db).Value;

                var medienDb = new List<IMedium>();

                try
                {
                    foreach (var foto in FotoPages)
                    {
                        // Pages without a matching medium are new and get a file and a record.
                        // Matching ones only update the remark and timestamp and are stored one at
                        // a time.
                        var medium = _db.GetMedien(m => m.Id == foto.FotoDbId).FirstOrDefault();
                        if(medium == null)
                        {
                            //medium ist null heißt neuer Datenbankeintrag
                            var dateiname = DateiSpeichern(FotoPages.IndexOf(foto), foto.GetFoto(), auftragsId, handauftragsId, null, jetzt);
                            // An empty name means the file could not be written, so no record is
                            // created for that page.
                            if (dateiname != "")
                            {
                                medienDb.Add(CreateMedium(dateiname, foto.Bemerkungstext, auftragsId, handauftragsId, erfasserId, null, leistungsId, jetzt));
                            }
                        }
                        else
                        {
                            medium.Bemerkung = foto.Bemerkungstext;
                            medium.Zeitstempel = jetzt;
                            _db.StoreMedien(new List<IMedium> { medium });
                        }
                    }

                    // New records are stored together after the loop. If an exception occurs,
                    // records already updated inside the loop stay stored while the collected new
                    // ones are lost.
                    _db.StoreMedien(medienDb);
                    _logger.Info(GetType(), $"{medienDb.Count.ToString()} neue(s) Fotos gespeichert.");
                }
                catch (Exception ex)
                {
                    _logger.Error(GetType(), $"Fehler beim Speichern der/des Fotos:\n{ex.Message}");
                }
            }
            else
            {
                _logger.Info(GetType(), "Storage-Berechtigung wurde verweigert");
                await CameraHelper.ShowAlertFotoBerechtigungAsync(_alerthandler, _logger);
            }
        }

        private IMedium CreateMedium(string dateiname, string bemerkung, int? auftragsId, Guid? handauftragsId, int erfasserId, Guid? formularId, int leistungsId, ZonedDateTime zeit)
        {
            // Records are always created with MIME type "image/jpeg", type Foto and a final flag
            // of false.
            return _db.CreateOrGetMedium(dateiname, "image/jpeg", EMedientyp.Foto.ToString(), zeit, auftragsId, handauftragsId, erfasserId, formularId, leistungsId, bemerkung, false);
        }

        /// <summary>
        /// Returns an empty string when no FileAccess service exists or the directory cannot be
        /// created. A failing Save is not caught here and reaches the catch in FotosSpeichern.
        /// </summary>
        private string DateiSpeichern(int nummer, FotoModel foto, int? auftragsId, Guid? handauftragsId, Guid? formularId, ZonedDateTime jetzt)
        {
            var fileAccess = DependencyService.Get<IFileAccess>();
            if (fileAccess == null)
            {
                _logger.Error(GetType(), "Kein DependencyService FileAccess gefunden!");
                return "";
            }

            var dir = fileAccess.GetMedienverzeichnis();

            try
            {
                fileAccess.EnsureDirExists(dir);
            }
            catch (Exception ex)
            {
                _logger.Error(GetType(), $"Verzeichnis '{dir} konnte nicht angelegt werden, {ex.GetType().Name}!");
                return "";
            }

            string zuordnung;

            // Form id overrides hand order id, which overrides order id. A null order id becomes
            // an empty text. For example, number 2, order 15 and no other id give
            // "2_15_<time>.jpg", and with no id at all "2__<time>.jpg".
            zuordnung = auftragsId.ToString();
            if (handauftragsId.HasValue) { zuordnung = handauftragsId.ToString(); }
            if (formularId.HasValue) { zuordnung = formularId.ToString(); }

            var dateiname = nummer + "_" + zuordnung + "_" + jetzt.TimeForFilename() + ".jpg";

            var pfad = System.IO.Path.Combine(dir, dateiname);

            fileAccess.Save(pfad, foto.Data);

            // Without a coordinate the saved bytes are final. With one, the file is reopened so
            // the GPS values can be written into it.
            if (foto.Koordinate == null)
            {
                return dateiname;
            }

            //schreibt Exif-Geokoordinaten in die Datei.
            try
            {
                var file = ImageFile.FromFile(pfad);
                file.SetGPSCoords((float) (foto.Koordinate.Latitude.Value), (float) (foto.Koordinate.Longitude.Value));
                file.Save(pfad);
            }
            catch (Exception ex)
            {
                _logger.Error(GetType(), $"Fehler beim Schreiben der Koordinaten. Dateiname: {pfad} Fehler: {ex.Message}");
            }

            return dateiname;
        }

        #region Geoposition
        /// <summary>
        /// Callback passed to StartePositionsermittlung; it replaces the stored position with each
        /// update.
        /// </summary>
        public void UpdatePosition(IGeoposition pos)
        {
            _position = pos;
        }

        /// <summary>
        /// Callback for the final position, which replaces the stored value just like
        /// UpdatePosition.
        /// </summary>
        public void FinishPosition(IGeoposition pos)
        {
            _position = pos;
        }
        #endregion
    }

}
