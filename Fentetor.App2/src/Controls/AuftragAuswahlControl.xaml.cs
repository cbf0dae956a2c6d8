/*
 * Shows the selected order's path as a row of labels built from string parts, next to an info
 * element whose visibility and tap action follow bindable properties. When the binding context
 * becomes an AuftragsBaumViewModel, the control binds its four properties to that view model
 * itself. Any other context leaves bindings as they were. Each change of the path parts rebuilds
 * the labels first and then raises AuftragGeaendert, so listeners see the labels already updated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Fentetor.App2.ViewModels;
using Fentetor.Utils.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fentetor.Apps.Common.Helper;

namespace Fentetor.App2.Controls
{
    /// <remarks>
    ///  WICHTIG: ist wie ein xible label.. setzt sich immer wieder neu zusammen daher das komische setzen der eigenschaften in OnBindingContextChanged.
    /// </remarks> 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuftragAuswahlControl : ContentView
    {
        #region Properties

        /// <summary>
        /// The callback sets AuftragsInfo visibility because bindings write through SetValue and
        /// never call the CLR setter below.
        /// </summary>
        public static BindableProperty HatAuftragInfoFreischaltungProperty = BindableProperty.Create(
                "HatAuftragInfoFreischaltung",
                typeof(bool),
                typeof(AuftragAuswahlControl),
                propertyChanged: (bindable, value, newValue) =>
                {
                    ((AuftragAuswahlControl)bindable).AuftragsInfo.IsVisible = (bool)newValue;
                },
                defaultBindingMode: BindingMode.OneWay);
        public bool HatAuftragInfoFreischaltung
        {
            get => (bool)GetValue(HatAuftragInfoFreischaltungProperty);
            set
            {
                SetValue(HatAuftragInfoFreischaltungProperty, value);
                // SetValue raises no propertyChanged when the value is unchanged, so this line
                // also keeps visibility in step on repeated sets.
                AuftragsInfo.IsVisible = value;
            }
        }

        public static BindableProperty AuftragspfadteileProperty = BindableProperty.Create(
                "Auftragspfadteile",
                typeof(IEnumerable<string>),
                typeof(AuftragAuswahlControl),
                propertyChanged: (bindable, value, newValue) =>
                {
                    var instance = (AuftragAuswahlControl)bindable;
                    // Labels are rebuilt before the event is raised, so handlers of
                    // AuftragGeaendert see the new path.
                    instance.GenerateAuftragspfadteile();
                    instance.AuftragGeaendert?.Invoke();
                },
                defaultBindingMode: BindingMode.OneWay);
        public IEnumerable<string> Auftragspfadteile
        {
            get => (IEnumerable<string>)GetValue(AuftragspfadteileProperty);
            set => SetValue(AuftragspfadteileProperty, value);
        }

        public static BindableProperty AuftragAuswaehlenCommandProperty = BindableProperty.Create(
            "AuftragAuswaehlenCommand",
            typeof(ICommand),
            typeof(AuftragAuswahlControl),
            defaultBindingMode: BindingMode.OneWay);
        public ICommand AuftragAuswaehlenCommand
        {
            get => (ICommand)GetValue(AuftragAuswaehlenCommandProperty);
            set => SetValue(AuftragAuswaehlenCommandProperty, value);
        }

        public static BindableProperty AuftragInfoCommandProperty = BindableProperty.Create("AuftragInfoCommand",
            typeof(ICommand),
            typeof(AuftragAuswahlControl),
            defaultBindingMode: BindingMode.OneWay);
        public ICommand AuftragInfoCommand
        {
            get => (ICommand)GetValue(AuftragInfoCommandProperty);
            set => SetValue(AuftragInfoCommandProperty, value);
        }

        #endregion


        #region ctor

        public AuftragAuswahlControl()
        {
            InitializeComponent();
            BindingContextChanged += AuftragAuswahlControl_BindingContextChanged;
        }

        /// <summary>
        /// Tapping runs the info command only while HatAuftragInfoFreischaltung is true. A null
        /// command is skipped.
        /// </summary>
        private void Auftagsinfo_OnTapped(object sender, EventArgs e)
        {
            if (HatAuftragInfoFreischaltung)
                AuftragInfoCommand?.Execute(null);
        }

        private void AuftragAuswahlControl_BindingContextChanged(object sender, EventArgs e)
        {
            // Returning early keeps any earlier bindings and values when the context is some other
            // type.
            if (!(BindingContext is AuftragsBaumViewModel))
                return;

            // Paths name view model properties whose spelling differs from the control's, e.g.
            // AuftragsinfoCommand feeds AuftragInfoCommandProperty. A mistyped path binds nothing
            // and raises no error.
            this.SetBinding(AuftragInfoCommandProperty,
                "AuftragsinfoCommand");

            this.SetBinding(AuftragAuswaehlenCommandProperty,
                "AuftragAuswaehlenCommand");

            this.SetBinding(AuftragspfadteileProperty,
                "GewaehlterAuftragPfadTeile");

            this.SetBinding(HatAuftragInfoFreischaltungProperty,
                "HatAuftragsinfoFreischaltung");
            
        }
        #endregion
        /// <summary>
        /// Raised with no arguments after each rebuild of the path labels.
        /// </summary>
        public event Action AuftragGeaendert;

        private void GenerateAuftragspfadteile()
        {
            // Clearing first keeps labels from the previous path from staying in the row.
            SlAuftragLabels.Children.Clear();
            SlAuftragLabels.Children.AddRange(GuiFunctions.CreateLabelsAuftrag(Auftragspfadteile));
        }
    }
}
