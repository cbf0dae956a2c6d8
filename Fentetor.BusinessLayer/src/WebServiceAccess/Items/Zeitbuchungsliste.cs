/*
 * Internal wrapper whose public field receives the zeitdaten JSON array of
 * ZeitbuchungWebServiceItem entries.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    [UsedImplicitly]
    class Zeitbuchungsliste
    {
        [JsonProperty("zeitdaten")]
        [UsedImplicitly]
        public IReadOnlyCollection<ZeitbuchungWebServiceItem> Zeitdaten;
    }
}
