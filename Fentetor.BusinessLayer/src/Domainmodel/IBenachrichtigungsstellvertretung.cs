/*
 * Links an address to a deputy address for the LocalDate span from Von to Bis, with each side held
 * as a typed id and an object.
 */
using Fentetor.Utils.Containers;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IBenachrichtigungsstellvertretung : IEntity<int>
    {
        Id<IBenachrichtigungsadresse> AdresseId { get; set; }

        IBenachrichtigungsadresse Adresse { get; set; }

        LocalDate Von { get; set; }

        LocalDate Bis { get; set; }

        Id<IBenachrichtigungsadresse> StellvertreterId { get; set; }

        IBenachrichtigungsadresse Stellvertreter { get; set; }
    }
}
