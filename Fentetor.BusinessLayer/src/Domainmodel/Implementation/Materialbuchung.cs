/*
 * Records a booking of a material quantity against either an order or a manual order. The
 * constructor checks the combination of ids, names and quantity before it stores any value, and
 * every property stays publicly settable afterwards.
 */
using System;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.Utils.Containers;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Materialbuchung : IMaterialbuchung
    {
        /// <summary>
        /// Rejects input in this order: neither or both order ids set, then no material id together
        /// with a blank name, then no unit id together with a blank unit, then a quantity of zero
        /// or less. Example: auftragsId 5 with handauftragsId null passes the first two checks,
        /// while setting both throws InvalidOperationException.
        /// </summary>
        public Materialbuchung(
            Guid id,
            Guid? formularId,
            int? auftragsId, 
            Guid? handauftragsId, 
            int erfasserId, 
            int? materialId, 
            string materialbezeichnung, 
            string artikelnummer, 
            int? einheitId, 
            string einheit, 
            decimal menge, 
            decimal? einkaufspreis,
            decimal? verkaufspreis,
            decimal? rabattInProzent,
            Instant letzteAenderung)
        {
            if (!auftragsId.HasValue && !handauftragsId.HasValue)
            {
                throw new InvalidOperationException("Entweder auftragsId oder handauftragsId müssen gesetzt sein!");
            }
            if (auftragsId.HasValue && handauftragsId.HasValue)
            {
                throw new InvalidOperationException("auftragsId und handauftragsId dürfen nicht beide gesetzt sein!");
            }
            if (!materialId.HasValue && string.IsNullOrWhiteSpace(materialbezeichnung))
            {
                throw new InvalidOperationException("Entweder materialId oder materialbezeichnung müssen gesetzt sein!");
            }
            if (!einheitId.HasValue && string.IsNullOrWhiteSpace(einheit))
            {
                throw new InvalidOperationException("Entweder einheitId oder einheit müssen gesetzt sein!");
            }
            // Only the quantity check throws ArgumentException; a quantity of 0 or -1 fails and
            // 0.01 passes. Prices and discount are not checked and may be null.
            if (menge <= 0)
            {
                throw new ArgumentException("Wert muss > 0 sein!", nameof(menge)); 
            }

            Id = id;
            FormularId = formularId;
            AuftragsId = auftragsId;
            HandauftragsId = handauftragsId;
            // The int is stored into a RessourceId property, which compiles only through an
            // implicit conversion from int.
            ErfasserId = erfasserId;
            MaterialId = materialId;
            Materialbezeichnung = materialbezeichnung;
            Artikelnummer = artikelnummer;
            EinheitId = einheitId;
            Einheit = einheit;
            Menge = menge;
            Einkaufspreis = einkaufspreis;
            Verkaufspreis = verkaufspreis;
            RabattInProzent = rabattInProzent;
            LetzteAenderung = letzteAenderung;
        }

        /// <summary>
        /// Setters skip the constructor checks, so later assignments can break the rules enforced
        /// above.
        /// </summary>
        public Guid Id { get; set; }

        public Guid? FormularId { get; set; }

        public int? AuftragsId { get; set; }

        public Guid? HandauftragsId { get; set; }

        public RessourceId ErfasserId { get; set; }

        public int? MaterialId { get; set; }

        public string Materialbezeichnung { get; set; }

        public string Artikelnummer { get; set; }

        public int? EinheitId { get; set; }

        public string Einheit { get; set; }

        public decimal Menge { get; set; }

        public decimal? Einkaufspreis { get; set; }

        public decimal? Verkaufspreis { get; set; }

        public decimal? RabattInProzent { get; set; }

        public Instant LetzteAenderung { get; set; }
    }
}
