/*
 * A message-only exception that the URL lookup throws for an unknown company ID.
 */
using System;

namespace Fentetor.BusinessLayer.WebServiceAccess
{
	public class WebServiceFirmaUnbekanntException : Exception
	{
		public WebServiceFirmaUnbekanntException(string message)
			: base(message)
		{

		}
	}
}
