/*
 * Shows a page with one labelled text entry for a manual order name, bound to the view model, and
 * a save toolbar item. The constructor resets the bound name before the GUI is built. Saving is
 * delegated to the view model's ErzeugeHandauftragAsync, and a flag ignores taps while a save is
 * still running.
 */
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Resources;
using System;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public class HandauftragPage : ContentPage
    {
        private readonly IApp _app;
        private readonly Logger _logger;
        private readonly HandauftragViewModel _handauftragViewModel;
        /// <summary>
        /// True while a save is in progress, so repeated taps start no second save.
        /// </summary>
        private bool _inBearbeitung;

        public HandauftragPage(IApp app, HandauftragViewModel handauftragViewModel, Logger logger)
        {
            _app = app;
            _logger = logger;

            _handauftragViewModel = handauftragViewModel;
            _handauftragViewModel.HandauftragBezeichnung = "";

            InitGui();
        }

        private void InitGui()
        {
            Title = AppResources.MenueHandauftrag;

            this.Style = (Style)Application.Current.Resources["pageStyle"];
            // Set before the entry is added so its "HandauftragBezeichnung" binding path resolves
            // against this view model.
            BindingContext = _handauftragViewModel;

            StackLayout layout = new StackLayout()
            {
                Style = (Style)Application.Current.Resources["pageLayoutStyle"]
            };

            GuiFunctions.AddEntryMitLabel(AppResources.HandauftragName, "HandauftragBezeichnung", Keyboard.Text, false, AppResourcesCommon.LabelBitteEingeben, null, layout.Children);       
   
            Content = layout;

            //Toolbaritems
            if (Device.RuntimePlatform == "UWP")
            {
                ToolbarItems.Add(new ToolbarItem("", "speichern.png", OnSpeichernClicked));
            }
            else
            {
                ToolbarItems.Add(new ToolbarItem(AppResourcesCommon.ButtonSpeichern, null, OnSpeichernClicked));
            }
        }
        
        private async void OnSpeichernClicked()
        {
            if (_inBearbeitung) return;
            _inBearbeitung = true;

            await _handauftragViewModel.ErzeugeHandauftragAsync();

            _inBearbeitung = false;
        }
    }
}
