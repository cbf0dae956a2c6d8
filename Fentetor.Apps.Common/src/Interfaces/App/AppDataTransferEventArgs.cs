/*
 * Event data for reporting data-transfer progress: a message, a done flag, and the current and
 * maximum step.
 */
using System;

namespace Fentetor.Apps.Common.Interfaces.App
{
	public class AppDataTransferEventArgs : EventArgs
	{
		public string   Message;
		public bool     Fertig;
		public int      Schritt;
		public int      MaxSchritte;

		public AppDataTransferEventArgs(string message, bool fertig, int schritt, int maxSchritte)
		{
			Message       = message;
			Fertig        = fertig;
			Schritt       = schritt;
			MaxSchritte   = maxSchritte;
		}
	}
}
