/*
 * Backs an error page that lets the user start a data transfer and, if the problem persists
 * afterwards, send diagnostic log files. The constructor subscribes to the transfer view model's
 * AppDataTransfer event. Starting the transfer disables its own command. When the transfer reports
 * it is finished, the handler unsubscribes and runs the problem check: if the problem is fixed,
 * the app leaves the error page, and otherwise the diagnostics command becomes available.
 */
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Models;
using Fentetor.App2.Models;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
	public class FehlerPageMitDatenuebertragungViewModel : INotifyPropertyChanged
	{
		private readonly DatenuebertragungViewModel _dueViewModel;
		private readonly Func<bool> _problemBehobenCheck;
		private readonly App _app;
		private bool _datenuebertragungVersucht;
		private bool _datenuebertragungGestartet;

		public ICommand DiagnosedatenSendenCommand { get; }

		public ICommand DatenuebertragungStartenCommand { get; }

		/// <summary>
		/// Enables DiagnosedatenSendenCommand through its CanExecute check once set to true.
		/// </summary>
		public bool DatenuebertragungVersucht
		{
			get => _datenuebertragungVersucht;
			set
			{
				_datenuebertragungVersucht = value;
				(DiagnosedatenSendenCommand as Command)?.ChangeCanExecute();
			}
		}

		/// <summary>
		/// Raises PropertyChanged and refreshes the start command, which can run only while this is
		/// false.
		/// </summary>
		public bool DatenuebertragungGestartet
		{
			get => _datenuebertragungGestartet;
			set
			{
				_datenuebertragungGestartet = value;
				OnPropertyChanged();
				(DatenuebertragungStartenCommand as Command)?.ChangeCanExecute();
			}
		}

		public string Fehlererklaerung { get; }

		public FehlerPageMitDatenuebertragungViewModel(string fehlererklaerung, DatenuebertragungViewModel dvm, Func<bool> problemBehobenCheck, App app)
		{
			Fehlererklaerung = fehlererklaerung;
			_dueViewModel = dvm;
			_dueViewModel.AppDataTransfer += ViewModelAppDataTransfer;
			_problemBehobenCheck = problemBehobenCheck;
			_app = app;

			DiagnosedatenSendenCommand = new Command(DiagnosedatenSenden, () => DatenuebertragungVersucht);
			DatenuebertragungStartenCommand = new Command(DatenuebertragungStarten, () => !DatenuebertragungGestartet);
		}

		private void ViewModelAppDataTransfer(object sender, AppDataTransferEventArgs e)
		{
			// Reports that are not finished are ignored. Unsubscribing here means the check runs
			// at most once for the subscription made in the constructor.
			if (e.Fertig)
			{
				_dueViewModel.AppDataTransfer -= ViewModelAppDataTransfer;
				if (_problemBehobenCheck() == true)
				{
					// damit die FehlerPage verschwindet
					_app.SetzeAppNachFehlerPage();
				}
				else
				{
					// damit der Button für das Senden der Diagnosedaten verfügbar ist
					DatenuebertragungVersucht = true;
				}
			}
		}

		private void DatenuebertragungStarten()
		{
			// Set before starting, so the start command is disabled at once and the transfer
			// cannot be started twice.
			DatenuebertragungGestartet = true;
			_dueViewModel.PruefeUebertragung(EGrund.Fehler);
		}

		private async void DiagnosedatenSenden()
		{
			await _app.InfoViewModel.SendeLogfilesAsync();
		}

		#region PropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion PropertyChanged
	}
}
