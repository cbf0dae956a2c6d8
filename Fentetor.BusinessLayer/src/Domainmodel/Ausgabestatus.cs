/*
 * Lists the processing states of an output, numbered 1 to 6, each carrying a readable German label
 * through the Beschreibung attribute.
 */
using Fentetor.BusinessLayer.Domainmodel.SystemExtensions;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public enum Ausgabestatus
    {
        /// <summary>
        /// Numbering starts at 1, so a default-initialised value of 0 matches no named state.
        /// </summary>
        [Beschreibung("Unverarbeitet")] Unverarbeitet = 1,
        [Beschreibung("Freigegeben")] Freigegeben = 2,
        [Beschreibung("Ausgegeben")] Ausgegeben = 3,
        [Beschreibung("Rückmeldung erfolgreich")] RueckmeldungErfolgreich = 4,
        [Beschreibung("Rückmeldungsfehler")] RueckmeldungFehler = 5,
        [Beschreibung("Inhaltlich geprüft")] InhaltlichGeprueft = 6,
    }
}
