/*
 * Lists the Leistungen of a LeistungListViewModel. When one is tapped, it is stored as the model's
 * chosen Leistung and the page navigates back.
 */
using Fentetor.Apps.Common.Controls;
using Fentetor.Apps.Common.Resources;
using Fentetor.Apps.Common.ViewModels;
using System;
using Xamarin.Forms;

namespace Fentetor.Apps.Common.Views
{
    public class LeistungListPage : ContentPage
    {
        private readonly LeistungListViewModel _leistungListViewModel;

        public LeistungListPage(LeistungListViewModel leistungListViewModel)
        {
            _leistungListViewModel = leistungListViewModel;

            Title = AppResourcesCommon.LeistungAuswaehlenTitel;
            Style = (Style)Application.Current.Resources["pageStyle"];
            // ItemsSource takes the collection instance present at construction; a later reload
            // replaces the view model's field and does not show up in this list.
            var list = new ListView
            {
                Style = (Style)Application.Current.Resources["listStyle"],
                ItemsSource = _leistungListViewModel.Leistungen
            };
            list.ItemTemplate = new DataTemplate(typeof(CustomImageCell));
            list.ItemTemplate.SetValue(TextCell.TextColorProperty, FentetorStyle.FarbeListeNormal);
            list.ItemTemplate.SetValue(TextCell.DetailColorProperty, FentetorStyle.FarbeListeDetail);
            // Each cell shows the Leistung's Bezeichnung.
            list.ItemTemplate.SetBinding(TextCell.TextProperty, "Bezeichnung");
            list.ItemTapped += OnItemTapped;

            Content = list;
        }

        public async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The setter raises its notifications before the pop, so the previous page's text is
            // already updated when it reappears.
            _leistungListViewModel.GewaehlteLeistung = (BusinessLayer.Domainmodel.ILeistung) e.Item;

            await Navigation.PopAsync();
        }
    }
}
