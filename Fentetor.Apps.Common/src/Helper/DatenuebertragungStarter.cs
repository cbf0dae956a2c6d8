using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Models;
using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.WebServiceAccess;

namespace Fentetor.Apps.Common.Helper
{
    /// <summary>
    /// Runs a batch of web service requests and reports start, end and errors to the receiver.
    /// </summary>
    public class DatenuebertragungStarter
    {
        /// <summary>
        /// Bearbeitet die per parameter übergebenen Ajax-Requests.
        /// Da diese Methode zur Ausführung per Task.Run vorgesehen ist,
        /// erfolgt die Fortschrittsmeldung über die Receiver-Instanz.
        /// Die Methode kommt im WP als auch im Android zum Einsatz.
        /// </summary>
        /// <param name="datenuebertragungQueueItem"></param>
        /// <param name="receiver"></param>
        /// <param name="handler"></param>
        /// <param name="requests"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static async Task BearbeiteRequestsAsync(DatenuebertragungQueueItem datenuebertragungQueueItem, IDatenuebertragungRunner receiver, WebServiceRequestHandler handler, IReadOnlyCollection<BusinessLayer.WebServiceAccess.Requests.IWebServiceRequest> requests, CancellationToken token)
        {
            receiver.LogFromTask($"Datenübertragung gestartet für Grund {datenuebertragungQueueItem.Grund}");
            // Marks the queue item as started before the first request is sent.
            datenuebertragungQueueItem.Gestartet = true;

            // The initial event has an empty text and false, which reports a transfer that is
            // still running.
            receiver.OnAppDataTransfer(new AppDataTransferEventArgs(string.Empty, false, 0, 0));

            var timeStart = DateTime.Now;

            try
            {
                await handler.ProcessRequestsAsync(requests, receiver, token);
                // Rounds the elapsed time to whole seconds: 2.5 s becomes 3, 2.4 s becomes 2.
                var seconds = (int)((DateTime.Now - timeStart).TotalSeconds + 0.5);
                var msg = string.Format(AppResourcesCommon.DatenuebertragungFertig, seconds);
                receiver.LogFromTask(msg);
                receiver.OnAppDataTransfer(new AppDataTransferEventArgs(msg, true, 0, 0));
            }
            catch (Exception ex)
            {
                receiver.LogFromTask($"{ex.GetType().Name} in ProcessRequestsAsync(): {ex.Message}");
                receiver.HandleException(ex);
            }
            finally
            {
                // The handler is disposed in every case, so it cannot be used for another batch.
                handler.Dispose();
            }
        }
    }
}
