/*
 * Contract for a startable and stoppable transfer task. StartTask gets the queue item, the
 * IDatenuebertragungRunner receiving its reports, the WebServiceRequestHandler, a read-only
 * collection of requests and a Logger.
 */
using System.Collections.Generic;

using Fentetor.Apps.Common.Logging;
using Fentetor.Apps.Common.Models;
using Fentetor.BusinessLayer.WebServiceAccess;
using Fentetor.BusinessLayer.WebServiceAccess.Requests;

namespace Fentetor.Apps.Common.Interfaces.App
{
    public interface IDatenuebertragungTask
    {
        void StartTask(DatenuebertragungQueueItem datenuebertragungQueueItem, IDatenuebertragungRunner rec, WebServiceRequestHandler handler, IReadOnlyCollection<IWebServiceRequest> requests, Logger logger);
        void StopTask();
    }
}
