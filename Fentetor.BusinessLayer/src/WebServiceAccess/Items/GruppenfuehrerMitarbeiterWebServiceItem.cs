namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Informationen zu einem Gruppenfuehrer und den zugeordneten Mitarbeitern.
    /// </summary>
    public class GruppenfuehrerMitarbeiterWebServiceItem
    {
        /// <summary>
        /// These properties carry no JsonProperty attribute, so the JSON keys follow the property
        /// names exactly as written.
        /// </summary>
        public int GruppenfuehrerId { get; set; }

        public IReadOnlyCollection<int> MitarbeiterIds { get; set; }        
    }
}
