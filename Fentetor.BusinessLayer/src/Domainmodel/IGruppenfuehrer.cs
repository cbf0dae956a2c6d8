/*
 * An employee who also exposes a read-only collection of group members.
 */
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IGruppenfuehrer : IMitarbeiter, IEntity<int>
    {
        IReadOnlyCollection<IMitarbeiter> Gruppenmitglieder { get; }
    }
}
