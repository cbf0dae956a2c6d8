/*
 * Loads and shows a list of attendance records for the last ten days, and opens the time data of
 * one employee from that list. RequestAnwesenheitslisteAsync first checks for a network
 * connection, then fetches the list through AnwesenheitService, replaces Ahl and raises a change
 * notification for it. RefreshCommand and GoToDetails both follow the same pattern. They open a
 * wait popup, do their work, turn any exception into a log warning and an alert, and close the
 * popup in a finally block. GoToDetails loads time data for the tapped record's employee and then
 * navigates to a details page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Fentetor.App2.Helper;
using Fentetor.App2.Services;
using Fentetor.App2.Views;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Utils.Intervals.Specialized.NodaTime;
using NodaTime;
using Plugin.Connectivity;
using Xamarin.Forms;

using static Fentetor.App2.Resources.AppResources;

namespace Fentetor.App2.ViewModels
{
    public class AnwesenheitslisteViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Number of days back from today, used both for the list request and for the details
        /// interval.
        /// </summary>
        private const int ZurueckTage = 10;

        private readonly IDatabaseService _db;
        private readonly AppKonfig _konfig;
        private readonly Logger _log;
        private readonly App _app;
        private bool _isRefreshing;
        
        private string _emptyViewText;
        
        public string EmptyViewText
        {
            get { return _emptyViewText; }
            set
            {
                _emptyViewText = value;
                OnPropertyChanged();
            }
        }
        
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public List<IAnwesenheit> Ahl { get; set; } = new List<IAnwesenheit>();

        /// <summary>
        /// Leaves every dependency null, so loading and both commands need an instance built with
        /// the four-argument constructor.
        /// </summary>
        public AnwesenheitslisteViewModel() { }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public AnwesenheitslisteViewModel(IDatabaseService db, AppKonfig konfig, Logger logger, App app)
        {
            _db = db;
            _konfig = konfig;
            _log = logger;
            _app = app;
        }

        public async Task RequestAnwesenheitslisteAsync()
        {
            // When offline, Ahl is not replaced and only the empty-view text changes.
            if (!CrossConnectivity.Current.IsConnected)
            {
                EmptyViewText = AppResourcesCommon.DatenuebertragungFehlerKeineVerbindung;
                return;
            }

            var service = new AnwesenheitService(_db, _konfig);
            Ahl = await service.GetAnwesenheitslisteAsync(ZurueckTage);
            // Ahl is a plain List, so the view sees the new list only through this notification.
            OnPropertyChanged(nameof(Ahl));
        }


        /// <summary>
        /// The expression body builds a new Command each time the property is read.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () =>
        {
            // Clears the refresh flag at once, because progress is shown by the wait popup opened
            // next instead.
            IsRefreshing = false;
            
            var page = new WartePopupPage(Laedt, true);
            await _app.OeffnePopupPageAsync(page);
            
            try
            {
                // Clears the current list in place before reloading, so nothing old is left if the
                // request fails or finds no connection.
                Ahl.Clear();
                await RequestAnwesenheitslisteAsync().ConfigureAwait(true);
            }
            catch (Exception exception)
            {
                // AnalysiereException supplies the alert text, an optional extra log detail and
                // whether the message is meant for the user.
                DatenuebertragungHelper.AnalysiereException(exception, out var errorText, out var logMessage, 
                    out var isForUser, out _);
                
                // The extra log detail is appended after "@@@" only when AnalysiereException
                // returned one.
                _log.Warn(GetType(), logMessage != null 
                    ? $"{exception.GetType().Name} in RefreshCommand: {exception.Message} @@@ {logMessage}" 
                    : $"{exception.GetType().Name} in RefreshCommand: {exception.Message}");
                
                // The title is the hint heading for user-facing errors and the error heading
                // otherwise.
                await _app.ShowAlert(isForUser ? AppResourcesCommon.PopupHinweis : AppResourcesCommon.PopupFehler,
                    errorText);
            }
            finally
            {
                // Runs on success and on failure, so the wait popup opened above is always closed.
                await _app.PopPopupPageAsync(false);
            }
        });

        public ICommand GoToDetails => new Command<IAnwesenheit>(async (IAnwesenheit model) =>
        {
            //Ladepopup öffnen
            var page = new WartePopupPage(Laedt, true);
            await _app.OeffnePopupPageAsync(page);

            try
            {
                //Liste der Zeitdaten bekommen
                var listService = new AnwesenheitZeitdatenListService(_db, _konfig, model.MitarbeiterId);
                // Spans from ZurueckTage (10) days before today up to today, using local dates
                // from the device clock.
                var anheitsZeitenMitarbeiterInterval = ClosedLocalDateInterval.CreateOrThrow(
                    LocalDate.FromDateTime(DateTime.Now).Minus(Period.FromDays(ZurueckTage)), 
                    LocalDate.FromDateTime(DateTime.Now));
                var zeitdatenListe = 
                    await listService.GetZeitdatenlisteAsync(anheitsZeitenMitarbeiterInterval);
                
                //zugehöriges ViewModel und Page erstellen und öffnen
                var zeitdatenListViewModel = new ZeitdatenAnwesenheitListViewModel(_db, _konfig, zeitdatenListe, 
                    ZurueckTage, model.MitarbeiterId);
                var detailsPage = new ZeitdatenDetailsPage(zeitdatenListViewModel, false, _db, _konfig, _log);
                // The wait popup is popped in finally only after this page has been pushed.
                await _app.OeffnePageAsync(detailsPage);
            }
            catch (Exception exception)
            {
                DatenuebertragungHelper.AnalysiereException(exception, out var errorText, out var logMessage,
                    out var isForUser, out _);
                
                _log.Warn(GetType(), logMessage != null
                    ? $"{exception.GetType().Name} in GoToDetails: {exception.Message} @@@ {logMessage}" 
                    : $"{exception.GetType().Name} in GoToDetails: {exception.Message}");

                await _app.ShowAlert(isForUser ? AppResourcesCommon.PopupHinweis : AppResourcesCommon.PopupFehler,
                    errorText);
            }
            finally
            {
                await _app.PopPopupPageAsync(false);
            }
        });
    }
}
