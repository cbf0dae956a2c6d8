using System;
using System.Collections.ObjectModel;
using Fentetor.App2.Controls;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KolonneOverviewPage
    {
        public event Action<Guid> TeamSelected;

        public KolonneOverviewPage(ObservableCollection<TeamViewModel> teams)
        {
            InitializeComponent();
            // The team collection itself is the binding context, so XAML bindings resolve against
            // the list directly.
            BindingContext = teams;
        }

        private async void TeamControl_OnTeamSelected(Guid teamId)
        {
            // Listeners get the chosen team id before this page pops itself off the navigation
            // stack.
            TeamSelected?.Invoke(teamId);
            await Navigation.PopAsync();
        }
    }
}
