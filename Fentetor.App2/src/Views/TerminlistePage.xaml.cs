/*
 * Page for a TerminlisteViewModel passed in by the caller: each edit to the search text runs the
 * view model's SearchCommand, and picking a date makes the date picker re-measure itself.
 */
using Fentetor.App2.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TerminlistePage : ContentPage
	{
		readonly TerminlisteViewModel _terminlisteViewModel;

		public TerminlistePage(TerminlisteViewModel terminlisteViewModel)
		{
			// Set before InitializeComponent so the flag is in place when the XAML controls are
			// built.
			Device.SetFlags(new[] { "SwipeView_Experimental" });
			_terminlisteViewModel = terminlisteViewModel;
			BindingContext = _terminlisteViewModel;
			InitializeComponent();
		}

		private void SearchTermin_OnTextChanged(object sender, TextChangedEventArgs e)
		{
			_terminlisteViewModel.SearchCommand.Execute(null);
		}

		/// <summary>
		/// Invalidating with SizeRequestChanged asks the layout to re-measure the picker, so it can
		/// resize to the newly selected date's text.
		/// </summary>
		private void FixedDatePicker_DateSelected(object sender, DateChangedEventArgs e)
		{
			((IVisualElementController)DatePickerTermin).InvalidateMeasure(InvalidationTrigger.SizeRequestChanged);
		}
	}
}
