/*
 * A service with several flags, plus a Leistungstyp and a Verpflegungsmehraufwand that each sit
 * beside an int id. The enum Verpflegungsmehraufwand and the flags IstProduktiv, IstPause and
 * IstBezahlt have only getters.
 */
using Fentetor.BusinessLayer.Domainmodel.Enums;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface ILeistung : IEntity<int>
    {
        string Bezeichnung { get; set; }

        bool IstMitarbeiterZugeordnet { get; set; }

        bool IstStandardpause { get; set; }

        bool IstUnterschriftsAbnahme { get; set; }

        bool IstFahrzeitRelevant { get; set; }

        int LeistungstypId { get; set; }

        ELeistungstyp Leistungstyp { get; set; }

        int VerpflegungsmehraufwandId { get; set; }

        EVerpflegungsmehraufwand Verpflegungsmehraufwand { get; }

        bool IstProduktiv { get; }

        bool IstPause { get; }

        bool IstBezahlt { get; }
    }
}
