/*
 * Wraps a DatenuebertragungService and turns its transfer events into bindable Status, Fortschritt
 * and SyncText values for the UI. Callers add a reason to the service's queue through
 * PruefeUebertragung, which also asks the service to process it. Each progress event is handled on
 * the main thread. When an event reports completion, the head of the queue is removed and the next
 * queued transfer is started, or a toast announces the end if the queue is empty. Every event is
 * then forwarded to subscribers of this view model's own AppDataTransfer event.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Fentetor.App2.Services;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;
using Xamarin.Forms;
using Logger = Fentetor.Apps.Common.Logging.Logger;

namespace Fentetor.App2.ViewModels
{
    public class DatenuebertragungViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when an action on a download queue happens
        /// </summary>
        public event EventHandler<AppDataTransferEventArgs>? AppDataTransfer;
        public event PropertyChangedEventHandler? PropertyChanged;

        private readonly Logger _logger;
        private readonly DatenuebertragungService _dueService;
        private string? _syncText;
        private double _fortschritt;
        private string? _status;

        /// <summary>
        /// PropertyChanged is raised only when the new text differs ordinally from the stored one.
        /// </summary>
        public string? SyncText
        {
            get => _syncText;
            set
            {
                if (!value!.Equals(_syncText, StringComparison.Ordinal))
                {
                    _syncText = value;
                    OnPropertyChanged();
                }
            }
        }

        public double Fortschritt
        {
            get => _fortschritt;
            set
            {
                // A change is reported only when the difference exceeds 0.0001, so near-identical
                // fractions from repeated events cause no UI update.
                if (Math.Abs(value - _fortschritt) > 0.0001)
                {
                    _fortschritt = value;
                    OnPropertyChanged();
                }
            }
        }

        public string? Status
        {
            get => _status;
            set
            {
                if (!value!.Equals(_status, StringComparison.Ordinal))
                {
                    _status = value;
                    OnPropertyChanged();
                }
            }
        }

        public DatenuebertragungViewModel(IApp app, DatenuebertragungService.ErrorHandler errorHandler, Logger logger)
        {
            _logger = logger;
            _dueService = new DatenuebertragungService(app, _logger, errorHandler);
            _dueService.AppDataTransfer += ViewModelAppDataTransfer;
        }

        protected virtual void ViewModelAppDataTransfer(object sender, AppDataTransferEventArgs e)
        {
            // The event can arrive on a background thread; all property changes and the forwarded
            // event run on the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Status = e.Message;
                // The step is converted to double first, so the division is not done in integers.
                // For example, step 3 of 12 gives 0.25, where integer division would give 0.
                Fortschritt = (double)e.Schritt / e.MaxSchritte;

                if(e.Fertig)
                {
                    SyncText = " ";
                    // The finished transfer is taken to be the first queue item. It is removed
                    // before the check, so a non-empty queue afterwards means another reason is
                    // waiting.
                    _dueService.UebertragungQueueItems.RemoveAt(0);
                    if (_dueService.UebertragungQueueItems.Any())
                    {
                        _logger.Info(
                            GetType(),
                            $"Starte weitere Datenübertragung für Grund {_dueService.UebertragungQueueItems.First().Grund}, da die Übertragungsqueue noch nicht leer ist");
                        _dueService.PruefeUebertragungIntern();
                    }
                    else
                    {
                        // The toast is shown only if a popup handler is registered with the
                        // DependencyService.
                        DependencyService.Get<IPopupHandler>()?.ShowActionToast(Apps.Common.Resources.AppResourcesCommon.DatenuebertragungBeendet);
                    }
                }
                else if (e.Schritt == 0)
                {
                    // An unfinished event at step 0 marks a new transfer. It overrides the Status
                    // and Fortschritt values set just above with an empty status and zero
                    // progress.
                    SyncText = Apps.Common.Resources.AppResourcesCommon.DatenuebertragungDatenSynchronisiert;
                    Status = "";
                    Fortschritt = 0;
                    DependencyService.Get<IPopupHandler>()?.ShowActionToast(Apps.Common.Resources.AppResourcesCommon.DatenuebertragungUebertragung);
                }
                AppDataTransfer?.Invoke(this, e);
            });
        }

        private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Prüft die Datenübertragung. Zunächst erfolgt der Aufruf der Datenübertragung und dann wird für weitere Aufrufe der Task in die Queue gestellt.
        /// </summary>
        public void PruefeUebertragung(Apps.Common.Models.EGrund grund)
        {
            // The queue is shared with the event handler, so a reason added while a transfer runs
            // is started once the running transfer reports completion.
            _dueService.UebertragungQueueItems.Add(new Apps.Common.Models.DatenuebertragungQueueItem(grund));

            // Für den ersten Task direkt die Übertragung starten, alle anderen kommen in die Queue.
            _dueService.PruefeUebertragungIntern();
        }

        /// <summary>
        /// Daten neu laden...
        /// </summary>
        public void DatenNeuLaden()
        {
            _dueService.DatenNeuLaden();
        }
    }
}
