/*
 * JSON shape of a team with string Id and ZeitbuchungsgruppeId, holding nested Teambuchungen, each
 * of which carries its own Zeitbuchungen collection.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class TeamWebServiceItem
    {
        [JsonProperty("id")]
        [UsedImplicitly]
        public string Id { get; set; }

        [JsonProperty("zeitbuchungsgruppeId")]
        [UsedImplicitly]
        public string ZeitbuchungsgruppeId { get; set; }

        [JsonProperty("teambuchungen")]
        [UsedImplicitly]
        public IReadOnlyCollection<TeambuchungWebServiceItem> Teambuchungen { get; set; }
    }
}
