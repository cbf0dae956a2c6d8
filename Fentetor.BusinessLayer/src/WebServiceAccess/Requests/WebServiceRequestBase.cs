/*
 * Supplies the shared shape of a web service request: subclasses must give the path, HTTP method,
 * content type and response decoding, and may override the defaults for address, mode,
 * compression, device data, extra query values and request body. ResponseCode is set from outside,
 * and ProcessResponse hands the request itself to any subscribers of ProcessResponseEvent.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
	public abstract class WebServiceRequestBase : IWebServiceRequest
	{
		protected const string ContentTypeJson = "application/json";
		protected const string ContentTypeBson = "application/bson";

		public abstract string UriPath { get; }
		public abstract ERequestMethod Method { get; }
		public abstract string ContentType { get; }

		public abstract void DecodeJsonResponse(string content);

		public virtual string Address => null;
		public virtual string Modus => "0";
		public virtual bool Compress => false;
		public virtual int? GeraeteId => null;
		public virtual EGeraetetyp? Geraetetyp => null;
		public virtual Dictionary<string, string> AdditionalQueryStringCollection => null;
		
		public HttpStatusCode ResponseCode { get; set; }

		/// <summary>
		/// Writes no body by default, which suits GET requests.
		/// </summary>
		public virtual async Task SerializeRequestIntoStreamAsync(Stream stream)
		{
			await Task.CompletedTask;
		}

		public void ProcessResponse()
		{
			this.ProcessResponseEvent?.Invoke(this);
		}
		public event ProcessResponseHandler ProcessResponseEvent;
	}
}
