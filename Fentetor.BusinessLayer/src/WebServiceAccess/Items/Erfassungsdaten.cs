/*
 * Bundles the Handauftraege, Urlaubsantraege, Uebernachtungsbuchungen, Zeitbuchungen and
 * Zeitbuchungsgruppen collections with a long Abrufzeitpunkt, mapped to fixed JSON keys through
 * public fields.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    public class Erfassungsdaten
    {
        [JsonProperty(PropertyName = "abrufzeitpunkt")]
        public long Abrufzeitpunkt;

        /// <summary>
        /// Each collection is nullable and stays null when its key is missing from the JSON, so
        /// readers must check before iterating.
        /// </summary>
        [JsonProperty(PropertyName = "handauftraege")]
        public IReadOnlyCollection<HandauftraegeWebServiceItem>? Handauftraege;

        [JsonProperty(PropertyName = "urlaubsantraege")]
        public IReadOnlyCollection<UrlaubsantragWebServiceItem>? Urlaubsantraege;

        [JsonProperty(PropertyName = "uebernachtungsbuchungen")]
        public IReadOnlyCollection<UebernachtungsbuchungWebServiceItem>? Uebernachtungsbuchungen;

        [JsonProperty(PropertyName = "zeitbuchungen")]
        public IReadOnlyCollection<ZeitbuchungWebServiceItem>? Zeitbuchungen;

        [JsonProperty(PropertyName = "zeitbuchungsgruppen")]
        public IReadOnlyCollection<ZeitbuchungsgruppeWebServiceItem>? Zeitbuchungsgruppen;
    }
}
