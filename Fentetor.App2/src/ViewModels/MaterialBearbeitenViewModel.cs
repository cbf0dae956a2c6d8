/*
 * View model for one material booking form, used both for new entries and for editing stored
 * bookings. One constructor starts from the employee and order IDs, the other copies an
 * `IMaterialbuchung` and marks it as transferred when it predates the last sync. Both then call
 * `InitViewModel`, which wires up the services, creates an order tree preselected with the current
 * order, reads two config flags and builds `UebernehmenCommand`. `BearbeitenPageOeffnenAsync` can
 * first copy a material-master selection and then pushes the form. The command validates the
 * input, takes the order chosen in the tree, stores a new `Materialbuchung`, runs the caller's
 * callback and pops to the root page.
 */
using Fentetor.App2.Interfaces;
using Fentetor.App2.Views;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using NodaTime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
    public class MaterialBearbeitenViewModel : IMaterialBearbeitenViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Null for a new booking; `CreateMaterialbuchung` then passes `Guid.Empty`, and
        /// `Uebernehmen` reads the value back from the stored object.
        /// </summary>
        public Guid? Id { get; set; }

        public int? AuftragsId { get; set; }
        public Guid? HandauftragsId { get; set; }

        public int? MaterialId { get; set; }
        public string Materialbezeichnung { get; set; }
        public string Artikelnummer { get; set; }
        public int? EinheitId { get; set; }
        private string _mengeneinheit;
        public string Mengeneinheit
        {
            get => _mengeneinheit;
            set
            {
                _mengeneinheit = value;
                OnPropertyChanged(nameof(Mengeneinheit));
            }
        }
        public decimal? Menge { get; set; }
        public decimal? Einzelpreis { get; set; }
        public decimal? Verkaufspreis { get; set; }
        public decimal? RabattInProzent { get; set; }
        /// <summary>
        /// Source for `Zeitstempel`, which converts it to the device's default time zone and
        /// formats it with the current culture's short date/time pattern ("g").
        /// </summary>
        public Instant LetzteAenderungInstant { get; set; }
        /// <summary>
        /// With `Menge` 2.5 and unit "kg" this yields "2.5 kg" (number formatted by the current
        /// culture); with `Menge` null it yields " kg".
        /// </summary>
        public string MengeEinheit => $"{Menge} {Mengeneinheit}";
        // Zeit der letzten Änderung für Anzeige
        public string Zeitstempel => new ZonedDateTime(LetzteAenderungInstant, DateTimeZoneProviders.Tzdb.GetSystemDefault()).LocalDateTime.ToString("g", null);

        public int ErfasserId { get; set; }
        public string Auftragsbezeichnung { get; set; }

        private Action _onUebernehmenCallback;
        private IApp _app;
        private IDatabaseService _db;
        private AppKonfig _konfig;
        private Logger _logger;

        private IEnumerable<string> _mengeneinheiten;
        public IEnumerable<string> Mengeneinheiten
        {
            get => _mengeneinheiten;
            set
            {
                _mengeneinheiten = value;
                OnPropertyChanged(nameof(Mengeneinheiten));
            }
        }

        /// <summary>
        /// Recomputed on every read; no change notification is raised for it when `Menge`,
        /// `Einzelpreis` or `RabattInProzent` change.
        /// </summary>
        public double? GesamtPreis => GesamtpreisBerechnen();

        public AuftragsBaumViewModel AuftragsbaumViewModel { get; set; }
        public INavigation Navigation { get; set; }

        public bool HatRabattInProzent { get; set; }

        /// <summary>
        /// Set only in the constructors, so it cannot change for the lifetime of the instance.
        /// </summary>
        public bool IstUebertragen { get; }

        public MaterialBearbeitenViewModel(int erfasserId,
                                           int? auftragsId,
                                           Guid? handauftragsId,
                                           IEnumerable<string> mengeneinheiten,
                                           Action onUebernehmenCallback,
                                           INavigation navigation,
                                           IApp app, IDatabaseService db,
                                           AppKonfig konfig,
                                           Logger logger)
        {
            ErfasserId = erfasserId;
            AuftragsId = auftragsId;
            HandauftragsId = handauftragsId;
            Navigation = navigation;
            IstUebertragen = false;
            InitViewModel(mengeneinheiten, onUebernehmenCallback, app, db, konfig, logger);
        }

        public MaterialBearbeitenViewModel(IMaterialbuchung mb,
                                           Instant letzteAbgleichzeitpunkt,
                                           IEnumerable<string> mengeneinheiten,
                                           Action onUebernehmenCallback,
                                           INavigation navigation,
                                           IApp app, IDatabaseService db,
                                           AppKonfig konfig,
                                           Logger logger)
        {
            Navigation = navigation;

            Id = mb.Id;
            AuftragsId = mb.AuftragsId;
            HandauftragsId = mb.HandauftragsId;
            MaterialId = mb.MaterialId;
            Materialbezeichnung = mb.Materialbezeichnung;
            Artikelnummer = mb.Artikelnummer;
            EinheitId = mb.EinheitId;
            Mengeneinheit = mb.Einheit;
            // The booking must carry an `ErfasserId`; `.Value` on an empty nullable throws
            // `InvalidOperationException`.
            ErfasserId = mb.ErfasserId.Value;
            Menge = mb.Menge;
            Einzelpreis = mb.Einkaufspreis;
            Verkaufspreis = mb.Verkaufspreis;
            RabattInProzent = mb.RabattInProzent;
            LetzteAenderungInstant = mb.LetzteAenderung;
            // A strict comparison: a booking changed exactly at the sync instant counts as not yet
            // transferred.
            IstUebertragen = mb.LetzteAenderung < letzteAbgleichzeitpunkt;

            InitViewModel(mengeneinheiten, onUebernehmenCallback, app, db, konfig, logger);
        }

        public ICommand UebernehmenCommand { get; set; }

        private void InitViewModel(IEnumerable<string> mengeneinheiten,
                                   Action onUebernehmenCallback,
                                   IApp app, IDatabaseService db,
                                   AppKonfig konfig,
                                   Logger logger)
        {
            _app = app;
            _db = db;
            _konfig = konfig;
            _logger = logger;

            Mengeneinheiten = mengeneinheiten;

            AuftragsbaumViewModel = new AuftragsBaumViewModel(_app, _db, _konfig, _logger);
            // The order tree opens with the current order selected; the `int?` order ID is cast to
            // `AuftragId?`, and null stays null. At save time the tree's selection overrides
            // `AuftragsId` and `HandauftragsId`.
            AuftragsbaumViewModel.SetzeGewaehltenAuftrag(AuftragsId != null ? (AuftragId?)AuftragsId : null,
                                                         HandauftragsId, false);

            _onUebernehmenCallback = onUebernehmenCallback;
            HatRabattInProzent = _konfig.GetKonfig<bool>(AppKonfig.MaterialbuchungenRabattInProzent).Wert;
            // Set through the property so the `PreisColumnLength` binding also refreshes.
            HatVerkaufspreis = _konfig.GetKonfig<bool>(AppKonfig.MaterialbuchungenVerkaufspreis).Wert;

            // Wraps the async save so the UI can bind it as a plain `ICommand`.
            UebernehmenCommand = new Command(async () => await Uebernehmen());
        }

        /// <summary>
        /// Uses `Einzelpreis` (filled from the purchase price), not `Verkaufspreis`. The product is
        /// rounded to two places with the default banker's rounding, then the discount is applied
        /// without further rounding. Example: `Menge` 3 × `Einzelpreis` 1.335 = 4.005, which rounds
        /// to 4.00; a 10 % discount gives 3.6. If either input is null the result stays null.
        /// </summary>
        public double? GesamtpreisBerechnen()
        {
            double? summe = null;
            if (Menge != null && Einzelpreis != null)
            {
                summe = (double)Math.Round(Menge.Value * Einzelpreis.Value, 2);
            }

            if (RabattInProzent != null)
            {
                // A zero or negative discount leaves the sum unchanged; on a null sum the lifted
                // multiplication keeps it null.
                if (RabattInProzent > 0)
                {
                    summe *= (double)(1 - (RabattInProzent.Value / 100));
                }
            }

            return summe;
        }

        /// <summary>
        /// Expects a material to be selected in the tree. Only ID, name, article number, unit
        /// abbreviation and purchase price are copied; `EinheitId` and `Verkaufspreis` keep their
        /// previous values.
        /// </summary>
        private void VonMaterialstammUebernehmen(MaterialBaumViewModel materialbaumViewModel)
        {
            var ausgewaehltesMaterial = materialbaumViewModel.GewaehltesMaterial;
            MaterialId = ausgewaehltesMaterial.Id;
            Materialbezeichnung = ausgewaehltesMaterial.Bezeichnung;
            Artikelnummer = ausgewaehltesMaterial.Nummer;
            Mengeneinheit = materialbaumViewModel.Einheitkuerzel;
            Einzelpreis = ausgewaehltesMaterial.Einkaufspreis;
        }

        /// <summary>
        /// Pushes the form onto this instance's own `Navigation` stack with `this` as binding
        /// context, so form edits land directly on this object.
        /// </summary>
        public async Task BearbeitenPageOeffnenAsync(MaterialBaumViewModel materialBaumViewModel, bool fromMaterialstamm)
        {
            if (fromMaterialstamm)
            {
                VonMaterialstammUebernehmen(materialBaumViewModel);
            }

            MaterialBearbeitenPage bearbeitenPage = new MaterialBearbeitenPage(this);
            await Navigation.PushAsync(bearbeitenPage);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so the user sees one alert at
        /// a time: order, then a positive quantity, then a unit, then a material name. Prices are
        /// not checked.
        /// </summary>
        private bool ValidiereEingaben()
        {
            if (AuftragsbaumViewModel.GewaehlterAuftrag == null)
            {
                _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResourcesCommon.AuftragNichtAngegeben);
                return false;
            }
            if (Menge == null || Menge <= 0)
            {
                _app.ShowAlert(AppResourcesCommon.PopupHinweis, Resources.AppResources.FormularFehlerKeineMenge);
                return false;
            }
            if (string.IsNullOrWhiteSpace(Mengeneinheit))
            {
                _app.ShowAlert(AppResourcesCommon.PopupHinweis, Resources.AppResources.FormularFehlerKeineEinheit);
                return false;
            }
            if (string.IsNullOrWhiteSpace(Materialbezeichnung))
            {
                _app.ShowAlert(AppResourcesCommon.PopupHinweis, Resources.AppResources.FormularFehlerKeineMaterialbezeichnung);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null prices, quantity and discount become 0. The timestamp is the current time, so each
        /// save renews `LetzteAenderung`.
        /// </summary>
        private IMaterialbuchung CreateMaterialbuchung()
        {
            var mb = new Materialbuchung(Id ?? Guid.Empty,
                null,
                AuftragsId,
                HandauftragsId,
                ErfasserId,
                MaterialId,
                Materialbezeichnung,
                Artikelnummer,
                null,
                Mengeneinheit,
                Menge ?? 0,
                Einzelpreis ?? 0,
                Verkaufspreis ?? 0,
                RabattInProzent ?? 0,
                CommonFunctions.GetNow().ToInstant());

            return mb;
        }

        /// <summary>
        /// Nothing is stored when validation fails; the alert has already been shown.
        /// </summary>
        private async Task Uebernehmen()
        {
            if (ValidiereEingaben())
            {
                AuftragsId = AuftragsbaumViewModel.GewaehlterAuftrag.AuftragsId;
                HandauftragsId = AuftragsbaumViewModel.GewaehlterAuftrag.HandauftragsId;

                IList<string> pfadnamen = Apps.Common.Helper.AuftragLeistungFunctions.GetAuftragspfadnamen(AuftragsbaumViewModel.GewaehlterAuftrag, _db).ToList();
                // Joins the order path with "/"; the list view builds its own group labels with "
                // / ".
                Auftragsbezeichnung = String.Join("/", pfadnamen);

                var mb = CreateMaterialbuchung();
                _db.StoreMaterialbuchung(mb);
                // `Id` is read back from the stored object after `StoreMaterialbuchung`.
                Id = mb.Id;

                // The callback runs before navigation, so a list view can reload while the form is
                // still open; the stack is then popped to the root.
                _onUebernehmenCallback?.Invoke();
                await Navigation.PopToRootAsync();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _hatVerkaufspreis;

        /// <summary>
        /// Also notifies `PreisColumnLength`, because that value is derived from this flag.
        /// </summary>
        public bool HatVerkaufspreis
        {
            get => _hatVerkaufspreis;
            set
            {
                _hatVerkaufspreis = value;
                OnPropertyChanged(nameof(HatVerkaufspreis));
                OnPropertyChanged(nameof(PreisColumnLength));
            }
        }

        /// <summary>
        /// Star gives the sales-price column its share of the width; a zero width hides it.
        /// </summary>
        public GridLength PreisColumnLength
        {
            get
            {
                return HatVerkaufspreis ? GridLength.Star : new GridLength(0);
            }
        }

    }
}
