/*
 * Holds a snapshot of a resource's balances at a local timestamp, with overtime and working time
 * figures as ints and holiday figures as doubles. Nullable members may be absent, while both
 * monthly working times always carry a value.
 */
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Saldoliste : ISaldoliste
    {
        public int Id { get; set; }

        public int RessourceId { get; set; }

        public LocalDateTime Zeitstempel { get; set; }

        public int? Ueberstundenkontostand { get; set; }

        public int ArbeitszeitAktuellerMonat { get; set; }

        public int ArbeitszeitVormonat { get; set; }

        public double? Monatssollzeit { get; set; }

        public bool? UrlaubskontoBerechnungInStunden { get; set; }

        public double? Urlaubskontostand { get; set; }

        public double? Jahresurlaub { get; set; }

        public double? ResturlaubVorjahr { get; set; }

        public double? UrlaubGebucht { get; set; }

        public double? UrlaubGeplant { get; set; }
    }
}
