/*
 * Describes a service type as a plain data object. Its numeric type id is mapped to an enum value,
 * and the pause, productive and paid flags are all derived from Leistungstyp.
 */
using Fentetor.BusinessLayer.Domainmodel.Enums;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    internal class Leistung : ILeistung
    {
        public int Id { get; set; }

        public string Bezeichnung { get; set; }

        private int _leistungtypId;
        /// <summary>
        /// Setting the id also overwrites Leistungstyp, so the two agree after each id assignment.
        /// Assigning Leistungstyp directly leaves the id unchanged. Ids outside 1 to 5, such as 0
        /// or 6, give Undefiniert.
        /// </summary>
        public int LeistungstypId
        {
            get { return _leistungtypId; }
            set
            {
				_leistungtypId = value;

				Leistungstyp = value switch
				{
					1 => ELeistungstyp.ProduktivBezahlt,
					2 => ELeistungstyp.UnproduktivBezahlt,
					3 => ELeistungstyp.Pause,
					4 => ELeistungstyp.ProduktivUnbezahlt,
					5 => ELeistungstyp.UnproduktivUnbezahlt,
					_ => ELeistungstyp.Undefiniert,
				};
			}
		}

        public int VerpflegungsmehraufwandId { get; set; }

        /// <summary>
        /// Computed on each read from VerpflegungsmehraufwandId. Any unmatched id, including 0,
        /// falls back to Betriebsstaette, the same result as id 2.
        /// </summary>
        public EVerpflegungsmehraufwand Verpflegungsmehraufwand
        {
            get
            {
                return VerpflegungsmehraufwandId switch
                {
                    1 => EVerpflegungsmehraufwand.AusserHaus,
                    2 => EVerpflegungsmehraufwand.Betriebsstaette,
                    3 => EVerpflegungsmehraufwand.MitarbeitereingabeBetriebsstaette,
                    4 => EVerpflegungsmehraufwand.MitarbeitereingabeAusserHaus,
                    _ => EVerpflegungsmehraufwand.Betriebsstaette,
                };
            }
        }

        public ELeistungstyp Leistungstyp { get; set; }

        public bool IstMitarbeiterZugeordnet { get; set; }

        /// <summary>
        /// True for a standard pause even when Leistungstyp is not Pause.
        /// </summary>
        public bool IstPause
        {
            get { return IstStandardpause || Leistungstyp == ELeistungstyp.Pause; }
        }

        public bool IstStandardpause { get; set; }

        /// <summary>
        /// Undefiniert and Pause give false both here and in IstBezahlt.
        /// </summary>
        public bool IstProduktiv
        {
            get { return Leistungstyp == ELeistungstyp.ProduktivBezahlt || Leistungstyp == ELeistungstyp.ProduktivUnbezahlt; }
        }

        public bool IstBezahlt
        {
            get { return Leistungstyp == ELeistungstyp.UnproduktivBezahlt || Leistungstyp == ELeistungstyp.ProduktivBezahlt; }
        }

        public bool IstUnterschriftsAbnahme { get; set; }

        public bool IstFahrzeitRelevant { get; set; }
    }
}
