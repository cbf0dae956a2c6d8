/*
 * Shows the material bookings of a chosen order that have no form yet, grouped by day, so the user
 * can select which to take over. The constructor reads two configuration flags, creates the
 * command and loads the bookings at once. Each booking is mapped to a selectable item, and the
 * groups are ordered by day, newest first. UncheckAll and CheckSelected only change the selection
 * flags. Uebernehmen runs the caller's callback and closes the page, so reading the selection is
 * left to that callback.
 */
using Fentetor.App2.Functions;
using Fentetor.App2.Resources;
using Fentetor.Apps.Common.ViewModels;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;


namespace Fentetor.App2.ViewModels
{
    public class FormularMaterialbuchungenUebernehmenViewModel : INotifyPropertyChanged
    {
        private readonly AuftragsbaumItem _gewaehlterAuftrag;
        private readonly Action _uebernehmenCallback;
        private readonly IDatabaseService _db;
        /// <summary>
        /// Both flags are read once in the constructor and copied into every item, so later
        /// configuration changes do not reach an open list.
        /// </summary>
        private readonly bool _hatRabattInProzent;
        private readonly bool _hatVerkaufspreis;

        /// <summary>
        /// Must be assigned before the command runs, because Uebernehmen calls PopAsync on it.
        /// </summary>
        public INavigation Navigation { get; set; }
        public ObservableCollection<Grouping<string, MaterialAuswahlViewModel>> Materialbuchungen { get; set; }
        public ICommand UebernehmenCommand { get; }

        public FormularMaterialbuchungenUebernehmenViewModel(AuftragsbaumItem gewaehlterAuftrag, Action uebernehmenCallback, IDatabaseService db, AppKonfig konfig)
        {
            _gewaehlterAuftrag = gewaehlterAuftrag;
            _uebernehmenCallback = uebernehmenCallback;
            _db = db;
            _hatRabattInProzent = konfig.Get<bool>(AppKonfig.MaterialbuchungenRabattInProzent);
            _hatVerkaufspreis = konfig.Get<bool>(AppKonfig.MaterialbuchungenVerkaufspreis);

            // Command takes an Action, which is why Uebernehmen is async void.
            UebernehmenCommand = new Command(Uebernehmen);

            LadeMaterialbuchungen();
        }

        private async void Uebernehmen()
        {
            // The callback runs before the page is popped, so it still sees the selection state; a
            // null callback is skipped.
            _uebernehmenCallback?.Invoke();
            await Navigation.PopAsync();
        }

        private void LadeMaterialbuchungen()
        {
            // Both the order id, cast to the nullable type, and the manual order id are passed on
            // to the query.
            var materialbuchungen = _db.GetAlleMaterialbuchungenOhneFormularFuerAuftrag((AuftragId?)_gewaehlterAuftrag.AuftragsId, _gewaehlterAuftrag.HandauftragsId).ToList();

            // An empty or null Artikelnummer is shown as the resource placeholder text.
            // Einzelpreis takes the purchase price, not the sales price. Items are sorted by the
            // date part of Zeitstempel, newest first. GroupBy keeps the order in which keys first
            // appear, so the groups come out newest day first.
            var list = materialbuchungen
                .Select(m => new MaterialAuswahlViewModel
                {
                    Artikelnummer = !string.IsNullOrEmpty(m.Artikelnummer) ? m.Artikelnummer : AppResources.MaterialKeineDetails,
                    Ausgewaehlt = false,
                    Einzelpreis = m.Einkaufspreis,
                    HandauftragsId = m.HandauftragsId,
                    HatRabattInProzent = _hatRabattInProzent,
                    HatVerkaufspreis = _hatVerkaufspreis,
                    Id = m.Id,
                    LetzteAenderungInstant = m.LetzteAenderung,
                    Materialbezeichnung = m.Materialbezeichnung,
                    Menge = m.Menge,
                    Mengeneinheit = m.Einheit,
                    RabattInProzent = m.RabattInProzent,
                    Verkaufspreis = m.Verkaufspreis
                }).ToList()
                .OrderByDescending(m => m.Zeitstempel.Date)
                .GroupBy(m => m.Zeitstempel.Date);

            // Each group key is the short date pattern "d" of the current culture, so the headers
            // follow the device's locale.
            Materialbuchungen = new ObservableCollection<Grouping<string, MaterialAuswahlViewModel>>(list
                .Select(g => new Grouping<string, MaterialAuswahlViewModel>(g.Key.ToString("d", CultureInfo.CurrentCulture), g)));

            // The whole collection is replaced rather than changed in place, so bindings need this
            // notification to pick up the new instance.
            OnPropertyChanged(nameof(Materialbuchungen));
        }

        public void UncheckAll()
        {
            // SelectMany flattens the day groups, so every item in every group is cleared.
            foreach (var m in Materialbuchungen.SelectMany(m => m))
            {
                m.Ausgewaehlt = false;
            }
        }

        public void CheckSelected(List<Guid> selectedGuids)
        {
            // Items whose Id is not in selectedGuids keep their current flag. Call UncheckAll
            // first for an exact selection. ToList materialises the matches before their flags are
            // changed.
            foreach (var m in Materialbuchungen.SelectMany(m => m).Where(m => selectedGuids.Contains(m.Id)).ToList())
            {
                m.Ausgewaehlt = true;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
