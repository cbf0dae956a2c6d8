/*
 * An absence type with an integer id, a name and a display colour.
 */
using System.Drawing;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IFehlzeit
    {
        int Id { get; set; }
        string Bezeichnung { get; set; }
        Color Farbe { get; set; }
    }
}
