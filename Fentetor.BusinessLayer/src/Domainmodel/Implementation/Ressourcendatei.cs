/*
 * Holds metadata of a resource file: id, NodaTime instant, file name, type and title.
 */
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Ressourcendatei : IRessourcendatei
    {
        public int Id { get; set; }

        public Instant Zeitstempel { get; set; }

        public string Dateiname { get; set; }

        public string Dateityp { get; set; }

        public string Titel { get; set; }
    }
}
