/*
 * Top of a nested JSON tree: a group with string Id, Datum text and ErfasserId holds Teams. Each
 * team holds Teambuchungen, which in turn hold ZeitbuchungWebServiceItem entries.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    public class ZeitbuchungsgruppeWebServiceItem
    {
        [JsonProperty("id")]
        [UsedImplicitly]
        public string Id { get; set; }

        [JsonProperty("datum")]
        [UsedImplicitly]
        public string Datum { get; set; }

        [JsonProperty("erfasserId")]
        [UsedImplicitly]
        public int ErfasserId { get; set; }

        [JsonProperty("teams")]
        [UsedImplicitly]
        public IReadOnlyCollection<TeamWebServiceItem> Teams { get; set; }        
    }
}
