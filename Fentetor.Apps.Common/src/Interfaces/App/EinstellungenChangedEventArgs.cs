/*
 * Event data that carries only a text message about changed settings.
 */
namespace Fentetor.Apps.Common.Interfaces.App
{
	public class EinstellungenChangedEventArgs: System.EventArgs
	{
		public string Message;

		public EinstellungenChangedEventArgs(string message)
		{
			Message = message;
		}
	}
}
