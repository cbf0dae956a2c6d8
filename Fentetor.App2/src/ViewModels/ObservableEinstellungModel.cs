/*
 * Wraps a setting's name and value for data binding, raising PropertyChanged only when a property
 * actually changes by ordinal string comparison.
 */
using Fentetor.App2.Models;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Fentetor.App2.ViewModels
{
	public class ObservableEinstellungModel : INotifyPropertyChanged
	{
		private readonly EinstellungModel _einstellungModel;

		public event PropertyChangedEventHandler PropertyChanged;

		public ObservableEinstellungModel()
		{
			_einstellungModel = new EinstellungModel();
		}

		public string Name
		{
			get => _einstellungModel.Name;
			set
			{
				// A null value makes the condition false, so null is never stored and raises no
				// notification. An equal value raises nothing either.
				if (value?.Equals(_einstellungModel.Name, StringComparison.Ordinal) == false)
				{
					_einstellungModel.Name = value;
					OnPropertyChanged();
				}
			}
		}

		public string Wert
		{
			get => _einstellungModel.Wert;
			set
			{
				if (value?.Equals(_einstellungModel.Wert, StringComparison.Ordinal) == false)
				{
					_einstellungModel.Wert = value;
					OnPropertyChanged();
				}
			}
		}

		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
