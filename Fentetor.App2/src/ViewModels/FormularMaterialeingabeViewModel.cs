/*
 * Holds the material rows of one form table and lets the user add them by hand, from a material
 * tree, from QR scans or from existing material bookings, then returns them as JSON. Zeilen is the
 * source of rows; each change to it is followed by CreateGuiItems, which rebuilds
 * MaterialienGuiItems sorted by PosNr for the list. Edits go through
 * FormularMaterialBearbeitenViewModel, which calls back into EingabeUebernehmen;
 * _bearbeiteteZeileIndex, set just before the edit page opens, tells that callback whether to
 * append or replace. OnFertig serializes the rows and passes the string to the callback given to
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Fentetor.App2.Functions;
using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.App2.Models;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.Utils.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using ZXing.Mobile;

namespace Fentetor.App2.ViewModels
{
    public class FormularMaterialeingabeViewModel : INotifyPropertyChanged
    {
        private readonly Action<string> _onMaterialeingabeBeendet;
        private readonly Logger _logger;
        private readonly IAlertHandler _app;
        private readonly MaterialService _materialService;
        /// <summary>
        /// With ReferenceLoopHandling.Ignore, Newtonsoft skips a self-referencing member while
        /// serializing instead of throwing.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings {ReferenceLoopHandling = ReferenceLoopHandling.Ignore};
        private readonly AppKonfig.EMaterialbuchungScannenModus _scanModus;
        /// <summary>
        /// Zero width hides the price column until SetzeSpaltenKonfig finds a Verkaufspreis column.
        /// </summary>
        private GridLength _preisColumnLength = new GridLength(0);
        private readonly int _tabellenId;

        /// <summary>
        /// Item1 is the column name accepted from the column JSON, Item2 the row-model property it
        /// binds to; only "Material" differs, binding to Materialbezeichnung.
        /// </summary>
        public static Tuple<string, string>[] MoeglicheSpalten = new Tuple<string, string>[]
        {
            new Tuple<string, string>("Menge", "Menge"),
            new Tuple<string, string>("Mengeneinheit", "Mengeneinheit"),
            new Tuple<string, string>("Verkaufspreis", "Verkaufspreis"),
            new Tuple<string, string>("RabattInProzent", "RabattInProzent"),
            new Tuple<string, string>("Material", "Materialbezeichnung"),
            new Tuple<string, string>("Artikelnummer", "Artikelnummer"),
            new Tuple<string, string>("Text1", "Text1"),
            new Tuple<string, string>("Text2", "Text2"),
            new Tuple<string, string>("Text3", "Text3"),
            new Tuple<string, string>("Text4", "Text4"),
            new Tuple<string, string>("Text5", "Text5"),
            new Tuple<string, string>("Zahl1", "Zahl1"),
            new Tuple<string, string>("Zahl2", "Zahl2"),
            new Tuple<string, string>("Zahl3", "Zahl3"),
            new Tuple<string, string>("Check1", "Check1"),
            new Tuple<string, string>("Check2", "Check2"),
            new Tuple<string, string>("PosNr", "PosNr"),
        };

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Position in Zeilen that EingabeUebernehmen writes to; a value equal to Zeilen.Count
        /// means the row is appended.
        /// </summary>
        private int _bearbeiteteZeileIndex;

        private ObservableCollection<FormularMaterialzeileEditModel> _zeilen;

        public MaterialBaumViewModel MaterialBaumViewModel { get; set; }

        public ObservableCollection<FormularMaterialzeileEditModel> Zeilen
        {
            get => _zeilen;
            // Setting Zeilen rebuilds the list items but raises no PropertyChanged for Zeilen
            // itself.
            set
            {
                _zeilen = value;
                CreateGuiItems(value);
            }
        }

        private ObservableCollection<FormularMaterialGuiItem> _materialienGuiItems;
        public ObservableCollection<FormularMaterialGuiItem> MaterialienGuiItems
        {
            get => _materialienGuiItems;
            set
            {
                _materialienGuiItems = value;
                OnPropertyChanged(nameof(MaterialienGuiItems));
            }
        }

        public bool ScanActive { get; }

        public ICommand VerschiebenCommand { get; }
        public ICommand DeleteCommand { get; }
        public ICommand EditCommand { get; }
        public ICommand HinzufuegenCommand { get; }
        public ICommand ScanCommand { get; }
        public ICommand FertigCommand { get; }
        public ICommand AuswahlCommand { get; }

        public bool HatMaterialstamm { get; set; }

        /// <summary>
        /// Filled by SetzeSpaltenKonfig and handed to every edit view model, so it must be
        /// configured before rows are edited.
        /// </summary>
        public List<SpaltenKonfigItem> SpaltenKonfig;

        private bool _hatRabattInProzent;
        public bool HatRabattInProzent
        {
            get => _hatRabattInProzent;
            set
            {
                _hatRabattInProzent = value;
                OnPropertyChanged(nameof(HatRabattInProzent));
            }
        }

        /// <summary>
        /// The setter raises no PropertyChanged, so a bound view sees a width set by
        /// SetzeSpaltenKonfig only when it reads the property again.
        /// </summary>
        public GridLength PreisColumnLength
        {
            get => _preisColumnLength;
            set => _preisColumnLength = value;
        }

        public INavigation Navigation { get; set; }

        public FormularMaterialbuchungenUebernehmenViewModel FormularMaterialbuchungenUebernehmenViewModel { get; }

        public bool HatMaterialerfassung { get; }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Navigation and, when HatMaterialstamm is true, MaterialBaumViewModel are not set here
        /// and must be assigned by the caller before the page-opening commands run.
        /// </summary>
        public FormularMaterialeingabeViewModel(AuftragsbaumItem gewaehlterAuftrag, int tabellenId, Action<string> onMaterialeingabeBeendet, IAlertHandler app, AppKonfig konfig,
            Logger logger, IDatabaseService db)
        {
            _tabellenId = tabellenId;
            _app = app;
            _logger = logger;
            _onMaterialeingabeBeendet = onMaterialeingabeBeendet;
            _materialService = new MaterialService(app, db, konfig);
            FormularMaterialbuchungenUebernehmenViewModel = new FormularMaterialbuchungenUebernehmenViewModel(gewaehlterAuftrag, UebernehmenCallback, db, konfig);

            ScanActive = konfig.Get<bool>(AppKonfig.MaterialbuchungScannen);
            HatMaterialerfassung = konfig.Get<bool>(AppKonfig.FeatureMaterialerfassung);
            _scanModus = ScanModusToEnum(konfig.Get<int>(AppKonfig.MaterialbuchungScannenModus));
            HatMaterialstamm = konfig.GetKonfig<bool>(AppKonfig.MaterialbuchungMitStammdaten).Wert;

            VerschiebenCommand = new Command(OnVerschiebenCommand);
            DeleteCommand = new Command(async s => { await OnDeleteCommandAsync(s); });
            EditCommand = new Command<FormularMaterialGuiItem>(async fmgi => { await MaterialbuchungBearbeiten(fmgi); });
            HinzufuegenCommand = new Command(OeffneHinzufuegen);
            ScanCommand = new Command(async () => { await StartScanAsync(); });
            FertigCommand = new Command(OnFertig);
            AuswahlCommand = new Command(AuswahlOeffnen);
            // Init creates the empty row and column lists; without it Zeilen and SpaltenKonfig
            // stay null and every command reading them fails.
            Init();
        }

        /// <summary>
        /// Makes Zeilen match the booking selection from the takeover page. First, rows linked to a
        /// booking that is no longer selected are removed; rows without MaterialBuchungId are left
        /// alone. Then each selected booking with no row yet gets a new one, numbered one above the
        /// highest PosNr, recomputed after each add. Example: rows with PosNr 1 and 4 plus two
        /// newly selected bookings give new rows 5 and 6.
        /// </summary>
        private void UebernehmenCallback()
        {
            // selectedIds is a deferred query and is evaluated again on each Contains call below.
            var selectedIds = FormularMaterialbuchungenUebernehmenViewModel.Materialbuchungen.SelectMany(m => m).Where(m => m.Ausgewaehlt).Select(sm => sm.Id);
            foreach (var zeile in Zeilen.Where(z => z.MaterialBuchungId != null && !selectedIds.Contains((Guid)z.MaterialBuchungId)).ToList())
            {
                Zeilen.Remove(zeile);
            }
            foreach (var materialAuswahlViewModel in FormularMaterialbuchungenUebernehmenViewModel.Materialbuchungen.SelectMany(m => m).Where(m => m.Ausgewaehlt))
            {
                if (Zeilen.Any(z => materialAuswahlViewModel.Ausgewaehlt && z.MaterialBuchungId == materialAuswahlViewModel.Id)) continue;

                var formularMaterialzeileEditModel = new FormularMaterialzeileEditModel
                {
                    Artikelnummer = materialAuswahlViewModel.Artikelnummer,
                    Materialbezeichnung = materialAuswahlViewModel.Materialbezeichnung,
                    Mengeneinheit = materialAuswahlViewModel.Mengeneinheit,
                    MaterialBuchungId = materialAuswahlViewModel.Id,
                    Menge = materialAuswahlViewModel.Menge,
                    RabattInProzent = materialAuswahlViewModel.RabattInProzent,
                    PosNr = Zeilen.Any() ? Zeilen.Max(z => z.PosNr) + 1 : 1,
                    Verkaufspreis = materialAuswahlViewModel.Einzelpreis
                };
                Zeilen.Add(formularMaterialzeileEditModel);
            }
            CreateGuiItems(Zeilen);
        }

        private async void AuswahlOeffnen()
        {
            // With no bookings to take over, an alert is shown and the page is not opened.
            if (!FormularMaterialbuchungenUebernehmenViewModel.Materialbuchungen.Any())
            {
                await _app.ShowAlert(AppResources.FormularKeineMaterialbuchungen, AppResources.FormularKeineMaterialbuchungenErklaerung);
                return;
            }

            // All checkboxes are cleared and only bookings already linked to a row are checked, so
            // the page opens showing the current state of Zeilen.
            FormularMaterialbuchungenUebernehmenViewModel.UncheckAll();
            FormularMaterialbuchungenUebernehmenViewModel.CheckSelected(Zeilen.Where(z => z.MaterialBuchungId.HasValue).Select(z => z.MaterialBuchungId.Value).ToList());

            var page = new FormularMaterialbuchungUebernahmePage
            {
                BindingContext = FormularMaterialbuchungenUebernehmenViewModel,
            };

            // The takeover view model navigates with this page's Navigation.
            FormularMaterialbuchungenUebernehmenViewModel.Navigation = Navigation;
            await Navigation.PushAsync(page);
        }

        private void OnFertig()
        {
            // IsChanged is reset on all rows before the JSON is built; an exception from
            // serializing or from the callback becomes an alert on the main thread instead of
            // leaving the command.
            try
            {
                SetzeAufUnveraendert();
                _onMaterialeingabeBeendet.Invoke(GetDatenJson());
            }
            catch (Exception ex)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await _app.ShowAlert(AppResourcesCommon.PopupHinweis, string.Format(AppResources.FormularDatenuebernahmeFehler, ex.Message));
                });
            }
        }

        private async void OeffneHinzufuegen()
        {
            _logger.Debug(GetType(), "Zeile hinzufügen");
            // The material tree is used only when master data is enabled and actually contains
            // materials, otherwise the free entry page; both start from CreateEditViewModel, so
            // the new row ends up in EingabeUebernehmen.
            if (HatMaterialstamm && MaterialBaumViewModel.MaterialService.Materialstamm.Materialien.Any())
            {
                await MaterialBaumPageOeffnen();
            }
            else
            {
                await HinzufuegenPageOeffnen();
            }
        }

        private async Task MaterialbuchungBearbeiten(FormularMaterialGuiItem fmgi)
        {
            // The list item carries only PosNr, so the row is found by it; PosNr values are
            // expected to be unique. The found instance itself becomes the edit model.
            var selected = Zeilen.FirstOrDefault(m => m.PosNr ==fmgi.PosNr);
            _logger.Info(GetType(), $"Zeile bearbeiten: {selected}");
            await MaterialBearbeitenPageOeffnen(selected);
        }

        private static AppKonfig.EMaterialbuchungScannenModus ScanModusToEnum(int mode)
        {
            return AppKonfig.EMaterialbuchungScannenModus.QrAnnexus;
        }

        public void Init()
        {
            SpaltenKonfig = new List<SpaltenKonfigItem>();
            Zeilen = new ObservableCollection<FormularMaterialzeileEditModel>();
        }

        /// <summary>
        /// Rebuilds the column list from JSON objects with "name" and "label". Names not in
        /// MoeglicheSpalten, including a missing name, are logged and dropped. Example:
        /// [{"name":"Material","label":"Artikel"}] gives a column labelled Artikel bound to
        /// Materialbezeichnung.
        /// </summary>
        public void SetzeSpaltenKonfig(JArray spaltenJson)
        {
            SpaltenKonfig.Clear();

            foreach (var spalte in spaltenJson)
            {
                var name = spalte.Value<string>("name");
                var label = spalte.Value<string>("label");
                var moegliche = MoeglicheSpalten.FirstOrDefault(s => s.Item1 == name);

                if (moegliche != null)
                {
                    SpaltenKonfig.Add(new SpaltenKonfigItem
                    {
                        Name = name,
                        Label = label,
                        Binding = moegliche.Item2
                    });
                }
                else
                {
                    _logger.Warn(GetType(), $"Unbekannte Spalte '{name}'!");
                }
            }

            // The discount flag and the price column width follow the configured columns: 2.5 star
            // width with a Verkaufspreis column, zero without.
            HatRabattInProzent = SpaltenKonfig.Any(s => s.Name == "RabattInProzent");
            PreisColumnLength = SpaltenKonfig.Any(s => s.Name == "Verkaufspreis") ? new GridLength(2.5, GridUnitType.Star) : new GridLength(0);
        }

        public async Task HinzufuegenPageOeffnen()
        {
            // The editor receives a new row from CreateEditViewModel; the push itself runs on the
            // main thread.
            var vm = CreateEditViewModel();

            await Device.InvokeOnMainThreadAsync(async () =>
            {
                await Navigation.PushAsync(new FormularMaterialBearbeitenPage(vm));
            });
        }

        /// <summary>
        /// Verschiebt eine Zeile um eine Zeile nach oben.
        /// </summary>
        /// <param name="sender"></param>
        private void OnVerschiebenCommand(object sender)
        {
            // Swaps PosNr with the row directly above and moves the row one index up, so the order
            // in Zeilen and the PosNr sort in CreateGuiItems agree. Example: A(1), B(2), C(3);
            // moving C gives A(1), C(2), B(3). A row at index 0 or not in Zeilen (index -1)
            // changes nothing.
            var zeile = (FormularMaterialzeileEditModel)sender;
            _logger.Debug(GetType(), $"OnVerschiebenCommand zeile: {zeile}");
            var selectedIndex = Zeilen.IndexOf(zeile);
            if (selectedIndex > 0)
            {
                var oben = Zeilen[selectedIndex - 1];
                var posNr = zeile.PosNr;
                zeile.PosNr = oben.PosNr;
                oben.PosNr = posNr;
                Zeilen.Move(selectedIndex, selectedIndex - 1);
                CreateGuiItems(Zeilen);
            }
        }

        /// <summary>
        /// Löscht eine Zeile nach Abfrage.
        /// </summary>
        /// <param name="sender"></param>
        private async Task OnDeleteCommandAsync(object sender)
        {
            var materialGuiItem = (FormularMaterialGuiItem) sender;
            _logger.Debug(GetType(), $"OnDeleteCommand sender: {materialGuiItem}");
            var confirmation = await _app.ShowAlert(AppResourcesCommon.PopupBestaetigen, AppResources.FormularZeitenZeileLoeschen, AppResourcesCommon.ButtonJa, AppResourcesCommon.ButtonNein);

            if (confirmation)
            {
                // First throws if no row carries this PosNr. A linked booking is unchecked in the
                // takeover model so it no longer counts as selected.
                var zeile = Zeilen.First(z => z.PosNr == materialGuiItem.PosNr);
                if (zeile.MaterialBuchungId != null)
                {
                    var selected = FormularMaterialbuchungenUebernehmenViewModel.Materialbuchungen.SelectMany(mb => mb).FirstOrDefault(m => m.Id == zeile.MaterialBuchungId);
                    if (selected != null) selected.Ausgewaehlt = false;

                }
                Zeilen.Remove(zeile);
                CreateGuiItems(Zeilen);
            }
        }

        public async Task MaterialBearbeitenPageOeffnen(FormularMaterialzeileEditModel zeile)
        {
            // Storing the row's index makes EingabeUebernehmen replace that row; the row instance
            // itself is passed as the edit model.
            _bearbeiteteZeileIndex = Zeilen.IndexOf(zeile);
            var editModel = zeile;
            var vm = new FormularMaterialBearbeitenViewModel(SpaltenKonfig, EingabeUebernehmen, _materialService, Navigation, _logger, editModel);
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                await Navigation.PushAsync(new FormularMaterialBearbeitenPage(vm));
            });
        }

        public async Task MaterialBaumPageOeffnen()
        {
            var vm = CreateEditViewModel();

            await Device.InvokeOnMainThreadAsync(async () =>
            {
                // The tree page starts at default(MaterialgruppeId) and gets the edit view model
                // for a new row, so a material picked there also ends in EingabeUebernehmen.
                await Navigation.PushAsync(new MaterialBaumPage(default(MaterialgruppeId), vm, MaterialBaumViewModel, _app, _logger));
            });
        }

        private FormularMaterialBearbeitenViewModel CreateEditViewModel()
        { 
            // Setting the index to Count marks the edit as a new row, which EingabeUebernehmen
            // appends.
            _bearbeiteteZeileIndex = Zeilen.Count;
            var editModel = new FormularMaterialzeileEditModel();
            // PosNr neu erzeugen 
            if (_bearbeiteteZeileIndex == 0)
            {
                editModel.PosNr = 1;
            }
            else
            {
                editModel.PosNr = Zeilen.Select(z => z.PosNr).Max() + 1;
            }

            return new FormularMaterialBearbeitenViewModel(SpaltenKonfig, EingabeUebernehmen, _materialService, Navigation, _logger, editModel);
        }

        /// <summary>
        /// Callback from the edit view model. It rejects a row without unit, with no or
        /// non-positive quantity, or without description, showing an alert that is not awaited and
        /// returning false with Zeilen unchanged. The checks run in this order, so only the first
        /// failing one is reported.
        /// </summary>
        public bool EingabeUebernehmen(FormularMaterialzeileEditModel zeile)
        {
            _logger.Debug(GetType(), $"EingabeUebernehmen in Index {_bearbeiteteZeileIndex}: {zeile}");

            if (string.IsNullOrWhiteSpace(zeile.Mengeneinheit))
            {
                _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.FormularFehlerKeineEinheit);
                return false;
            }

            if (!zeile.Menge.HasValue || zeile.Menge.Value <= 0)
            {
                _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.FormularFehlerKeineMenge);
                return false;
            }

            if (string.IsNullOrWhiteSpace(zeile.Materialbezeichnung))
            {
                _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.FormularFehlerKeineMaterialbezeichnung);
                return false;
            }

            // An accepted edit unlinks the row from its booking: UebernehmenCallback then never
            // removes it, and AuswahlOeffnen no longer checks that booking.
            if (zeile.MaterialBuchungId != null) zeile.MaterialBuchungId = null;
            // An index equal to Count, set by CreateEditViewModel, appends; otherwise the row at
            // the index stored by MaterialBearbeitenPageOeffnen is replaced.
            if (_bearbeiteteZeileIndex == Zeilen.Count)
            {
                Zeilen.Add(zeile);
            }
            else
            {
                Zeilen[_bearbeiteteZeileIndex] = zeile;
            }

            CreateGuiItems(Zeilen);
            return true;
        }

        /// <summary>
        /// Rebuilds the display list from scratch, ordered by PosNr rather than by position in
        /// Zeilen, and assigns a new collection so one PropertyChanged refreshes the view. An empty
        /// or null row list gives null, not an empty collection.
        /// </summary>
        private void CreateGuiItems(ObservableCollection<FormularMaterialzeileEditModel> zeilen)
        {
            var guiItems = new List<FormularMaterialGuiItem>();

            if (zeilen != null && zeilen.Any())
            {
                // Einmal pro PosNr wird die Editierung eingebunden => ObservableCollection

                foreach (var zeile in zeilen.OrderBy(z => z.PosNr))
                {
                    guiItems.Add(new FormularMaterialGuiItem(zeile.PosNr, zeile.Menge, zeile.Verkaufspreis, zeile.Artikelnummer, zeile.Materialbezeichnung, zeile.Materialbeschreibung, zeile.Mengeneinheit, zeile.RabattInProzent));

                }

                MaterialienGuiItems = new ObservableCollection<FormularMaterialGuiItem>(guiItems);
            }
            else
            {
                MaterialienGuiItems = null;
            }
        }

        public async Task StartScanAsync()
        {
            // The scan itself is ScanCodeAsync, handed to CameraHelper.CheckAndStartCamera
            // together with the alert handler and logger.
            await CameraHelper.CheckAndStartCamera
            (
                _app,
                _logger,
                ScanCodeAsync
            );
        }

        private async Task ScanCodeAsync()
        {
            // Only QR codes are accepted.
            var options = new MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<ZXing.BarcodeFormat> { ZXing.BarcodeFormat.QR_CODE }
            };
            MobileBarcodeScanner scanner;
            // On iOS the scanner comes from the IMobileBarcodeScannerFactory registered with
            // DependencyService; on other platforms it is created directly.
            if (Device.RuntimePlatform == "iOS")
            {
                scanner = DependencyService.Get<IMobileBarcodeScannerFactory>().GetScanner();
            }
            else
            {
                scanner = new MobileBarcodeScanner();
            }
            var result = await scanner.Scan(options);

            // A null result counts as a cancelled scan and adds nothing.
            if (result != null)
            {
                _logger.Debug(GetType(), "Scanergebnis: " + result.Text);

                AddMaterialbuchung(result.Text);
            }
            else
            {
                _logger.Debug(GetType(), "Scanning abgebrochen");
            }
        }

        /// <summary>
        /// Any exception from parsing or adding, such as malformed JSON, is caught and reported as
        /// a no-data alert. Rows are added only when parsing returned a list.
        /// </summary>
        private void AddMaterialbuchung(string scanResult)
        {
            List<FormularMaterialzeileEditModel> materialbuchungen = null;

            try
            {
                if (_scanModus == AppKonfig.EMaterialbuchungScannenModus.QrAnnexus)
                {
                    materialbuchungen = CreateMaterialbuchungenQrAnnexus(scanResult);
                }
                else
                {
                    _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.ScanmodusUnbekannt);
                }

                if (materialbuchungen == null) return;

                Zeilen.AddRange(materialbuchungen);
                CreateGuiItems(Zeilen);

            }
            catch
            {
                _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.MaterialbuchungScannenKeineDaten);
            }
        }

        /// <summary>
        /// Accepts either a JSON array of objects or a single object, chosen by whether the text
        /// begins with "[". Each object becomes a changed row with price and discount zero,
        /// numbered after the current highest PosNr. Example: highest PosNr 3 and an array of two
        /// objects give rows 4 and 5.
        /// </summary>
        private List<FormularMaterialzeileEditModel> CreateMaterialbuchungenQrAnnexus(string scanResult)
        {
            var materialbuchungen = new List<FormularMaterialzeileEditModel>();
            var qrAnnexusObjects = new List<QrAnnexusObject>();
            if (scanResult.StartsWith(@"["))
            {
                qrAnnexusObjects.AddRange(JsonConvert.DeserializeObject<List<QrAnnexusObject>>(scanResult));
            }
            else
            {
                qrAnnexusObjects.Add(JsonConvert.DeserializeObject<QrAnnexusObject>(scanResult));
            }

            var posNr = Zeilen.Any() ? Zeilen.Max(z => z.PosNr) : 0;
            foreach (var o in qrAnnexusObjects)
            {

                    materialbuchungen.Add(new FormularMaterialzeileEditModel
                    {
                        IsChanged = true,
                        PosNr = posNr + 1,
                        Menge = (decimal)o.Menge, 
                        Mengeneinheit = o.Einheit,
                        Verkaufspreis = 0,
                        RabattInProzent = 0,
                        Materialbezeichnung= o.Bezeichnung,
                        Artikelnummer = o.Nummer
                    });
                posNr++;
            }

            return materialbuchungen;
        }

        /// <summary>
        /// Clears IsChanged on every row; OnFertig calls this before handing the data back.
        /// </summary>
        public void SetzeAufUnveraendert()
        {
            foreach (var zeile in Zeilen)
            {
                zeile.IsChanged = false;
            }
        }

        /// <summary>
        /// Rows are written in Zeilen order, not sorted by PosNr. Each row's article number and
        /// description go into a nested FormularMaterialModel with the same PosNr, and the list is
        /// wrapped in a Container with _tabellenId.
        /// </summary>
        public string GetDatenJson()
        {
            var zeilen = new List<FormularMaterialzeileModel>();
            foreach (var zeile in Zeilen)
            {
                zeilen.Add(new FormularMaterialzeileModel
                    (
                        zeile.PosNr,
                        zeile.Menge,
                        zeile.Mengeneinheit,
                        zeile.Verkaufspreis,
                        zeile.RabattInProzent,
                        zeile.Text1,
                        zeile.Text2,
                        zeile.Text3,
                        zeile.Text4,
                        zeile.Text5,
                        zeile.Zahl1,
                        zeile.Zahl2,
                        zeile.Zahl3,
                        zeile.Check1,
                        zeile.Check2,
                        new FormularMaterialModel(zeile.PosNr, zeile.Artikelnummer, zeile.Materialbezeichnung, 0f)
                    ));
            }

            var container = new Container
            {
                TabellenId = _tabellenId,
                Daten = zeilen
            };

            return JsonConvert.SerializeObject(container, _jsonSettings);
        }

        /// <summary>
        /// Shape of the JSON from GetDatenJson: the table id plus the list of rows.
        /// </summary>
        private class Container
        {
            public int TabellenId;
            public IEnumerable<FormularMaterialzeileModel> Daten;
        }

        /// <summary>
        /// One scanned material; the JSON keys Ein, Num, Bez and Anz fill unit, number, description
        /// and quantity.
        /// </summary>
        private class QrAnnexusObject
        {
            [JsonProperty("Ein")]
            public string Einheit;

            [JsonProperty("Num")]
            public string Nummer;

            [JsonProperty("Bez")]
            public string Bezeichnung;

            /// <summary>
            /// Menge stays 1 when the "Anz" key is absent, since Newtonsoft leaves members without
            /// a matching key at their initializer value.
            /// </summary>
            [JsonProperty("Anz")]
            public double Menge = 1;
        }
    }
}
