/*
 * View model for the list of material bookings that belong to no form, grouped by order path. The
 * constructor creates the services and commands and loads the list once. Loading wraps each
 * booking in a `MaterialBearbeitenViewModel` and marks it transferred against the last "send input
 * data" sync; the items are sorted by path and newest change, then grouped. The add, edit and
 * delete commands open forms or delete rows. Saves from child forms come back through
 * `OnUebernehmenCallback` and reload the whole list, as deletions do.
 */
using Fentetor.App2.Functions;
using Fentetor.App2.Interfaces;
using Fentetor.App2.Services;
using Fentetor.App2.Views;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.DatabaseLayer.Common.Interfaces;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
    public class MaterialbuchungenListViewModel : INotifyPropertyChanged
    {
        public ICommand BearbeitenCommand { get; }
        public ICommand HinzufuegenCommand { get; }
        public ICommand LoeschenCommand { get; }

        private readonly IApp _app;
        private readonly IDatabaseService _db;
        private readonly int _erfasserId;
        private readonly AppKonfig _konfig;
        private readonly Logger _logger;
        private readonly ZeitbuchungService _zbs;
        private readonly MaterialService _service;

        /// <summary>
        /// Replaced as a whole on every load rather than changed in place, so `OnPropertyChanged`
        /// must follow each replacement for the binding to see it.
        /// </summary>
        public ObservableCollection<Grouping<string, MaterialBearbeitenViewModel>> Materialbuchungen { get; set; }

        /// <summary>
        /// Handed to each child view model when it is created.
        /// </summary>
        public INavigation Navigation { get; set; }

        public MaterialbuchungenListViewModel(int erfasserId, IDatabaseService db, AppKonfig konfig, IApp app, Logger logger)
        {
            _erfasserId = erfasserId;
            _zbs = new ZeitbuchungService(db, konfig, logger);
            _db = db;
            _konfig = konfig;
            _app = app;
            _logger = logger;
            HinzufuegenCommand = new Command(Hinzufuegen);
            BearbeitenCommand = new Command<MaterialBearbeitenViewModel>(Bearbeiten);
            LoeschenCommand = new Command<MaterialBearbeitenViewModel>(Loeschen);

            _service = new MaterialService(app, db, konfig);

            LadeMaterialbuchungen();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Transferred bookings cannot be edited, and the tap is ignored without a message.
        /// Otherwise a fresh view model is built through the new-booking constructor, with the
        /// stored values copied in afterwards. Copying `Id` means a save reuses the same booking
        /// ID. The page opens through `_app.OeffnePageAsync` instead of `Navigation`.
        /// </summary>
        private async void Bearbeiten(MaterialBearbeitenViewModel vm)
        {
            if (vm.IstUebertragen)
            {
                return;
            }

            MaterialBearbeitenPage page = new MaterialBearbeitenPage(new MaterialBearbeitenViewModel(vm.ErfasserId, vm.AuftragsId, vm.HandauftragsId, vm.Mengeneinheiten,
                                                            OnUebernehmenCallback, Navigation, _app, _db, _konfig, _logger)
            {
                Artikelnummer = vm.Artikelnummer,
                Auftragsbezeichnung = vm.Auftragsbezeichnung,
                EinheitId = vm.EinheitId,
                Einzelpreis = vm.Einzelpreis,
                Id = vm.Id,
                LetzteAenderungInstant = vm.LetzteAenderungInstant,
                MaterialId = vm.MaterialId,
                Materialbezeichnung = vm.Materialbezeichnung,
                Menge = vm.Menge,
                Mengeneinheit = vm.Mengeneinheit,
                RabattInProzent = vm.RabattInProzent,
                Verkaufspreis = vm.Verkaufspreis
            });
            await _app.OeffnePageAsync(page);
        }

        private async void Hinzufuegen()
        {
            // If the employee has an open time booking, its order is preset for the new material
            // booking; otherwise no order is preselected.
            var offeneBuchung = _zbs.GetOffeneBuchung((RessourceId)_erfasserId);
            MaterialBearbeitenViewModel vm;
            if (offeneBuchung != null)
            {
                vm = new MaterialBearbeitenViewModel(_erfasserId,
                    offeneBuchung.AuftragsId?.Value, offeneBuchung.HandauftragsId, _service.GetAlleEinheitenkuerzel(),
                    OnUebernehmenCallback,
                    Navigation, _app, _db, _konfig, _logger);
            }
            else
            {
                vm = new MaterialBearbeitenViewModel(_erfasserId, null, null, _service.GetAlleEinheitenkuerzel(),
                    OnUebernehmenCallback,
                    Navigation, _app, _db, _konfig, _logger);
            }

            // With master data enabled and at least one material in the master list, the user
            // picks a material in the tree, starting at group 0; otherwise the empty form opens
            // directly.
            if (_konfig.GetKonfig<bool>(AppKonfig.MaterialbuchungMitStammdaten).Wert && _service.Materialstamm.Materialien.Any())
            {
                await Navigation.PushAsync(new MaterialBaumPage((MaterialgruppeId)0, vm, new MaterialBaumViewModel(_service, _app, _logger), _app, _logger));
            }
            else
            {
                await Navigation.PushAsync(new MaterialBearbeitenPage(vm));
            }
        }

        private void LadeMaterialbuchungen()
        {
            IEnumerable<IMaterialbuchung> mbs = _db.GetAlleMaterialbuchungenOhneFormular();

            // `GetAuftragsbaumRoot` is called before `abvm.Alle` is searched.
            AuftragsBaumViewModel abvm = new AuftragsBaumViewModel(_app, _db, _konfig, _logger);
            abvm.GetAuftragsbaumRoot();

            // Bookings changed before this instant count as transferred and are locked for editing
            // (see `Bearbeiten`).
            Instant letzterAbgleichzeitpunkt = _db.GetAbgleichzeitpunktOrDefault(Abgleichtyp.EingabedatenSenden);

            // A booking's order is looked up by matching both `AuftragsId` and `HandauftragsId`;
            // with no match, `FirstOrDefault` passes null to `GetAuftragspfadnamen`. Unit
            // abbreviations are fetched again for each booking.
            var groupedMbs = mbs.Select(mb => new MaterialBearbeitenViewModel(mb, letzterAbgleichzeitpunkt, _service.GetAlleEinheitenkuerzel(), OnUebernehmenCallback,
                                                                               Navigation, _app, _db, _konfig, _logger)
            {
                Auftragsbezeichnung = String.Join(" / ", Apps.Common.Helper.AuftragLeistungFunctions.
                                            GetAuftragspfadnamen(abvm.Alle.FirstOrDefault(a => a.AuftragsId == mb.AuftragsId && a.HandauftragsId == mb.HandauftragsId), _db))
            })
                    .ToList()
                    .OrderBy(m => m.Auftragsbezeichnung)
                    .ThenByDescending(m => m.LetzteAenderungInstant)
                    .GroupBy(m => m.Auftragsbezeichnung);

            this.Materialbuchungen = new ObservableCollection<Grouping<string, MaterialBearbeitenViewModel>>(groupedMbs.Select(g => new Grouping<string, MaterialBearbeitenViewModel>(g.Key, g)));

            OnPropertyChanged(nameof(Materialbuchungen));
        }

        /// <summary>
        /// Asks for confirmation on the app's main page. Only "Ja" deletes, by the row's `Id`, and
        /// then reloads the list.
        /// </summary>
        private async void Loeschen(MaterialBearbeitenViewModel vm)
        {
            var loeschen = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Resources.AppResources.PopupMaterialbuchungLoeschen,
                Resources.AppResources.MaterialbuchungLoeschen,
                Apps.Common.Resources.AppResourcesCommon.ButtonJa,
                Apps.Common.Resources.AppResourcesCommon.ButtonNein);

            if (loeschen)
            {
                _db.DeleteMaterialbuchungen(new[] { vm.Id.Value });
                LadeMaterialbuchungen();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Passed to every child form and reloads the list after a successful save.
        /// </summary>
        private void OnUebernehmenCallback()
        {
            LadeMaterialbuchungen();
        }

        /// <summary>
        /// Public entry point for reloading the list from outside, e.g. when the page appears
        /// again.
        /// </summary>
        public void DatenNeuLaden()
        {
            LadeMaterialbuchungen();
        }
    }
}
