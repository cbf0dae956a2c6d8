/*
 * Keeps the list of leave requests and one request being edited, BearbeiteterUrlaubsantrag, which
 * UrlaubsantragErzeugen or UrlaubsantragLaden must set before saving, deleting or cancelling use
 * it. Saving and cancelling change status and edit time on that item, write it through
 * CreateOrGetUrlaubsantrag and StoreUrlaubsantrag, reload the list and then ask the transfer view
 * model to check for an upload with reason Urlaubsantrag. Deleting removes the request by id and
 * reloads, without a transfer check. Each reload replaces Urlaube with a new collection and raises
 * PropertyChanged for it.
 */
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.App2.Services;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.Apps.Common.Models;

namespace Fentetor.App2.ViewModels
{
    public class UrlaubViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly IApp _app;
        private readonly DatenuebertragungViewModel _datenuebertragungViewModel;
        private readonly IDatabaseService _database;
        private readonly Konfig _konfig;
        private readonly Logger _logger;

        /// <summary>
        /// Null until UrlaubsantragErzeugen or UrlaubsantragLaden runs; UrlaubsantragLaden keeps
        /// the previous value when the id is not found.
        /// </summary>
        public UrlaubsantragGuiItem BearbeiteterUrlaubsantrag;

        public UrlaubViewModel(IApp app, DatenuebertragungViewModel datenuebertragungViewModel, IDatabaseService database, Konfig konfig, Logger logger)
        {
            _app = app;
            _datenuebertragungViewModel = datenuebertragungViewModel;
            _database = database;
            _konfig = konfig;
            _logger = logger;

            // Starts empty so bindings have a collection before the first DatenNeuLaden.
            Urlaube = new ObservableCollection<UrlaubsantragGuiItem>();
        }

        public ObservableCollection<UrlaubsantragGuiItem> Urlaube { get; set; }

        /// <summary>
        /// liest aus der Datenbank aus und setzt die Daten in den View
        /// </summary>
        public void DatenNeuLaden()
        {

            // The old collection is emptied first, which bound views see through its
            // CollectionChanged, and is then replaced by a new instance announced at the end.
            Urlaube.Clear();
            
            
            
            // Reads every request without a filter and orders them by start date, latest first.
            var urlaubsantraege = _database.GetUrlaubsantraege(u => true)
                .OrderByDescending(u => u.VonDatum) //Nach vonDatum sortieren absteigend
                .Select(ua => new UrlaubsantragGuiItem(ua.Id, ua.VonDatum, ua.BisDatum, ua.Tagesbewertung, ua.Antragsdatum, ua.Antragstatus, ua.AntragstellerId, ua.BemerkungAntragsteller, ua.BemerkungGenehmiger, ua.GenehmigerVollerName, ua.Vertretung, ua.LetzteAenderungZeitpunkt))
                .ToList();

            _logger.Trace(GetType(), $"UrlaubViewModel.DatenNeuLaden(), {urlaubsantraege.Count} Urlaubsanträge");

            Urlaube = new ObservableCollection<UrlaubsantragGuiItem>(urlaubsantraege);

            OnPropertyChanged("Urlaube");
        }

        /// <summary>
        /// No CallerMemberName here, so every caller must pass the property name.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A new request starts and ends today with status Erfasst; its Id stays Guid.Empty because
        /// the parameterless constructor does not set it.
        /// </summary>
        public void UrlaubsantragErzeugen()
        {
            var now = CommonFunctions.GetNow();
            BearbeiteterUrlaubsantrag = new UrlaubsantragGuiItem()
            {
                VonDatum = now.Date,
                BisDatum = now.Date,
                Antragstatus = EUrlaubsantragstatus.Erfasst
            };
            // The initializer runs the setters, which mark the item as changed, so the flag is
            // cleared afterwards to show an untouched new request.
            BearbeiteterUrlaubsantrag.IsChanged = false; 

        }

