using Fentetor.BusinessLayer.Domainmodel;

namespace Fentetor.Apps.Common.Konfiguration
{
    /// <summary>
    /// Verwaltet eine benannte Konfigurationseinstellung.
    /// </summary>
    public interface IKonfiguration
    {
        /// <summary>
        /// Der Typ der verwalteten Einstellung.
        /// </summary>
        ETyp Typ { get; }

        /// <summary>
        /// Name der Einstellung.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Liefert true wenn die verwaltete Einstellung auf den vorgegebenen Defaultwert gesetzt ist.
        /// </summary>
        /// <returns>true wenn die verwaltete Einstellung auf den vorgegebenen Defaultwert gesetzt ist.</returns>
        bool IstDefault();

        /// <summary>
        /// Setzt die verwaltete Einstellung auf den vorgegebenen Defaultwert.
        /// </summary>
        void SetDefault();
    }
}
