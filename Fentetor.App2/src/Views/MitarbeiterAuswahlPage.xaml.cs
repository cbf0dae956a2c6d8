/*
 * Lets the user toggle FormularMitarbeiterModel rows by tapping or by switch, telling the bound
 * FormularZeitenzeileEditModel after each change, and closes via a button that pops the page.
 */
using System;
using Fentetor.App2.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MitarbeiterAuswahlPage : ContentPage
    {
        public MitarbeiterAuswahlPage()
        {
            InitializeComponent();
        }

        void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var ml = (FormularMitarbeiterModel)e.Item;
            ml.Ausgewaehlt = !ml.Ausgewaehlt;
            ((ListView) sender).SelectedItem = null;
            ((FormularZeitenzeileEditModel) BindingContext).MitarbeiterChanged();
        }

        /// <summary>
        /// Unlike a tap, this handler changes no item itself; it only notifies the model.
        /// </summary>
        void Switch_OnToggled(object sender, ToggledEventArgs e)
        {
            ((FormularZeitenzeileEditModel)BindingContext).MitarbeiterChanged();
        }

        async void Button_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
