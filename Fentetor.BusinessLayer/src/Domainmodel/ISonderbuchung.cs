/*
 * A special booking for one employee at an Instant, of an ESonderbuchungstyp, with optional order
 * and service ids. HandauftragId and BautagesberichtId are strings, and the booking holds a list
 * of key/value properties.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using NodaTime;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface ISonderbuchung : IEntity<int>
    {
        int MitarbeiterId { get; set; }

        int? AuftragId { get; set; }

        int? LeistungId { get; set; }

        string HandauftragId { get; set; }

        string BautagesberichtId { get; set; }

        Instant Zeitstempel { get; set; }

        ESonderbuchungstyp Sonderbuchungstyp { get; set; }

        IEnumerable<ISonderbuchungseigenschaft> Sonderbuchungseigenschaften { get; set; }
    }
}
