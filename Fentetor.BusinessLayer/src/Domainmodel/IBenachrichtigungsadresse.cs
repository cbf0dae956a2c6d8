/*
 * A notification address that can refer to a user, an employee or a distribution list. Each of
 * these is held as an optional typed id next to its object, and the address also has deputies and
 * a read-only label named Bezeichung.
 */
using Fentetor.Utils.Containers;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IBenachrichtigungsadresse : IEntity<int>
    {
        Id<IBenutzer>? BenutzerId { get; set; }

        Id<IMitarbeiter>? MitarbeiterId { get; set; }

        Id<IVerteilerliste>? VerteilerlisteId { get; set; }

        IBenutzer Benutzer { get; set; }

        IMitarbeiter Mitarbeiter { get; set; }

        IVerteilerliste Verteilerliste { get; set; }

        IEnumerable<IBenachrichtigungsstellvertretung> Stellvertretungen { get; set; }

        string Bezeichung { get; }
    }
}
