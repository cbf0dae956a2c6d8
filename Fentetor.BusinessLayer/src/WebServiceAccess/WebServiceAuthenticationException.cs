/*
 * Thrown with a numeric code; the request handler raises code 3 on HTTP 401.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess
{
	public class WebServiceAuthenticationException : System.Exception
	{
		public readonly int Code;

		public WebServiceAuthenticationException(int code, string message)
			: base(message)
		{
			Code = code;
		}
	}
}
