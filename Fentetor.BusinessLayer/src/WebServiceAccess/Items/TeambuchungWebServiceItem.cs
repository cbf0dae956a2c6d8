/*
 * JSON shape of a team booking: a string Id, the TeamId it belongs to, and a read-only collection
 * of the time bookings it groups.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class TeambuchungWebServiceItem
    {
        [JsonProperty("id")]
        [UsedImplicitly]
        public string Id { get; set; }

        [JsonProperty("teamId")]
        [UsedImplicitly]
        public string TeamId { get; set; }

        [JsonProperty("zeitbuchungen")]
        [UsedImplicitly]
        public IReadOnlyCollection<ZeitbuchungWebServiceItem> Zeitbuchungen { get; set; }
    }
}
