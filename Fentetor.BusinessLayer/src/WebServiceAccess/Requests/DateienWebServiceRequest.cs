/*
 * Fetches the file list by GET, optionally narrowed by NeuerAls, and stores the parsed dateien
 * array in Dateien. No request body is written.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
	using Fentetor.BusinessLayer.WebServiceAccess.Items;
	using Newtonsoft.Json.Linq;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading.Tasks;

	public class DateienWebServiceRequest : WebServiceRequestBase
	{
		public IReadOnlyCollection<DateiWebServiceItem> Dateien;
		public long? NeuerAls { get; set; }
		public override string UriPath => "/App2Services/dateien";
		public override ERequestMethod Method => ERequestMethod.GET;
		public override string ContentType => ContentTypeJson;

		public override Dictionary<string, string> AdditionalQueryStringCollection
		{
			get
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				// When NeuerAls is null the parameter is left out, so the server gets no filter; a
				// value of 5 is sent as neuerAls=5.
				if (NeuerAls.HasValue)
				{
					dictionary.Add("neuerAls", NeuerAls.ToString());
				}

				return dictionary;
			}
		}

		public override async Task SerializeRequestIntoStreamAsync(Stream stream)
		{
			await Task.CompletedTask;
		}

		public override void DecodeJsonResponse(string content)
		{
			JObject jObject = JObject.Parse(content);
			Dateien = jObject["dateien"].ToObject<List<DateiWebServiceItem>>();
		}
	}
}
