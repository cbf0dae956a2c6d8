/*
 * Raises TeamSelected with the identifier of the bound team view model when its click handler
 * runs.
 */
using System;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamControl : ContentView
    {
        public event Action<Guid> TeamSelected;

        public TeamControl()
        {
            InitializeComponent();
        }

        private void SelectTeamClicked(object sender, EventArgs e)
        {
            // The cast throws unless BindingContext is a TeamViewModel; a null context passes the
            // cast but then fails on reading TeamId.
            var model = (TeamViewModel)BindingContext;
            TeamSelected?.Invoke(model.TeamId);
        }
    }
}
