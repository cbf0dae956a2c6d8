/*
 * Carries the status, reason phrase, headers and request and response text of an HTTP failure. The
 * handler throws it for every status other than 200, 204, 304 and 401.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess
{
	public class WebServiceAccessException : System.Exception
	{
		public readonly System.Net.HttpStatusCode StatusCode;
		public readonly string ReasonPhrase;
		public readonly string RequestContent;
		public readonly string Headers;
		public readonly string ResponseContent;

		/// <summary>
		/// Only the status and the reason appear in the message, for example StatusCode = NotFound,
		/// ReasonPhrase = 'Not Found'.
		/// </summary>
		public override string Message => $"StatusCode = {StatusCode}, ReasonPhrase = '{ReasonPhrase}'";

		public WebServiceAccessException(System.Net.HttpStatusCode statusCode, string reasonPhrase, string requestContent, string headers, string responseContent)
		{
			StatusCode = statusCode;
			ReasonPhrase = reasonPhrase;
			RequestContent = requestContent;
			Headers = headers;
			ResponseContent = responseContent;
		}
	}
}
