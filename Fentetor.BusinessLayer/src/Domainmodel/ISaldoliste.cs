/*
 * Balance snapshot for one resource at a local timestamp. Overtime and working time for the
 * current and previous month are ints, while target time and holiday figures are optional doubles.
 * UrlaubskontoBerechnungInStunden is a nullable flag for holiday accounting in hours.
 */
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface ISaldoliste : IEntity<int>
    {
        int RessourceId { get; set; }

        LocalDateTime Zeitstempel { get; set; }

        int? Ueberstundenkontostand { get; set; }

        int ArbeitszeitAktuellerMonat { get; set; }

        int ArbeitszeitVormonat { get; set; }

        double? Monatssollzeit { get; set; }

        bool? UrlaubskontoBerechnungInStunden { get; set; }

        double? Urlaubskontostand { get; set; }

        double? Jahresurlaub { get; set; }

        double? ResturlaubVorjahr { get; set; }

        double? UrlaubGebucht { get; set; }

        double? UrlaubGeplant { get; set; }
    }
}
