/*
 * Entity with an int key describing a Verteilerliste: its Bezeichnung, its own address by id and
 * as an object, and the member addresses.
 */
using System.Collections.Generic;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    internal class Verteilerliste : IVerteilerliste, IEntity<int>
    {
        public int Id { get; set; }
        public string Bezeichnung { get; set; }
        public Id<IBenachrichtigungsadresse> AdresseId { get; set; }
        public IBenachrichtigungsadresse Adresse { get; set; }
        public IEnumerable<IBenachrichtigungsadresse> Mitglieder { get; set; }


        public Verteilerliste(
            int id, 
            string bezeichnung, 
            Id<IBenachrichtigungsadresse> adresseId,
            IBenachrichtigungsadresse adresse,
            IEnumerable<IBenachrichtigungsadresse> mitglieder)
        {
            this.Id = id;
            this.Bezeichnung = bezeichnung;
            this.AdresseId = adresseId;
            this.Adresse = adresse;
            // A null member list is replaced by an empty List, so Mitglieder is non-null after
            // either constructor and can be enumerated without a null check.
            this.Mitglieder = mitglieder ?? new List<IBenachrichtigungsadresse>();
        }

        /// <summary>
        /// Id starts at 0, and AdresseId and Adresse keep their default values; only the name and
        /// members are filled.
        /// </summary>
        public Verteilerliste(string bezeichnung, IEnumerable<IBenachrichtigungsadresse> mitglieder)
        {
            this.Id = 0;
            this.Bezeichnung = bezeichnung;
            this.Mitglieder = mitglieder ?? new List<IBenachrichtigungsadresse>();
        }
    }
}
