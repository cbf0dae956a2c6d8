/*
 * Shows the photos of a view model in a carousel and lets the user edit them, with the view model
 * as binding context. If the view model is not changeable, the add, save and camera toolbar items
 * are removed. Saving, or a confirmed back press, reloads the data and swaps in a fresh photo list
 * page. On platforms other than UWP, size changes switch the carousel between portrait and
 * landscape templates.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.Views;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FotoEditPage : FentetorContentPage
    {
        private readonly FotoViewModel _fvmn;

        private readonly FotoListPage _fotoListPage;

        /// <summary>
        /// Last size seen. Starts from the page's size at construction, so any later allocation
        /// with a different size picks a template.
        /// </summary>
        private double _width;
        private double _height;

        private enum ScreenOrientation
        {
            Portrait = 1,
            Landscape = 2
        }

        ScreenOrientation _orientation;
        public FotoEditPage(FotoViewModel fvmn, FotoListPage fotoListPage)
        {
            InitializeComponent();

            _width = Width;
            _height = Height;

            _fvmn = fvmn;
            _fvmn.FotoPages = _fvmn.FotoPages;

            _fotoListPage = fotoListPage;


            BindingContext = _fvmn;

            if (!_fvmn.IstVeraenderbar)
            {
                ToolbarItems.Remove(PlusButton);
                ToolbarItems.Remove(SpeichernButton);
                ToolbarItems.Remove(KameraButton);
            }

            // Also subscribed in OnAppearing, which removes the handler first, so the handler
            // stays attached only once.
            _fvmn.Speichern += SpeichernButton_OnClicked;


            if (Device.RuntimePlatform == "UWP")
            {
                CarouselViewControl.IsVerticalSwipeEnabled = false;
                CarouselViewControl.ItemTemplate = LandscapeTemplate;

                ToolbarItems.Remove(KameraButton);
                SpeichernButton.IconImageSource = "speichern.png";
                SpeichernButton.Text = "";
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Removing before adding keeps a single subscription, whether the page appears for the
            // first time or again.
            _fvmn.Speichern -= SpeichernButton_OnClicked;
            _fvmn.Speichern += SpeichernButton_OnClicked;
        }

        protected override void OnDisappearing()
        {
            _fvmn.Speichern -= SpeichernButton_OnClicked;

            base.OnDisappearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (Device.RuntimePlatform != "UWP")
            {
                OrientationChanged(width, height);
            }
        }

        private void OrientationChanged(double width, double height)
        {
            // Allocations with an unchanged size are ignored. For example, 400 by 800 gives
            // Portrait and 800 by 400 gives Landscape; a square size also gives Portrait.
            if (!Equals(width, _width) || !Equals(height, _height))
            {
                _width = width;
                _height = height;

                _orientation = _width > _height ? ScreenOrientation.Landscape : ScreenOrientation.Portrait;

                // Existing children are cleared before the new template is set.
                CarouselViewControl.Children.Clear();

                CarouselViewControl.ItemTemplate = _orientation == ScreenOrientation.Portrait
                    ? PortraiTemplate
                    : LandscapeTemplate;
            }
        }

        public override bool OnNavigationBackButtonPressed()
        {
            // Returning true at once cancels the default back navigation; this page then asks and
            // navigates itself on the main thread. A page that is not changeable skips the prompt.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool popp = true;

                if (_fvmn.IstVeraenderbar)
                {
                    popp = await DisplayAlert(AppResourcesCommon.PopupHinweis, AppResourcesCommon.FotoVerwerfen,
                        AppResourcesCommon.ButtonJa, AppResourcesCommon.ButtonNein);
                }

                if (popp)
                {
                    _fvmn.DatenNeuLaden();
                    await GoBackToFotoListPageAsync();
                }
            });

            return true;
        }

        private async Task GoBackToFotoListPageAsync()
        {
            // The old list page is removed if it is still in the stack, then a new one is built
            // from its dependencies and pushed, and finally this page is removed.
            if (Navigation.NavigationStack.Contains(_fotoListPage))
            {
                Navigation.RemovePage(_fotoListPage);
            }

            var fotoListPage = new FotoListPage(_fotoListPage.FotoViewModel, _fotoListPage.DatenuebertragungViewModel, _fotoListPage.Logger, _fotoListPage.ZeitbuchungViewModel, _fotoListPage.App, _fotoListPage.AuftragLeistungAuswahlViewModel);
            await Navigation.PushAsync(fotoListPage);
            Navigation.RemovePage(this);
        }

        /// <summary>
        /// Used as the handler of the view model's Speichern event and of the save button: saves,
        /// reloads, then navigates back.
        /// </summary>
        public async void SpeichernButton_OnClicked(object sender, EventArgs e)
        {
            _fvmn.FotosSpeichern();

            _fvmn.DatenNeuLaden();

            await GoBackToFotoListPageAsync();
        }
    }
}
