/*
 * Loads the active overnight bookings for the resource id from MitarbeiterService.GetMitarbeiterId
 * into a bindable list, and saves new or cancelled bookings through the database service. Editing
 * runs through the shared Selection field: GoToEdit and EditNeue set it and open an edit page, and
 * Speichern(out bool) later reads it to create one booking per night. DateList holds the start
 * dates of the loaded bookings and makes Speichern reject any range that touches one of them.
 * Every store is followed by DatenNeuLaden, which rebuilds Ubl and DateList and raises
 * PropertyChanged for Ubl. Delete does not remove a booking but stores it again with status
 * Storno.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.DatabaseLayer.Common.Interfaces;
using NodaTime;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Fentetor.App2.Services;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.App2.Views;
using Fentetor.App2.Resources;
using Fentetor.BusinessLayer.Functions;

namespace Fentetor.App2.ViewModels
{
    public class UebernachtungsbuchungViewModel : INotifyPropertyChanged
    {
        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;
        private readonly App _app;

        /// <summary>
        /// Set by GoToEditPage and EditNeue and read by Speichern(out bool) and
        /// CreateUebernachtungsbuchung, so one of the two commands must run before a save or those
        /// methods dereference null.
        /// </summary>
        public UebernachtungsbuchungListItem Selection;

        /// <summary>
        /// Replaced by a new collection on each reload rather than changed in place, and set to
        /// null when no overnight types exist.
        /// </summary>
        public ObservableCollection<UebernachtungsbuchungListItem> Ubl { get; set; }

        /// <summary>
        /// DatumVon of every active booking from the last successful DatenNeuLaden; it is only
        /// assigned in the branch where types exist.
        /// </summary>
        public IReadOnlyCollection<LocalDate> DateList;
        /// <summary>
        /// True when exactly one type exists; each list item receives the negation, so with a
        /// single type the items get false.
        /// </summary>
        public bool NurEineArt;
        /// <summary>
        /// UebernachtungsartIndex comes from one read of this list and CreateUebernachtungsbuchung
        /// resolves it with ElementAt on a later read, so both reads must return the types in the
        /// same order.
        /// </summary>
        public IReadOnlyCollection<IUebernachtungsart> ArtList => _db.GetAlleUebernachtungsarten().ToList();

        /// <summary>
        /// Looked up again on every access instead of being cached.
        /// </summary>
        private RessourceId MaId => MitarbeiterService.GetMitarbeiterId(_konfig, _db);

        /// <summary>
        /// Replaced by AppResources.KeineUebernachtungsarten when DatenNeuLaden finds no types.
        /// </summary>
        private string _emptyViewText = AppResources.KeineUebernachtungsbuchungen;

        /// <summary>
        /// Wird für die Bindings links im MainPage benötigt
        /// </summary>
        public UebernachtungsbuchungViewModel()
        { 
            // ArtList queries the database on every access, so it is only read here when a
            // database service is present.
            NurEineArt = _db != null && ArtList.Count == 1;
                
        }

        /// <summary>
        /// NurEineArt is set before DatenNeuLaden because the list items are built with
        /// !NurEineArt.
        /// </summary>
        public UebernachtungsbuchungViewModel(IDatabaseService db, AppKonfig konfig, App app)
        {
            _db = db; _konfig = konfig; _app = app;
            NurEineArt = ArtList.Count == 1;

            DatenNeuLaden();

        }
        public string EmptyViewText
        {
            get { return _emptyViewText; }
            set
            {
                _emptyViewText = value;
                // Raised under the literal name; the property is bound by views such as an
                // empty-list placeholder.
                OnPropertyChanged("EmptyViewText");
            }
        }


        /// <summary>
        /// Loads all bookings for MaId, keeps only those with status Aktiv, and wraps each in a
        /// list item; cancelled (Storno) bookings therefore drop out of the list after a reload.
        /// </summary>
        public void DatenNeuLaden()
        {
            if (ArtList.Any())
            {
                var ubl = _db.GetUebernachtungsbuchungenFuerMitarbeiter(MaId)
                    .Where(ub => ub.Status == EStatus.Aktiv)
                    .Select(ub => new UebernachtungsbuchungListItem(ub.Uuid, ub.Datum, ub.RessourceId, ub.AuftragsId, ub.HandauftragsId, ub.UebernachtungsartId, ub.Bemerkung, ub.Status, ub.ZeitstempelZone, ub.ZeitstempelUtc, ub.Uebertragen, !NurEineArt))
                    .ToList();

                // A new instance is assigned, so bindings only see it through the Ubl notification
                // at the end.
                Ubl = new ObservableCollection<UebernachtungsbuchungListItem>(ubl);
                var alleTage = new List<LocalDate>();

                foreach (var ub in Ubl)
                {
                    // The index must be set before the name lookup below. If a booking refers to a
                    // type missing from ArtList, IndexOf yields -1 and the name is left empty.
                    ub.UebernachtungsartIndex = ArtList.IndexOf(ua => ua.Id == ub.UebernachtungsartId);
                    ub.UebernachtungsartBez = ub.UebernachtungsartIndex >= 0 ? ArtList.ElementAt(ub.UebernachtungsartIndex).Bezeichnung : string.Empty;
                    alleTage.Add(ub.DatumVon);
                }

                DateList = alleTage;
                
            }
            else
            {
                Ubl = null;
                EmptyViewText = AppResources.KeineUebernachtungsarten;
            }

            // Raised in both branches, so a view also learns when Ubl became null.
            OnPropertyChanged("Ubl");

        }


        /// <summary>
        /// wird benötigt um das Löschen zuzulassen
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Without an argument the caller's member name is used; the explicit names passed
        /// elsewhere must match the property names exactly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Nights are collected first and stored in one call only after the whole range passed the
        /// check, so a clash stores nothing; e.g. with the 4th in DateList, a range from the 3rd to
        /// the 6th adds the 3rd, hits the 4th and returns false.
        /// </summary>
        public void Speichern(out bool saved)
        {
            var datumBis = Selection.DatumBis;
            var datum = Selection.DatumVon;
            var listeInsert = new List<IUebernachtungsbuchung>();

            // DatumBis is exclusive: one booking is created per night from DatumVon up to the day
            // before DatumBis, e.g. 3rd to 5th gives the nights of the 3rd and 4th. If DatumBis
            // equals DatumVon or lies before DatumVon nothing is stored.
            while (datum < datumBis)
            {
                // The check only compares against start dates of loaded bookings, which are single
                // nights each.
                if (DateList.Contains(datum))
                {
                    saved = false;
                    return;
                }
                else
                {
                    listeInsert.Add(CreateUebernachtungsbuchung(datum));
                }

                datum = datum.PlusDays(1);
            }

            // With an empty range an empty list is passed here and saved still ends as true.
            _db.StoreUebernachtungsbuchungen(listeInsert);

            DatenNeuLaden();
            saved = true;
        }

        /// <summary>
        /// Builds one booking for the given night from the fields of Selection, turning its
        /// UebernachtungsartIndex back into a type id and stamping it with the zone id and UTC time
        /// from CommonFunctions.GetNow; Selection.Uuid is passed unchanged for every night.
        /// </summary>
        public IUebernachtungsbuchung CreateUebernachtungsbuchung(LocalDate datum)
        {
            var now = CommonFunctions.GetNow();

            return _db.CreateOrGetUebernachtungsbuchung(
                    Selection.Uuid,
                    datum,
                    Selection.RessourceId,
                    Selection.AuftragsId,
                    Selection.HandauftragsId,
                    ArtList.ElementAt(Selection.UebernachtungsartIndex).Id,
                    Selection.Bemerkung,
                    Selection.Status,
                    now.Zone.Id,
                    now.ToDateTimeUtc()
            );
        }

        /// <summary>
        /// A new Command is built each time the property is read.
        /// </summary>
        public ICommand GoToEdit => new Command<UebernachtungsbuchungListItem>(async (model) =>
        {
            await GoToEditPage(model);
        });

        private async Task GoToEditPage(UebernachtungsbuchungListItem model)
        {
            Selection = model;
            // The page receives the view model held by _app; EditNeue passes true for the last
            // argument, this path passes false.
            var page = new UebernachtungEditPage(_app.UebernachtungsbuchungViewModel, _app, false);

            await _app.OeffnePageAsync(page);
        }

        public ICommand EditNeue => new Command(async () =>
        {
            if (ArtList.Any())
            {
                // Takes today from the device clock through DateTime.Now, not from
                // CommonFunctions.GetNow.
                var today = LocalDate.FromDateTime(System.DateTime.Now);
                // A new booking starts with Guid.Empty as Uuid and today as DatumVon; DatumBis and
                // the type are left for the edit page.
                Selection = new UebernachtungsbuchungListItem()
                {
                    Uuid = System.Guid.Empty,
                    Status = EStatus.Aktiv,
                    DatumVon = today,
                    RessourceId = MaId,
                };

                var page = new UebernachtungEditPage(_app.UebernachtungsbuchungViewModel, _app, true);
                await _app.OeffnePageAsync(page);
            }
            else
            {
                // Without any overnight type a new booking cannot be given a type, so only a
                // notice is shown.
                await _app.ShowAlert(Apps.Common.Resources.AppResourcesCommon.PopupHinweis, AppResources.KeineUebernachtungsarten);
            }
        });
        /// <summary>
        /// After confirmation the list item itself is set to Storno before storing, so the object
        /// shown in the list is changed even before the reload.
        /// </summary>
        public ICommand Delete => new Command<UebernachtungsbuchungListItem>(async (model) =>
        {
            if (await _app.ShowAlert(Apps.Common.Resources.AppResourcesCommon.PopupWarnung, AppResources.UebernachtungsbuchungLoeschen, Apps.Common.Resources.AppResourcesCommon.ButtonJa, Apps.Common.Resources.AppResourcesCommon.ButtonNein))
            {
                model.Status = EStatus.Storno;
                Speichern(model);
            }
        });

        /// <summary>
        /// Writes one booking from the item's own fields, using its UebernachtungsartId directly
        /// rather than the index, with a fresh timestamp, then reloads so the cancelled booking
        /// leaves Ubl.
        /// </summary>
        private void Speichern(UebernachtungsbuchungListItem model)
        {
            var now = CommonFunctions.GetNow();
            var ubList = new List<IUebernachtungsbuchung>()
            {
                _db.CreateOrGetUebernachtungsbuchung(
                    model.Uuid,
                    model.DatumVon,
                    model.RessourceId,
                    model.AuftragsId,
                    model.HandauftragsId,
                    model.UebernachtungsartId,
                    model.Bemerkung,
                    model.Status,
                    now.Zone.Id,
                    now.ToDateTimeUtc()
                )
            };


            _db.StoreUebernachtungsbuchungen(ubList);

            DatenNeuLaden();
        }


    }

}
