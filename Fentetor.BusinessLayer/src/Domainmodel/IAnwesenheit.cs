/*
 * One row of a presence list for an employee: display strings, a colour, and a status from the
 * web-service item's nested enum. It also has read-only flags that tell which parts are active,
 * plus an absence label and colour.
 */
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using System.Drawing;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IAnwesenheit
    {
        int MitarbeiterId { get; set; }
        string Name { get; set; }
        string Zeitangabe { get; set; }
        string Auftrag { get; set; }
        string Leistung { get; set; }
        Color Farbe { get; set; }
        string Koordinate { get; set; }
        AnwesenheitslisteWebServiceItem.AnwesenheitsstatusEnum Anwesenheitsstatus { get; set; }

        bool KoordinateAktiv { get; }

        bool UhrzeitAktiv { get; }

        bool LeistungAktiv { get; }

        bool AuftragAktiv { get; }

        bool FehlzeitAktiv { get; }

        string FehlzeitBz { get; }

        Color FehlzeitFarbe { get; }
    }
}
