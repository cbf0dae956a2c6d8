/*
 * Shows the view model's ObservableEinstellungen in a list view declared in XAML, with Name as
 * each text cell's text and Wert as its detail.
 */
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    public partial class EinstellungenPage
    {
        public EinstellungenPage(EinstellungenListViewModel einstellungenViewModel)
        {
            InitializeComponent();
            EinstellungenPageListView.ItemsSource = einstellungenViewModel.ObservableEinstellungen;
            // Set in code after InitializeComponent, so this template replaces any template the
            // markup may define.
            EinstellungenPageListView.ItemTemplate = new DataTemplate(typeof(TextCell));
            EinstellungenPageListView.ItemTemplate.SetBinding(TextCell.TextProperty, "Name");
            EinstellungenPageListView.ItemTemplate.SetBinding(TextCell.DetailProperty, "Wert");
        }
    }
}