        /// <summary>
        /// Copies the stored request into a new item, so edits do not affect the entry shown in
        /// Urlaube until it is saved and reloaded.
        /// </summary>
        public void UrlaubsantragLaden(Guid itemId)
        {
            var urlaubsantrag = _database.GetUrlaubsantraege(u => u.Id == itemId).FirstOrDefault();

            if (urlaubsantrag == null) return;

            BearbeiteterUrlaubsantrag = new UrlaubsantragGuiItem(
                urlaubsantrag.Id,
                urlaubsantrag.VonDatum,
                urlaubsantrag.BisDatum,
                urlaubsantrag.Tagesbewertung,
                urlaubsantrag.Antragsdatum,
                urlaubsantrag.Antragstatus,
                urlaubsantrag.AntragstellerId,
                urlaubsantrag.BemerkungAntragsteller,
                urlaubsantrag.BemerkungGenehmiger,
                urlaubsantrag.GenehmigerVollerName,
                urlaubsantrag.Vertretung,
                urlaubsantrag.LetzteAenderungZeitpunkt);
        }
        


        /// <summary>
        /// Sets status Gestellt whatever the previous status was, then fills applicant, request
        /// date and edit time before storing, and only then triggers the transfer check.
        /// </summary>
        public void UrlaubsantragSpeichernOderAendern()
        {
            var now = CommonFunctions.GetNow();
            BearbeiteterUrlaubsantrag.Antragstatus = EUrlaubsantragstatus.Gestellt;

            BearbeiteterUrlaubsantrag.AntragstellerId = MitarbeiterService.GetMitarbeiterId(_konfig, _database);
            BearbeiteterUrlaubsantrag.Antragsdatum = now.Date;
            BearbeiteterUrlaubsantrag.LetzterBearbeitungszeitpunkt = now.ToInstant();
            BearbeitetenUrlaubsantragAbspeichern();
            _datenuebertragungViewModel.PruefeUebertragung(Apps.Common.Models.EGrund.Urlaubsantrag);
        }


        /// <summary>
        /// The item's Id is passed to CreateOrGetUrlaubsantrag; the reload afterwards makes Urlaube
        /// show the stored state.
        /// </summary>
        private void BearbeitetenUrlaubsantragAbspeichern()
        {
            var urlaubsantrag = _database.CreateOrGetUrlaubsantrag(
                BearbeiteterUrlaubsantrag.Id,
                BearbeiteterUrlaubsantrag.Antragstatus,
                BearbeiteterUrlaubsantrag.AntragstellerId,
                BearbeiteterUrlaubsantrag.Antragsdatum,
                BearbeiteterUrlaubsantrag.BemerkungAntragsteller,
                BearbeiteterUrlaubsantrag.BemerkungGenehmiger,
                BearbeiteterUrlaubsantrag.GenehmigerVollerName,
                BearbeiteterUrlaubsantrag.Vertretung, 
                BearbeiteterUrlaubsantrag.VonDatum,
                BearbeiteterUrlaubsantrag.BisDatum,
                BearbeiteterUrlaubsantrag.Tagesbewertung,
                BearbeiteterUrlaubsantrag.LetzterBearbeitungszeitpunkt);

            _database.StoreUrlaubsantrag(urlaubsantrag);
            
            DatenNeuLaden();
        }

        /// <summary>
        /// Deletes by id without changing status and without a transfer check.
        /// </summary>
        public void UrlaubsantragLoeschen()
        {
            _database.DeleteUrlaubsantraege(new List<Guid>() {BearbeiteterUrlaubsantrag.Id});
            DatenNeuLaden();
        }

        /// <summary>
        /// Maps Gestellt to Storniert and Genehmigt to GenehmigtStorniert; any other status returns
        /// before the timestamp is set, so nothing is stored and no transfer is checked.
        /// </summary>
        public void UrlaubsantragStornieren()
        {
            if (BearbeiteterUrlaubsantrag.Antragstatus == EUrlaubsantragstatus.Gestellt)
            {
                BearbeiteterUrlaubsantrag.Antragstatus = EUrlaubsantragstatus.Storniert;
            } else if (BearbeiteterUrlaubsantrag.Antragstatus == EUrlaubsantragstatus.Genehmigt)
            {
                BearbeiteterUrlaubsantrag.Antragstatus = EUrlaubsantragstatus.GenehmigtStorniert;
            }
            else
            {
                //soll nicht vorkommen, da vor anzeigen/zulassen dieser Funktion bereits überprüft wird, dass der Antragstatus die richtigen Werte hat!
                return;
            }

            var now = CommonFunctions.GetNow();
            BearbeiteterUrlaubsantrag.LetzterBearbeitungszeitpunkt = now.ToInstant();

            BearbeitetenUrlaubsantragAbspeichern();

            _datenuebertragungViewModel.PruefeUebertragung(Apps.Common.Models.EGrund.Urlaubsantrag);
        }

    }
}
