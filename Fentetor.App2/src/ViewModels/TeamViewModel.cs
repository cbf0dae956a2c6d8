/*
 * Holds one team booking in the time recording screen. It keeps a tile per selectable employee,
 * takes the booking's order and service from ZbVm, and has remark, off-site and kilometre fields
 * that notify the view. One constructor prepares a new team; the other restores an open team
 * booking from Teamdetails. TeamEinstempeln creates and stores a team from the selected tiles and
 * books against it, TeambuchungAnlegen books against the existing TeamId, and
 * BuchungenAbschliessen closes the open booking whose TeamId matches. Tile selection events are
 * passed on with this view model attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Fentetor.App2.Services;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.Utils;
using NodaTime;

namespace Fentetor.App2.ViewModels
{
    public class TeamViewModel : INotifyPropertyChanged
    {
        private readonly ZeitbuchungService _zbs;
        /// <summary>
        /// One tile for each employee passed as selectable, sorted by surname; their Ausgewaehlt
        /// flags decide team membership.
        /// </summary>
        public List<MitarbeiterKachelViewModel> MitarbeiterKachelViewModels { get; set; } = new List<MitarbeiterKachelViewModel>();

        public AuftragId? AuftragId { get; set; }
        public Guid? HandauftragUuid { get; set; }
        public LeistungId? LeistungId { get; set; }

        /// <summary>
        /// Builds a new snapshot on every read, so a collection returned earlier does not follow
        /// later selection changes.
        /// </summary>
        public ObservableCollection<MitarbeiterKachelViewModel> AusgewaehlteMitarbeiterKacheln => new ObservableCollection<MitarbeiterKachelViewModel>(MitarbeiterKachelViewModels.Where(mkvm => mkvm.Ausgewaehlt));

        public Guid TeamId { get; set; }

        private ObservableCollection<IMitarbeiter> _teammitglieder;

        public ObservableCollection<IMitarbeiter> Teammitglieder
        {
            // Rebuilds membership from the tile flags on each read instead of returning the
            // collection the setter stored.
            get =>
                new ObservableCollection<IMitarbeiter>(MitarbeiterKachelViewModels.Where(mkvm => mkvm.Ausgewaehlt)
                    .Select(m => m.Mitarbeiter));
            set
            {
                _teammitglieder = value;
                // Setting only marks tiles with a matching Id as selected; it never deselects, and
                // members without a tile are ignored.
                foreach (var mitarbeiter in _teammitglieder)
                {
                    var kachel = MitarbeiterKachelViewModels.FirstOrDefault(mk => mk.Mitarbeiter.Id == mitarbeiter.Id);
                    if (kachel != null) kachel.Ausgewaehlt = true;
                }
            }
        }

        private string _bemerkung;
        public string Bemerkung
        {
            get => _bemerkung;
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                _bemerkung = value;
                OnPropertyChanged(nameof(Bemerkung));
            }
        }

        public ZeitbuchungViewModel ZbVm { get; }

        private bool _ausserHaus;
        public bool AusserHaus
        {
            get => _ausserHaus;
            set
            {
                _ausserHaus = value;
                OnPropertyChanged(nameof(AusserHaus));
            }
        }

        private int? _gefahreneKilometer;
        public int? GefahreneKilometer
        {
            get => _gefahreneKilometer;
            set
            {
                _gefahreneKilometer = value;
                OnPropertyChanged(nameof(GefahreneKilometer));
            }
        }

        public Zusatzinfos Zusatzinfos { get; }

        //Mitarbeiterübergreifnde Meldungen
        public event Action<IMitarbeiter,TeamViewModel> MitarbeiterAuswahlGeaendert;

        //Erstellt ein PageModel für eine Teambuchung mit allen seinen Mitgliedern ohne folgende Teamzeiten (nicht abgeschlossen)
        public TeamViewModel(List<IMitarbeiter> alleAusgewaehltenMitarbeiter, ZeitbuchungViewModel zbvm, ZeitbuchungService zbs, List<IMitarbeiter> mitarbeiter, Zusatzinfos zusatzinfos)
        {
            ZbVm = zbvm;
            _zbs = zbs;
            Zusatzinfos = zusatzinfos;
            SetupMitarbeiter(alleAusgewaehltenMitarbeiter, mitarbeiter);
        }

        private void SetupMitarbeiter(List<IMitarbeiter> alleAusgewaehltenMitarbeiter,
            List<IMitarbeiter> mitarbeiter)
        {
            // Tiles are appended, so this runs once per constructor, and they are subscribed
            // before Teammitglieder marks the initial members.
            MitarbeiterKachelViewModels.AddRange(alleAusgewaehltenMitarbeiter.OrderBy(ma => ma.Nachname).Select(ma => new MitarbeiterKachelViewModel(ma)).ToList());
            MitarbeiterKachelViewModels.ForEach(mkvm => mkvm.MitarbeiterAusgewaehlt+= Mkvm_MitarbeiterAusgewaehlt);
            Teammitglieder = new ObservableCollection<IMitarbeiter>(mitarbeiter);
        }

        private void Mkvm_MitarbeiterAusgewaehlt(IMitarbeiter mitarbeiter)
        {
            // Passes this along so a handler serving several teams can tell which one changed.
            MitarbeiterAuswahlGeaendert?.Invoke(mitarbeiter,this);
        }

        //Erstellt ein PageModel für das editieren einer bestehenden Teambuchung
        public TeamViewModel(List<IMitarbeiter> alleAusgewaehltenMitarbeiter, Teamdetails td, ZeitbuchungViewModel zbvm, ZeitbuchungService zbs, Zusatzinfos zusatzinfos)
        {
            Check.NotNull(td, nameof(td));
            Check.NotNull(zbvm, nameof(zbvm));
            Check.NotNull(zbs, nameof(zbs));
            _zbs = zbs;
            Zusatzinfos = zusatzinfos;
            TeamId = td.TeamId;
            HandauftragUuid = td.HandauftragsId;
            ZbVm = zbvm;
            // SetzeAuswahl must run before the next lines, which read order and service back from
            // the selection it sets; the HandauftragUuid taken from td is overwritten here by the
            // selected order's value.
            ZbVm.SetzeAuswahl(td);
            AuftragId = ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag?.AuftragsId;
            HandauftragUuid = ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag?.HandauftragsId;
            LeistungId = ZbVm.LeistungAuswahlViewModel.GewaehlteLeistung?.Id;
            // The off-site flag follows the selected service rather than any stored booking value.
            AusserHaus = KolonneZeitbuchungViewModel.GetLeistungAusserHaus(ZbVm.LeistungAuswahlViewModel
                .GewaehlteLeistung);
            SetupMitarbeiter(alleAusgewaehltenMitarbeiter,td.Teammitglieder);
            // The remark comes from the first booking of the open team booking with this TeamId;
            // it stays null when no booking is open or the open booking has no entries.
            Bemerkung = _zbs.GetOffeneTeambuchungen().Where(tb => tb.TeamId == TeamId)
                .Select(otb => otb.Zeitbuchungen.FirstOrDefault()).FirstOrDefault()?.Bemerkung;
        }

        public void BuchungenAbschliessen(string bemerkung, ZonedDateTime bisDateTime, IGeoposition position, bool positionSuche, bool ausserHaus, int?gefahreneKilometer, bool istFeierabend = false)
        {
            var tb = _zbs.GetOffeneTeambuchungen().FirstOrDefault(ot => ot.TeamId == TeamId);
            // If no open team booking matches TeamId, the call ends without closing anything;
            // remark, off-site flag and kilometres come from the parameters, not from the matching
            // properties.
            if(tb==null) return;
            _zbs.TeambuchungAbschliessen(tb, bisDateTime, bemerkung, position,positionSuche,istFeierabend,ausserHaus,gefahreneKilometer);
        }

        public void TeambuchungAnlegen(IGeoposition position, bool positionSuche)
        {
            // Books against an already stored team identified by TeamId; the selected order and
            // service must be set, because their members are read directly.
            ITeam t = _zbs.GetTeam(TeamId);
            _zbs.TeambuchungAnlegen(ZbVm.ZeitstempelBuchung, ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag.AuftragsId,
                ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag.HandauftragsId,
                ZbVm.LeistungAuswahlViewModel.GewaehlteLeistung.Id,
                t,position,AusserHaus,positionSuche);
        }

        public void TeamEinstempeln(IGeoposition position, bool positionSuche)
        {
            // Creates a new team from the currently selected tiles, and TeamId is updated before
            // booking so that BuchungenAbschliessen can later find this team's open booking.
            var team = _zbs.CreateAndStoreTeam(Teammitglieder.Select(tm => new RessourceId(tm.Id)));
            TeamId = team.Id;
            _zbs.TeambuchungAnlegen(ZbVm.ZeitstempelBuchung, ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag.AuftragsId,
                ZbVm.AuftragsbaumViewModel.GewaehlterAuftrag.HandauftragsId,
                ZbVm.LeistungAuswahlViewModel.GewaehlteLeistung.Id, team,position,AusserHaus,positionSuche);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setters pass the property name explicitly; the CallerMemberName default applies only
        /// when the method is called without an argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
