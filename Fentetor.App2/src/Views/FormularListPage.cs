/*
 * Shows the forms from the shared selection view model as a list; tapping one stores it as the
 * chosen form in that same view model and pops back. The calling page reads the choice from the
 * view model, because nothing is returned directly.
 */
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Resources;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.BusinessLayer.Domainmodel;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public class FormularListPage : ContentPage
    {
        private readonly FormularauswahlViewModel _formularauswahlViewModel;


        public FormularListPage(FormularauswahlViewModel formularauswahlViewModel)
        {
            _formularauswahlViewModel = formularauswahlViewModel;
            InitGui();
        }


        public void InitGui()
        {
            Title = AppResources.FormularAuswaehlenTitel;
            Style = (Style)Application.Current.Resources["pageStyle"];

            // Every row uses CustomImageCell. The TextCell properties set below go on the
            // template, so each generated cell gets the same colours and the Titel binding.
            var list = new ListView
            {
                Style = (Style)Application.Current.Resources["listStyle"],
                ItemsSource = _formularauswahlViewModel.Formulare,
                ItemTemplate = new DataTemplate(typeof(Apps.Common.Controls.CustomImageCell))
            };
            list.ItemTemplate.SetValue(TextCell.TextColorProperty, FentetorStyle.FarbeListeNormal);
            list.ItemTemplate.SetValue(TextCell.DetailColorProperty, FentetorStyle.FarbeListeDetail);
            // Each row's text comes from the item's Titel, so the items are expected to be
            // IRessourcendatei.
            list.ItemTemplate.SetBinding(TextCell.TextProperty, $"{nameof(IRessourcendatei.Titel)}");
            list.ItemTapped += OnItemTapped;

            Content = list;
        }


        public async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast throws if an item is not an IRessourcendatei. The selection is stored
            // before popping so the previous page finds it set when it reappears.
            _formularauswahlViewModel.GewaehltesFormular = (IRessourcendatei) e.Item;
            await Navigation.PopAsync();
        }

    }
}
