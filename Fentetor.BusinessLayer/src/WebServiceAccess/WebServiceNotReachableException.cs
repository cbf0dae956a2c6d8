/*
 * A message-only exception that the URL lookup throws when its reply is not JSON.
 */
using System;

namespace Fentetor.BusinessLayer.WebServiceAccess
{
	public class WebServiceNotReachableException : Exception
	{
		public WebServiceNotReachableException(string message)
			: base(message)
		{

		}
	}
}
