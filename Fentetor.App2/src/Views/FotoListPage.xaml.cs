/*
 * Shows the photo list, bound to the photo view model, and routes its actions. The transfer button
 * asks the transfer view model to check a media transfer. The gallery and camera actions open the
 * order and service selection page with the matching save action and this page. Tapping an entry
 * shows a waiting popup while the photo loads, then opens the edit page or reloads the list.
 */
using Fentetor.App2.ViewModels;
using Fentetor.App2.Views;
using System;
using Fentetor.Apps.Common.Logging;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fentetor.App2.Resources;

namespace Fentetor.App2.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FotoListPage : ContentPage
	{
		public FotoViewModel FotoViewModel { get; }
		public ZeitbuchungViewModel ZeitbuchungViewModel { get; set; }
		public DatenuebertragungViewModel DatenuebertragungViewModel { get; }
		public Fentetor.Apps.Common.Logging.Logger Logger { get; }
        public App App { get; }
        public AuftragLeistungAuswahlViewModel AuftragLeistungAuswahlViewModel { get; }

        public FotoListPage(FotoViewModel fotoViewModel, DatenuebertragungViewModel datenuebertragungViewModel, 
                    Logger logger, ZeitbuchungViewModel zeitbuchungViewModel, App app, 
                    AuftragLeistungAuswahlViewModel auftragLeistungAuswahlViewModel)
		{
			InitializeComponent();

			FotoViewModel = fotoViewModel;
			DatenuebertragungViewModel = datenuebertragungViewModel;
			Logger = logger;
			ZeitbuchungViewModel = zeitbuchungViewModel;
            App = app;
            AuftragLeistungAuswahlViewModel = auftragLeistungAuswahlViewModel;
			// XAML bindings on this page resolve against the photo view model, not the other view
			// models held here.
			BindingContext = FotoViewModel;
		}
		
		void OnButtonUebertragungClicked(object sender, EventArgs e)
		{
			DatenuebertragungViewModel.PruefeUebertragung(Fentetor.Apps.Common.Models.EGrund.Medien);
		}
		
		async void OnGalerieSelected(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new AuftragLeistungAuswahlPage(
                App, AuftragLeistungAuswahlViewModel, SpeichernAktion.Galerie, this));
		}
		
		async void OnKameraSelected(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new AuftragLeistungAuswahlPage(
                App, AuftragLeistungAuswahlViewModel, SpeichernAktion.Kamera, this));
		}
		
		async void OnListItemTapped(object sender, ItemTappedEventArgs e)
		{
			// The item is read before the selection is cleared, so the tapped entry stays
			// available for loading.
			var itemtemp = (FotoListItem)e.Item;
            ((ListView)sender).SelectedItem = null;

            // The popup stays open across the load and is closed once it returns.
            var WartePopupPage = new WartePopupPage(AppResources.Laedt, true); await App.OeffnePopupPageAsync(WartePopupPage);

            // Nötig hier, um ListView nicht einfrieren zu lassen (nur UWP ist betroffen)
            if (Device.RuntimePlatform == "UWP")
            {
                // BeginInvokeOnMainThread returns at once, so on UWP the popup is closed before
                // the queued load finishes.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await LoadFotoPageAsync(itemtemp);
                });
            }
            else
            {
                await LoadFotoPageAsync(itemtemp);
            }
            await App.PopPopupPageAsync(false);
        }

        public async Task LoadFotoPageAsync(FotoListItem itemtemp)
        {
			await FotoViewModel.FotoLadenAsync(itemtemp);

			// Navigation happens only if loading produced at least one photo page.
			if (FotoViewModel.FotoPages.Any())
			{
				await Navigation.PushAsync(new FotoEditPage(App.FotoViewModel, this));
			}
			else
			{
				// With no pages there is nothing to edit, so the list data is reloaded instead.
				FotoViewModel.DatenNeuLaden();
            }
        }
	}
}
