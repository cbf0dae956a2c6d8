/*
 * Holds the state for editing one time row of a form: column configuration, the employee list and
 * the row in Zeile. OnUebernehmen fills unanswered yes/no fields with the "Nein" resource and
 * passes the row to the callback given at construction, whose result decides whether the input is
 * accepted.
 */
namespace Fentetor.App2.ViewModels
{
    using System.Collections.Generic;
    using Fentetor.App2.Models;
    using Fentetor.App2.Resources;
    using Fentetor.Apps.Common.Logging;
    using Fentetor.Utils;

    /// <summary>
    /// Viewmodel für das Erfassen von Zeiten im Formularsystem.
    /// </summary>
    public class FormularZeitenBearbeitenViewModel
    {
        private readonly Logger _logger = null;
        private event EingabeUebernehmenCallback UebernehmenCallback;
        /// <summary>
        /// Set by the caller before OnUebernehmen; a null row makes OnUebernehmen throw when
        /// filling the defaults.
        /// </summary>
        public FormularZeitenzeileEditModel Zeile;

        public delegate bool EingabeUebernehmenCallback(FormularZeitenzeileEditModel z);

        public IEnumerable<SpaltenKonfigItem> SpaltenKonfig { get; }
        public IReadOnlyCollection<FormularMitarbeiterModel> Mitarbeiterliste { get; }

        public FormularZeitenBearbeitenViewModel(
            IEnumerable<SpaltenKonfigItem> spaltenKonfig,
            EingabeUebernehmenCallback cb,
            IReadOnlyCollection<FormularMitarbeiterModel> mitarbeiterliste,
            Logger logger)
        {
            // All dependencies are required, so a missing argument fails at construction instead
            // of later on accept.
            Check.NotNull(spaltenKonfig, nameof(spaltenKonfig));
            Check.NotNull(cb, nameof(cb));
            Check.NotNull(mitarbeiterliste, nameof(mitarbeiterliste));
            Check.NotNull(logger, nameof(logger));
            this.SpaltenKonfig = spaltenKonfig;
            this.UebernehmenCallback = cb;
            this.Mitarbeiterliste = mitarbeiterliste;
            _logger = logger;
        }

        public bool OnUebernehmen()
        {
            _logger.Debug(GetType(), "OnUebernehmen: " + Zeile?.ToString());

            // nicht gesetzte Checks abfangen, Default: Nein
            Zeile.Check1 ??= AppResources.Nein;
            Zeile.Check2 ??= AppResources.Nein;

            // The callback's answer is returned unchanged and decides whether the entry counts as
            // taken over.
            return UebernehmenCallback.Invoke(Zeile);
        }
    }

    public class SpaltenKonfigItem
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Binding { get; set; }
        public int Breite { get; set; }
    }
}
