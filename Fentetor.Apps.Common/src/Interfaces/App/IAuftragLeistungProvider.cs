/*
 * Exposes, read-only, the AuftragsbaumItem and the ILeistung used for Zeitbuchung.
 */
using Fentetor.Apps.Common.ViewModels;
using Fentetor.BusinessLayer.Domainmodel;

namespace Fentetor.Apps.Common.Interfaces.App
{
    public interface IAuftragLeistungProvider
    {
        AuftragsbaumItem ZeitbuchungAuftrag { get; }

        ILeistung ZeitbuchungLeistung { get; }
    }
}
