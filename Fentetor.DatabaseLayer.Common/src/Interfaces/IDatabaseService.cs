/*
 * Combines nineteen repository contracts into one database service, so a single implementation
 * must serve all of them; it adds members for switching tracing, closing the connection and
 * initializing the database.
 */
namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Die Datenbank mit allen Repositories.
    /// </summary>
    public interface IDatabaseService : IArbeitsplanRepository, IAuftragRepository, IFehlzeitRepository, ISaldolisteRepository,
        IAuftragsdatenRepository, IDatenabgleichRepository, IFormularRepository, IFormularzwischenstandRepository, IKonfigurationRepository,
        ILeistungRepository, IMediumRepository, IMitarbeiterRepository, IRessourcendateiRepository, IUrlaubsantragRepository, IZeitbuchungRepository,
        ITextbausteinRepository, IUebernachtungsRepository, IMaterialstammRepository, ITerminlisteRepository
    {
        void EnableTracing();

        void DisableTracing();

        void CloseConnection();

        void InitializeDb();
    }
}
