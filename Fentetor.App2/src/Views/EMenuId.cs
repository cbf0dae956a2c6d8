namespace Fentetor.App2.Views
{
    /// <summary>
    /// Kontrolle, welcher Menueeintrag aktiv ist. Je gewählter Seite kann im Detail gehoben werden.
    /// </summary>
    enum EMenuId
    {
        /// <summary>
        /// Members carry implicit values by position, so reordering changes any stored or compared
        /// number.
        /// </summary>
        Zeitbuchung,
        Feierabend,
        Datenuebertragung,
        Formulare,
        Handauftrag,
        Materialbuchung,
        Zeitdaten,
        Uebernachtungsbuchung,
        Saldoliste,
        Anwesenheitsliste,
        Fotos,
        Urlaub,
        Kolonne,
        Einstellungen,
        InfoSupport,
        Terminliste
    }
}
