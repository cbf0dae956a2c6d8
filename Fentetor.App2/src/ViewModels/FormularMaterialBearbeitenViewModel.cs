/*
 * Holds the edit state for one material line of a form while its edit page is open. The
 * constructor checks its dependencies, copies the given line into a fresh edit model with defaults
 * filled in, and loads the unit abbreviations for the picker. BearbeitenPageOeffnenAsync can first
 * replace that line with one built from the selected master material, then pushes the edit page
 * bound to this same instance. OnUebernehmen hands the current Zeile to the callback given to the
 * constructor and returns the callback's answer.
 */
using Fentetor.App2.Interfaces;
using Fentetor.App2.Models;
using Fentetor.App2.Resources;
using Fentetor.App2.Services;
using Fentetor.App2.Views;
using Fentetor.Apps.Common.Logging;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace Fentetor.App2.ViewModels
{
    /// <summary>
    /// ViewModel der FormularMaterialBearbeitenPage.
    /// </summary>
    public class FormularMaterialBearbeitenViewModel : IMaterialBearbeitenViewModel, INotifyPropertyChanged
    {
        #region Private Felder

        private readonly Logger _logger;
        /// <summary>
        /// Backing field for VonMaterialstamm; it becomes true only when
        /// NeueZeileAusMaterialstammErstellen builds the line from master data.
        /// </summary>
        private bool _vonMaterialstamm;

        #endregion Private Felder

        #region Öffentliche Eigenschaften

        public FormularMaterialzeileEditModel Zeile { get; set; }
        public IEnumerable<SpaltenKonfigItem> SpaltenKonfig { get; }
        public IReadOnlyCollection<string> Mengeneinheitenliste { get; set; }
        /// <summary>
        /// The callback decides whether the edited line is accepted, and its bool is passed back
        /// unchanged by OnUebernehmen.
        /// </summary>
        public delegate bool EingabeUebernehmenCallback(FormularMaterialzeileEditModel z);

        /// <summary>
        /// Set from the constructor's cb; if more handlers are added, invoking the multicast
        /// delegate returns the result of the last one.
        /// </summary>
        public event EingabeUebernehmenCallback UebernehmenCallback;

        public bool VonMaterialstamm
        {
            get => _vonMaterialstamm;
            // Raises PropertyChanged on every assignment, even when the value does not change.
            set
            {
                _vonMaterialstamm = value;
                OnPropertyChanged();
            }
        }

        public INavigation Navigation { get; }

        #endregion Öffentliche Eigenschaften

        #region Konstruktoren

        /// <summary>
        /// Diesen VM nicht direkt verwenden, sondern die FormularMaterialPositionBearbeitenpage benutzen.
        /// </summary>
        public FormularMaterialBearbeitenViewModel(
            IEnumerable<SpaltenKonfigItem> spaltenKonfig,
            EingabeUebernehmenCallback cb,
            MaterialService materialService,
            INavigation navigation,
            Logger logger,
            FormularMaterialzeileEditModel zeile)
        {
            // Only these four arguments are checked; navigation and zeile are not.
            Check.NotNull(spaltenKonfig, nameof(spaltenKonfig));
            Check.NotNull(cb, nameof(cb));
            Check.NotNull(materialService, nameof(materialService));
            Check.NotNull(logger, nameof(logger));

            SpaltenKonfig = spaltenKonfig;
            Navigation = navigation;
            UebernehmenCallback = cb;
            _logger = logger;

            SetZeile(zeile);
            VonMaterialstamm = false; //Standard ist: von direkter Eingabe
            // Loaded once here, so units added later are not offered until a new instance is
            // created.
            Mengeneinheitenliste = materialService.GetAlleEinheitenkuerzel(); //Mengeninheiten für Picker
        }

        /// <summary>
        /// Builds a new edit model from the passed line, so assigning its properties does not touch
        /// the caller's object. IsChanged starts at false. A null Verkaufspreis becomes 0, null
        /// Check1 and Check2 become AppResources.Nein, and a null RabattInProzent becomes 0. Unlike
        /// the other defaults, the ??= operator also writes that 0 back into the caller's zeile.
        /// </summary>
        private void SetZeile(FormularMaterialzeileEditModel zeile)
        {
            var vorhandenezeile = new FormularMaterialzeileEditModel
            {
                IsChanged = false,
                PosNr = zeile.PosNr,
                Menge = zeile.Menge,
                Mengeneinheit = zeile.Mengeneinheit,
                Verkaufspreis = zeile.Verkaufspreis ?? 0,
                Materialbezeichnung = zeile.Materialbezeichnung,
                Materialbeschreibung = zeile.Materialbeschreibung,
                Artikelnummer = zeile.Artikelnummer,
                Text1 = zeile.Text1,
                Text2 = zeile.Text2,
                Text3 = zeile.Text3,
                Text4 = zeile.Text4,
                Text5 = zeile.Text5,
                Zahl1 = zeile.Zahl1,
                Zahl2 = zeile.Zahl2,
                Zahl3 = zeile.Zahl3,
                Check1 = zeile.Check1 ?? AppResources.Nein,
                Check2 = zeile.Check2 ?? AppResources.Nein,
                RabattInProzent = zeile.RabattInProzent ??= 0,
            };

            Zeile = vorhandenezeile;
        }

        #endregion Konstruktoren

        #region Öffentliche Methoden

        public bool OnUebernehmen()
        {
            // Zeile?. keeps the log call from throwing when Zeile is null.
            _logger.Debug(GetType(), "OnUebernehmen: " + Zeile?.ToString());
            return UebernehmenCallback(Zeile); //Callback fuer das FAB-Control
        }

        /// <summary>
        /// Replaces the whole line rather than patching it. Only PosNr is kept from the previous
        /// line. Menge, the text, number and check fields and the discount fall back to the new
        /// model's defaults. For example, a line with PosNr 3 and Menge 2 becomes a line with PosNr
        /// 3 and a default Menge. The unit comes from the tree view model's Einheitkuerzel, not
        /// from the material itself.
        /// </summary>
        public void NeueZeileAusMaterialstammErstellen(MaterialBaumViewModel materialBaumViewModel)
        {
            var material = materialBaumViewModel.GewaehltesMaterial;
            Zeile = new FormularMaterialzeileEditModel
            {
                PosNr = Zeile.PosNr,
                Artikelnummer = material.Nummer,
                Materialbeschreibung = material.Langtext,
                Materialbezeichnung = material.Bezeichnung,
                Mengeneinheit = materialBaumViewModel.Einheitkuerzel,
                Verkaufspreis = material.Verkaufspreis
            };

            // Set after Zeile is replaced, so listeners reacting to this change already see the
            // new line.
            VonMaterialstamm = true;
        }

        #endregion Öffentliche Methoden

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this without
        /// arguments.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged

        #region Material Bearbeiten

        /// <summary>
        /// Öffnet die FormularMaterialbearbeitenPage.
        /// </summary>
        /// <param name="materialBaumViewModel">Material, das editiert/hinzugefügt werden soll.</param>
        /// <param name="fromMaterialstamm">Gibt an, ob das ausgewählte Material aus dem Materialstamm kommt oder manuell ist.</param>
        /// <returns>Awaiteable Task.</returns>
        public async Task BearbeitenPageOeffnenAsync(MaterialBaumViewModel materialBaumViewModel, bool fromMaterialstamm)
        {
            // When fromMaterialstamm is false, the line copied in the constructor is edited as it
            // is.
            if (fromMaterialstamm)
                NeueZeileAusMaterialstammErstellen(materialBaumViewModel);

            // The page receives this instance, so edits and OnUebernehmen act on the same Zeile
            // and callback.
            await Navigation.PushAsync(new FormularMaterialBearbeitenPage(this));
        }

        #endregion Material Bearbeiten
    }
}
