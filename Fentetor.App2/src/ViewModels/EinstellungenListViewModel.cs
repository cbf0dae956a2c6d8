/*
 * Loads every configuration entry from the database into an observable collection of name and
 * value rows. This happens once in the constructor and again on each DatenNeuLaden call. Because
 * the same collection instance is cleared and refilled, bound lists see the changes without the
 * collection being replaced.
 */
using System.Collections.ObjectModel;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Apps.Common.Logging;

namespace Fentetor.App2.ViewModels
{
    public class EinstellungenListViewModel
    {
        private readonly IDatabaseService _sqdb;
        private readonly Logger _logger;
        
        public ObservableCollection<ObservableEinstellungModel> ObservableEinstellungen =
            new ObservableCollection<ObservableEinstellungModel>();

        public EinstellungenListViewModel(IDatabaseService sqdb, Logger logger)
        {
            _sqdb = sqdb;
            _logger = logger;
            
            LadeEinstellungen();
        }

        public void DatenNeuLaden()
        {
            LadeEinstellungen();
        }

        private void LadeEinstellungen()
        {
            // Clearing first means a reload replaces the rows instead of appending duplicates.
            // KeyId becomes the row name.
            ObservableEinstellungen.Clear();
            var konfigurationen = _sqdb.GetKonfigurationen();
            foreach (var konfig in konfigurationen)
            {
                ObservableEinstellungen.Add(
                    new ObservableEinstellungModel
                    {
                        Name = konfig.KeyId,
                        Wert = konfig.Wert
                    });
            }
        }
    }
}
