/*
 * Exposes a tap on a Leistung item as a bindable command, which runs with no parameter. Whenever
 * the binding context becomes a LeistungListViewModel, the control binds that command to the view
 * model's LeistungAuswaehlenCommand.
 */
using System;
using System.Windows.Input;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LeistungAuswahlControl : ContentView
	{
		/// <summary>
		/// No default value is given, so the command stays null until it is set or bound.
		/// </summary>
		public static BindableProperty LeistungAuswaehlenCommandProperty = BindableProperty.Create(propertyName: "LeistungAuswaehlenCommand", returnType: typeof(ICommand), declaringType: typeof(AuftragAuswahlControl));

		public ICommand LeistungAuswaehlenCommand
		{
			get => (ICommand) GetValue(LeistungAuswaehlenCommandProperty);
			set => SetValue(LeistungAuswaehlenCommandProperty, value);
		}

		public LeistungAuswahlControl()
		{
			InitializeComponent();

			BindingContextChanged += LeistungAuswahlControl_BindingContextChanged;
		}

		void Leistung_Tap(object sender, EventArgs e)
		{
			// If no command is bound yet, the tap is ignored.
			LeistungAuswaehlenCommand?.Execute(null);
		}

		void LeistungAuswahlControl_BindingContextChanged(object sender, EventArgs e)
		{
			// Any other binding context leaves the property with whatever value it already had.
			if (BindingContext is LeistungListViewModel)
			{
				this.SetBinding(LeistungAuswaehlenCommandProperty, "LeistungAuswaehlenCommand");
			}
		}
	}
}
