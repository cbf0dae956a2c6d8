/*
 * Builds a code-only progress page for data transfer whose two labels and progress bar bind to the
 * view model's SyncText, Fortschritt and Status. Each time the page appears it subscribes to the
 * view model's AppDataTransfer event and starts a manual transfer check, and it unsubscribes when
 * it disappears. When an event reports completion, a three-second timer fires once and, if the
 * page is still visible, switches the app to its main page.
 */
using System;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.Models;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public class DatenuebertragungPage : ContentPage
    {
        private readonly IApp _app;
        private readonly Logger _logger;
        private readonly DatenuebertragungViewModel _datenuebertragungViewModel;

        public DatenuebertragungPage(IApp app, DatenuebertragungViewModel datenuebertragungViewModel, Logger logger)
        {
            _app = app;
            _logger = logger;
            _datenuebertragungViewModel = datenuebertragungViewModel;

            // The binding paths created in InitGui (SyncText, Fortschritt, Status) resolve against
            // this view model.
            BindingContext = _datenuebertragungViewModel;
            InitGui();
        }

        private void InitGui()
        {
            Title = AppResourcesCommon.DatenuebertragungTitel;
            Style = (Style)Application.Current.Resources["pageStyle"];


            var lInfo = new Label { HorizontalOptions = LayoutOptions.Center, Style = (Style)Application.Current.Resources["labelInfoStyle"] };
            lInfo.SetBinding(Label.TextProperty, new Binding("SyncText"));


            var progProgress = new ProgressBar { Margin = new Thickness(FentetorStyle.AbstandGlobalLinks, 10, FentetorStyle.AbstandGlobalRechts, 10) };
            progProgress.SetBinding(ProgressBar.ProgressProperty, new Binding("Fortschritt"));

            var lInfoSchritt = new Label { HorizontalOptions = LayoutOptions.Center, Style = (Style)Application.Current.Resources["labelInfoStyle"] };
            lInfoSchritt.SetBinding(Label.TextProperty, new Binding("Status"));

            var sl = new StackLayout { Style = (Style)Application.Current.Resources["pageLayoutStyle"] };
            sl.Children.Add(lInfo);
            sl.Children.Add(progProgress);
            sl.Children.Add(lInfoSchritt);

            Content = sl;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed before the check starts, so a completion event raised by the check
            // reaches this page.
            _datenuebertragungViewModel.AppDataTransfer += ViewAppDataTransfer;

            _datenuebertragungViewModel.PruefeUebertragung(EGrund.Manuell);
        }

        protected override void OnDisappearing()
        {
            // Removes the handler added in OnAppearing, so repeated appearances do not stack
            // handlers and a hidden page gets no further events.
            _datenuebertragungViewModel.AppDataTransfer -= ViewAppDataTransfer;
        }

        /// <summary>
        /// Controller hat dem View mitgeteilt was im View passieren soll...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewAppDataTransfer(object sender, AppDataTransferEventArgs e)
        {
            // Events without Fertig set are ignored here; progress display comes only through the
            // bindings.
            if (e.Fertig)
            {
                //Zeige nach einer kurzen Pause
                Device.StartTimer(
                    TimeSpan.FromSeconds(3.0), OnCompletedTimer);
            }
        }

        private bool OnCompletedTimer()
        {
            _logger.Debug(GetType(), $"OnCompletedTimer(), IsVisible={IsVisible}");
            
            // If the user has left the page during the pause, the main page is not set.
            if (this.IsVisible)
            {
                _app.SetzeMainPageAsync();
            }
            // Returning false tells Device.StartTimer not to repeat, so this callback runs once
            // per completion event.
            return false;
        }
    }
}
