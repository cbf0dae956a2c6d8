using Fentetor.Utils.Containers;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    /// <summary>
    /// A list is itself an address as well, so it can receive notifications.
    /// </summary>
    public interface IVerteilerliste : IEntity<int>
    {
        string Bezeichnung { get; set; }

        Id<IBenachrichtigungsadresse> AdresseId { get; set; }

        IBenachrichtigungsadresse Adresse { get; set; }

        IEnumerable<IBenachrichtigungsadresse> Mitglieder { get; set; }
    }
}
