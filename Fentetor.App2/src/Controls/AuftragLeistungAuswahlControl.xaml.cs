/*
 * Links a composite selection view to an AuftragLeistungAuswahlViewModel that is set as its
 * binding context. Once that context arrives, the two two-way bindable properties are bound to the
 * view model's AuftragsbaumViewModel and LeistungAuswahlViewModel. Whenever the embedded
 * AuftragAuswahlControl raises AuftragGeaendert, the chosen Auftrag from the tree view model is
 * copied into the Leistung list view model, so the list follows the selection.
 */
using Fentetor.Apps.Common.ViewModels;
using System;
using CarouselView.FormsPlugin.Abstractions;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuftragLeistungAuswahlControl : ContentView
    {
        public static BindableProperty AuftragBaumViewModelProperty = BindableProperty.Create(nameof(AuftragBaumViewModel), typeof(AuftragsBaumViewModel), typeof(AuftragLeistungAuswahlControl), null, BindingMode.TwoWay);
        public static BindableProperty LeistungListViewModelProperty = BindableProperty.Create(nameof(LeistungListViewModel), typeof(LeistungListViewModel), typeof(AuftragLeistungAuswahlControl), null, BindingMode.TwoWay);

        public AuftragsBaumViewModel AuftragBaumViewModel { get => (AuftragsBaumViewModel) GetValue(AuftragBaumViewModelProperty); set => SetValue(AuftragBaumViewModelProperty, value); }
        public LeistungListViewModel LeistungListViewModel { get => (LeistungListViewModel) GetValue(LeistungListViewModelProperty); set => SetValue(LeistungListViewModelProperty, value); }

        public AuftragLeistungAuswahlControl()
        {
            InitializeComponent();
            // The control starts as its own binding context, and the handler is attached only
            // afterwards, so this assignment does not trigger it; only a context set later from
            // outside does.
            BindingContext = this;
            BindingContextChanged += AuftragLeistungAuswahlControl_BindingContextChanged;
            AuftragAuswahlControl.AuftragGeaendert += AuftragAuswahlControl_AuftragGeaendert;
        }

        private void AuftragAuswahlControl_AuftragGeaendert()
        {
            // A null tree view model passes null on as the chosen Auftrag.
            LeistungListViewModel.GewaehlterAuftrag = AuftragBaumViewModel?.GewaehlterAuftrag;
        }

        private void AuftragLeistungAuswahlControl_BindingContextChanged(object sender, EventArgs e)
        {
            if (BindingContext is AuftragLeistungAuswahlViewModel auftragLeistungAuswahlViewModel)
            {
                // The paths resolve against the new binding context; a context of any other type
                // leaves the existing bindings untouched.
                this.SetBinding(AuftragBaumViewModelProperty, nameof(auftragLeistungAuswahlViewModel.AuftragsbaumViewModel));
                this.SetBinding(LeistungListViewModelProperty, nameof(auftragLeistungAuswahlViewModel.LeistungAuswahlViewModel));
            }
        }
    }
}
