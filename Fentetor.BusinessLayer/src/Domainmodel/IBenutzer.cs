/*
 * A user account with login, password, names, products, electronic signature and short code, plus
 * a status and a type from the Types namespace. VollerName has only a getter, so callers cannot
 * set it.
 */
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.BusinessLayer.Domainmodel.Types;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IBenutzer : IEntity<int>
    {
        string Login { get; set; }

        string Passwort { get; set; }

        string Vorname { get; set; }

        string Nachname { get; set; }

        string VollerName { get; }

        IEnumerable<EProdukt> Produkte { get; set; }

        string ElektronischeSignatur { get; set; }

        string Kuerzel { get; set; }

        Benutzerstatus Status { get; set; }

        Benutzertyp Typ { get; set; }
    }
}
