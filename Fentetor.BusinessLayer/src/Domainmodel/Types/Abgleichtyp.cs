/*
 * Nine Abgleich kinds valued 0 to 8; inserting a member shifts every later value.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Types
{
    public enum Abgleichtyp
    {
        ErfassungsdatenSenden,
        Zeitdaten,
        Stammdaten,
        Medien,
        Sonderbuchungen,
        ErfassungsdatenEmpfangen,
        EingabedatenSenden,
        Komplett,
        ReportAnDispo,
    }
}
