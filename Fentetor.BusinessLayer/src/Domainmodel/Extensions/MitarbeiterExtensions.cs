/*
 * Joins the Id, Personalnummer, Nachname and Vorname of an IMitarbeiter with underscores, in that
 * order; a null member interpolates as an empty string.
 */
using Fentetor.Utils;

namespace Fentetor.BusinessLayer.Domainmodel.Extensions
{
    public static class MitarbeiterExtensions
    {
        public static string Bezeichnung(this IMitarbeiter @this)
        {
            Check.NotNull(@this, nameof(@this));
            return $"{@this.Id}_{@this.Personalnummer}_{@this.Nachname}_{@this.Vorname}";
        }
    }
}
