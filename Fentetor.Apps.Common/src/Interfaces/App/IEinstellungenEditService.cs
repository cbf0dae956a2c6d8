/*
 * Besides the EinstellungenChanged event, it offers one edit: SpeichereZugangsdaten takes
 * firmenId, kennwort and geraeteId, plus a loescheDb flag.
 */
using System;

using Fentetor.Apps.Common.Konfiguration;

namespace Fentetor.Apps.Common.Interfaces.App
{
    /// <summary>
    /// Bearbeitungsmethoden für Einstellungen.
    /// </summary>
    public interface IEinstellungenEditService
    {
        event EventHandler<EinstellungenChangedEventArgs> EinstellungenChanged;

        void SpeichereZugangsdaten(bool loescheDb, int firmenId, string kennwort, int geraeteId);
    }
}
