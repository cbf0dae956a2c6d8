/*
 * Code-behind for a Xamarin.Forms page whose teams are shown in a carousel bound to
 * KolonneZeitbuchungViewModel. Button handlers either call into that view model or push follow-up
 * pages, passing on the same app, logger and view models. A team picked on the overview page moves
 * the carousel to that team.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentetor.App2.ViewModels;
using Fentetor.App2.ViewModels.SubModels;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.BusinessLayer.Domainmodel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KolonneZeitbuchungPage : ContentPage
    {
        private readonly KolonneZeitbuchungViewModel _kzvm;
        private readonly IApp _app;
        private readonly Logger _logger;
        private readonly KolonneMitarbeiterAuswahlViewModel _kmavm;

        /// <summary>
        /// Sets no fields or BindingContext, so any handler that uses _kzvm would throw a
        /// NullReferenceException.
        /// </summary>
        public KolonneZeitbuchungPage()
        {
            InitializeComponent();
        }

        public KolonneZeitbuchungPage(IApp app,Logger logger,KolonneZeitbuchungViewModel kzvm,KolonneMitarbeiterAuswahlViewModel kmavm)
        {
            InitializeComponent();
            _app = app;
            _kzvm = kzvm;
            _kmavm = kmavm;
            _logger = logger;

            BindingContext = _kzvm;

            // Without multi-team enablement, both team toolbar items are removed.
            if (!_kzvm.MultikolonneFreischaltung)
            {
                //Buttons ausblenden
                ToolbarItems.RemoveAt(ToolbarItems.IndexOf(KolonnePlus));
                ToolbarItems.RemoveAt(ToolbarItems.IndexOf(KolonneListe));
            }
            
        }

        private void FeierabendButton_OnClicked(object sender, EventArgs e)
        {
            // CanExecute guards the command, so a disabled command is silently skipped.
            if (_kzvm.FeierabendBuchenCommand.CanExecute(null))
            {
                _kzvm.FeierabendBuchenCommand.Execute(null);
            }
        }

        private async void MitarbeiterHinzufuegenButton_OnClicked(object sender, EventArgs e)
        {
           await Navigation.PushAsync(new KolonneMitarbeiterauswahlPage(_app, _logger,_kmavm,_kzvm, true));
        }

        private async void SwitchAnsicht(object sender, EventArgs e)
        {
            KolonneOverviewPage page = new KolonneOverviewPage(_kzvm.AktiveTeams);
            // Each push creates a fresh overview page with its own subscription to this handler.
            page.TeamSelected += OverviewPageOnTeamSelected;
            await Navigation.PushAsync(page);
        }

        private void OverviewPageOnTeamSelected(Guid teamId)
        {
           // First throws if no team has the given id; otherwise that team's index becomes the
           // carousel position.
           CarouselViewControl.Position = _kzvm.Teams.IndexOf(_kzvm.Teams.First(t => t.TeamId == teamId));
        }

        private void TeamHinzufuegen_OnClicked(object sender, EventArgs e)
        {
            // Creates a team with no members, then shows whichever team is last in Teams.
            _kzvm.TeamAnlegen(new List<IMitarbeiter>());
            CarouselViewControl.Position = _kzvm.Teams.IndexOf(_kzvm.Teams.Last());
        }
    }
}
