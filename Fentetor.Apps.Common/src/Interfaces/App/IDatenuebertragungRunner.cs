/*
 * The receiver that a transfer task reports to. Besides IProgress<ProgressReport>, it takes
 * transfer events, log lines, exceptions and the stop notice.
 */
using System;

using Fentetor.Apps.Common.ViewModels;
using Fentetor.BusinessLayer.WebServiceAccess;

namespace Fentetor.Apps.Common.Interfaces.App
{
    public interface IDatenuebertragungRunner : IProgress<ProgressReport>
    {
        void OnAppDataTransfer(AppDataTransferEventArgs e);
        void LogFromTask(string msg);
        void HandleException(Exception ex);
        void OnTaskStopped();
    }
}
