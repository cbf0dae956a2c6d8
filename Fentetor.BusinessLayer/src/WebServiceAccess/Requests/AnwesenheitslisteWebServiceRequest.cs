/*
 * Fetches the attendance list with a GET request. The day count goes into the query string, no
 * body is written, and the reply's anwesenheitsliste array is read into a list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Newtonsoft.Json.Linq;

namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
	public class AnwesenheitslisteWebServiceRequest : WebServiceRequestBase
	{
		public IReadOnlyCollection<AnwesenheitslisteWebServiceItem> Anwesenheitsliste;
		public int TageZurueck { get; set; }
		public override string UriPath => "/App2Services/anwesenheitsliste";
		public override ERequestMethod Method => ERequestMethod.GET;
		public override string ContentType => ContentTypeJson;

		/// <summary>
		/// Built anew on each read, so it holds TageZurueck as it stands when the URI is built; for
		/// example, 7 adds tageZurueck=7.
		/// </summary>
		public override Dictionary<string, string> AdditionalQueryStringCollection => new Dictionary<string, string>()
		{
			["tageZurueck"] = TageZurueck.ToString()
		};

		public override async Task SerializeRequestIntoStreamAsync(Stream stream)
		{
			await Task.CompletedTask;
		}

		public override void DecodeJsonResponse(string content)
		{
			JObject jObjectInRequestResponse = JObject.Parse(content);
			// A reply without this key gives a null token, and calling ToObject on it throws
			// instead of producing an empty list.
			Anwesenheitsliste = jObjectInRequestResponse["anwesenheitsliste"].ToObject<List<AnwesenheitslisteWebServiceItem>>();
		}
	}
}
