/*
 * Lets the user pick an order and a service, then collects photos and opens them for editing. The
 * save handler needs both choices to be made. It then fetches photos from the gallery or the
 * camera, depending on the action passed to the constructor, through the app's shared photo view
 * model.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Fentetor.App2.Resources;
using Fentetor.Apps.Common.Resources;

namespace Fentetor.App2.Views
{
	public partial class AuftragLeistungAuswahlPage : ContentPage
	{
		private readonly SpeichernAktion _aktion;
		private readonly ViewModels.AuftragLeistungAuswahlViewModel _alavm;
		private readonly App _app;
		private readonly FotoListPage _flp;


		public AuftragLeistungAuswahlPage(App app, ViewModels.AuftragLeistungAuswahlViewModel alavm, SpeichernAktion aktion, FotoListPage flp)
		{
			InitializeComponent();
			_app = app;
			_alavm = alavm;
			_aktion = aktion;
			_flp = flp;
			BindingContext = _alavm;
			_alavm.KopiereVonZeitbuchung();
			// On UWP the save button shows only an icon, so its text is cleared.
			if (Device.RuntimePlatform == "UWP")
			{
				SpeichernButton.IconImageSource = "speichern.png";
				SpeichernButton.Text = "";
			}
		}

		private async void SpeichernButton_OnClicked(object sender, EventArgs e)
		{
			var viewmodel = _app.FotoViewModel;
			// If either choice is missing, a hint is shown and no photos are fetched.
			if (_alavm.AuftragsbaumViewModel.GewaehlterAuftrag == null ||
				_alavm.LeistungAuswahlViewModel.GewaehlteLeistung == null)
			{
				await _app.ShowAlert(AppResourcesCommon.PopupHinweis, AppResources.ZeitbuchungFehlerKeineAuswahl);
				return;
			}
			switch (_aktion)
			{
				case SpeichernAktion.Galerie:
					await viewmodel.FotosAuswaehlenAsync(false);
					break;
				case SpeichernAktion.Kamera:
					// Only the camera path clears earlier photo pages first, so just the new
					// capture goes on to editing.
					viewmodel.FotoPages.Clear();
					await viewmodel.FotoAufnehmenAsync();
					break;
			}

			// With no photo pages, the page stays open.
			if (viewmodel.FotoPages.Any())
			{
				viewmodel.IstVeraenderbar = true;
				await Navigation.PushAsync(new FotoEditPage(viewmodel, _flp));
				// The selection page is removed after the push, so going back from the edit page
				// skips it.
				Navigation.RemovePage(this);
			}
		}
	}
}
