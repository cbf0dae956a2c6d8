/*
 * Holds the Leistungen offered for the currently chosen Auftrag and the Leistung the user picks
 * from them, for binding in the UI. Setting GewaehlterAuftrag reloads the list from the database
 * and clears the chosen Leistung if the new Auftrag does not offer it. The selection command opens
 * a LeistungListPage bound to this same instance. That page writes the tapped Leistung back into
 * GewaehlteLeistung, whose change notifications also refresh GewaehlteLeistungText.
 */
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.Views;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fentetor.Apps.Common.ViewModels
{
    public class LeistungListViewModel : INotifyPropertyChanged
    {
        public LeistungListViewModel(
            IDatabaseService database,
            Logger logger,
            IApp app)
        {
            _database = database;
            _logger = logger;
            _app = app;

            LeistungAuswaehlenCommand = new Command(LeistungAuswaehlen);

            // Runs once at construction; no Auftrag is chosen yet, so the lookup receives a null
            // Auftrag id.
            LadeLeistungsliste();
        }

        public void DatenNeuLaden()
        {
            LadeLeistungsliste();
        }

        private readonly IDatabaseService _database;
        private readonly Logger _logger;
        /// <summary>
        /// Replaced by a new collection on each reload and, being a field, raises no
        /// PropertyChanged. LeistungListPage reads it once when built, so an open page shows the
        /// list as it was at that moment.
        /// </summary>
        public IReadOnlyCollection<ILeistung> Leistungen;
        private readonly IApp _app;

        private ILeistung _gewaehlteLeistung;
        public ILeistung GewaehlteLeistung
        {
            get => _gewaehlteLeistung;
            set
            {
                // A null value always gets through and notifies, even when the selection is
                // already null; a non-null value notifies only if Equals says it differs from the
                // current one.
                if (value is null || !value.Equals(_gewaehlteLeistung))
                {
                    _gewaehlteLeistung = value;
                    OnPropertyChanged(nameof(GewaehlteLeistung));
                    // The display text is derived from the same field, so it needs its own
                    // notification.
                    OnPropertyChanged(nameof(GewaehlteLeistungText));
                }
            }
        }

        public string GewaehlteLeistungText
        {
            get
            {
                if (_gewaehlteLeistung is null)
                {
                    return AppResourcesCommon.LabelBitteWaehlen;
                }
                else
                {
                    return _gewaehlteLeistung.Bezeichnung;
                }
            }
        }

        private AuftragsbaumItem _gewaehlterAuftrag;

        public AuftragsbaumItem GewaehlterAuftrag
        {
            set
            {
                _gewaehlterAuftrag = value;
                LadeLeistungsliste();
                // The check queries the database again instead of reading Leistungen, and matches
                // by Id. With no Leistung chosen it returns false, so a null selection is set to
                // null again and still raises notifications.
                if (!CheckLeistungVerfuegbar())
                {
                    GewaehlteLeistung = null;
                }
            }
        }

        public ICommand LeistungAuswaehlenCommand { get; }

        private void LadeLeistungsliste()
        {
            // A null Auftrag or a null AuftragsId reaches the lookup as a null AuftragId.
            Leistungen = new ReadOnlyCollection<ILeistung>(
                AuftragLeistungFunctions.GetLeistungenVonAuftrag((AuftragId?)_gewaehlterAuftrag?.AuftragsId, _database).ToList());
        }

        private bool CheckLeistungVerfuegbar()
        {
            var leistungen = AuftragLeistungFunctions.GetLeistungenVonAuftrag((AuftragId?)_gewaehlterAuftrag?.AuftragsId, _database);
            return _gewaehlteLeistung != null && leistungen.Any(l=>l.Id == _gewaehlteLeistung.Id);
        }

        #region Leistung auswaehlen

        private void LeistungAuswaehlen()
        {
            try
            {
                // Opens the picker when there are Leistungen. With none, the user is told only
                // when an Auftrag is chosen; otherwise nothing happens.
                if (Leistungen.Any()) 
                {
                    _app.OeffnePageAsync(new LeistungListPage(this));
                }
                else if (_gewaehlterAuftrag != null)
                {
                    _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResourcesCommon.LeistungAuswaehlenKeineVorhanden);
                }
            }
            catch (Exception e)
            {
                // Logging auf custom logger
                _logger.Error(GetType(), "Exception in LeistungAuswaehlen: " + e + ": " + e.StackTrace);

                // The exception's type name and message are placed into the resource text for the
                // error popup.
                _app.ShowAlert(AppResourcesCommon.PopupFehler, String.Format(AppResourcesCommon.LeistungsauswahlOeffnenFehler, e.GetType().Name,e.Message));
            }
        }

        #endregion

        #region Property Changed

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Without an argument, the calling member's name is used as the property name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
