/*
 * Builds display strings for an employee's balance list. The constructor loads the list for the
 * employee linked to this device's configured id, then formats it once. DatenLaden replaces _sl
 * only when an employee is found. DatenBerechnung turns the raw minute or day values into text,
 * and DatenNeuLaden chains both for a refresh. Several getters read _sl directly, so views should
 * check DatenVorhanden before binding them. Vacation figures appear either as hours and minutes or
 * as days, chosen by UrlaubskontoBerechnungInStunden.
 */
using System.Globalization;
using Fentetor.App2.Resources;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.DatabaseLayer.Common.Interfaces;
using NodaTime;

namespace Fentetor.App2.ViewModels
{
    public class SaldolisteViewModel
    {
        private readonly IDatabaseService _database;
        private readonly AppKonfig _konfig;
        /// <summary>
        /// Balance list for the current employee; it stays null until DatenLaden assigns it, and
        /// the getters from MonatsarbeitszeitText to Zeitstempel dereference it.
        /// </summary>
        private ISaldoliste _sl;
        /// <summary>
        /// Becomes true once DatenBerechnung has run, even when the vacation values were left
        /// unformatted.
        /// </summary>
        public bool Berechnet;
        public string Titel => AppResources.MenueSaldoliste;
        public string Jahresurlaub { get; set; }
        public string ResturlaubVorjahr { get; set; }
        public string Urlaubsstartwert { get; set; }
        public string UrlaubGenommen { get; set; }
        public string UrlaubGeplant { get; set; }
        public string ResturlaubLaufendesjahr { get; set; }
        public string Urlaubskonto { get; set; }
        public string Ueberstundenkonto { get; set; }
        /// <summary>
        /// Working minutes shown as total hours and minutes, e.g. 2535 minutes gives "42:15 h".
        /// </summary>
        public string MonatsarbeitszeitText => Duration.FromMinutes(_sl.ArbeitszeitAktuellerMonat).ToString("HH:mm", null)+" h";
        public string ArbeitszeitVormonatText => Duration.FromMinutes(_sl.ArbeitszeitVormonat).ToString("HH:mm", null) + " h";
        public bool UeberkontostandAktiv  => _sl.Ueberstundenkontostand != null;
        public bool UrlaubsstandAktiv => _sl.Urlaubskontostand != null;
        public string Zeitstempel => _sl.Zeitstempel.ToString("g",CultureInfo.CurrentCulture);
        public bool DatenVorhanden => _sl != null;
      
        public SaldolisteViewModel(IDatabaseService database, AppKonfig konfig)
        {
            _database = database;
            _konfig = konfig;
            DatenLaden();
            if (!Berechnet && DatenVorhanden)
            {
                DatenBerechnung();
            }
        }

        public void DatenLaden()
        {
            // The configured device id is the key for finding the employee; if no employee
            // matches, _sl keeps its previous value.
            var ressId = _konfig.Get<int>(Konfig.GeraeteId);
            var mitarb = _database.GetMitarbeiterMitApp2Id(ressId);
            if (mitarb != null)
            {
                _sl = _database.GetSaldolisteFuerMitarbeiter(mitarb.Id);
            }
        }

        public void DatenNeuLaden()
        {
            DatenLaden();
            // Recomputes only when a list exists, because DatenBerechnung reads _sl without a null
            // check.
            if (DatenVorhanden)
            {
                DatenBerechnung();
            }
        }

        public void DatenBerechnung()
        {
            if (_sl.Ueberstundenkontostand != null)
            {
                // The "-" in the pattern adds a sign only for negative balances, and HH counts
                // total hours, so -90 minutes becomes "-01:30 h" and 1500 becomes "25:00 h".
                Duration minuten=Duration.FromMinutes((long) _sl.Ueberstundenkontostand);
                Ueberstundenkonto = minuten.ToString("-HH:mm", null) + " h";
            }

            // Berechnet is set before the vacation part, so it is true even when the vacation mode
            // is unknown and the vacation fields stay unset.
            Berechnet = true;
            if (_sl.UrlaubskontoBerechnungInStunden == null) return;
            // In this branch all vacation values are minutes, and each .Value requires the field
            // to be present.
            if (_sl.UrlaubskontoBerechnungInStunden == true)
            {
                Duration minuten=Duration.FromMinutes(_sl.Jahresurlaub.Value);
                Jahresurlaub = minuten.ToString("-HH:mm", null) + " h";
                minuten=Duration.FromMinutes(_sl.ResturlaubVorjahr.Value);
                ResturlaubVorjahr =minuten.ToString("-HH:mm", null) + " h";
                minuten=Duration.FromMinutes(_sl.Urlaubskontostand.Value);
                Urlaubskonto = minuten.ToString("-HH:mm", null) + " h";
                double urlaubWert = _sl.Jahresurlaub.Value + _sl.ResturlaubVorjahr.Value;
                Urlaubsstartwert = Duration.FromMinutes(urlaubWert).ToString("-HH:mm", null) + " h";
                double gebuchteUrlaub = _sl.UrlaubGebucht.Value;
                UrlaubGenommen = Duration.FromMinutes(gebuchteUrlaub).ToString("-HH:mm", null) + " h";
                double geplanteUrlaub = _sl.UrlaubGeplant.Value;
                UrlaubGeplant = Duration.FromMinutes(geplanteUrlaub).ToString("-HH:mm", null) + " h";
                // Remaining vacation is the start value minus booked and planned: 2400 + 480 =
                // 2880 minutes, minus 960 + 480, leaves 1440, shown as "24:00 h"; Urlaubskonto
                // instead shows the stored balance.
                var restUrlaub =Duration.FromMinutes(urlaubWert-(geplanteUrlaub + gebuchteUrlaub));
                ResturlaubLaufendesjahr = restUrlaub.ToString("-HH:mm", null) + " h";
            }
            else
            {
                Jahresurlaub = _sl.Jahresurlaub + " " + AppResources.Tage;
                ResturlaubVorjahr = _sl.ResturlaubVorjahr + " " + AppResources.Tage;
                // Days mode uses lifted nullable arithmetic, so a null operand makes the result
                // null and the text just a space plus the Tage label; 30 + 5 days minus 10 booked
                // and 3 planned gives 22.
                double? urlaubWert = _sl.Jahresurlaub + _sl.ResturlaubVorjahr;
                Urlaubsstartwert = urlaubWert + " " + AppResources.Tage;
                Urlaubskonto = _sl.Urlaubskontostand + " " + AppResources.Tage;
                UrlaubGenommen = _sl.UrlaubGebucht + " " + AppResources.Tage;
                UrlaubGeplant = _sl.UrlaubGeplant + " " + AppResources.Tage;
                double? urlaubGebuchtUndGeplant = _sl.UrlaubGebucht + _sl.UrlaubGeplant;
                double? restUrlaub = urlaubWert - urlaubGebuchtUndGeplant;
                ResturlaubLaufendesjahr = restUrlaub + " " + AppResources.Tage;
            }
        }
    }
}
