/*
 * A file attached to a resource, with name, type, title and an Instant timestamp.
 */
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IRessourcendatei : IEntity<int>
    {
        Instant Zeitstempel { get; set; }

        string Dateiname { get; set; }

        string Dateityp { get; set; }

        string Titel { get; set; }
    }
}
