/*
 * A department entity with an integer id and a name, which can enumerate its employees.
 */
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IAbteilung : IEntity<int>
    {
        string Bezeichnung { get; set; }

        IEnumerable<IMitarbeiter> GetMitarbeiter();
    }
}
