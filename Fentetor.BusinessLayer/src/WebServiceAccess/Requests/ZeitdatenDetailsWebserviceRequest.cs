/*
 * Requests the time bookings for one MitarbeiterId and a date range via GET, sending the id and
 * both dates as query values. It reads the bookings from the zeitdatenDetails property of the JSON
 * reply into ZeitdatenDetails.
 */
using Fentetor.BusinessLayer.Functions;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Newtonsoft.Json.Linq;
using NodaTime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
	public class ZeitdatenDetailsWebserviceRequest : WebServiceRequestBase
	{
		public IReadOnlyCollection<ZeitbuchungWebServiceItem> ZeitdatenDetails;

		public LocalDate VonDatum { get; set; }
		public LocalDate BisDatum { get; set; }
		public int MitarbeiterId { get; set; }

		public override string UriPath => "/App2Services/zeitdaten";
		public override ERequestMethod Method => ERequestMethod.GET;

		public override string ContentType => ContentTypeJson;

		public override Dictionary<string, string> AdditionalQueryStringCollection
		{
			get
			{
				// MitarbeiterId is rendered with ToString, the two dates through
				// CommonFunctions.DateForRequest.
				return new Dictionary<string, string>
				{
					{"mitarbeiterId", MitarbeiterId.ToString()},
					{"vonDatum", CommonFunctions.DateForRequest(VonDatum)},
					{"bisDatum", CommonFunctions.DateForRequest(BisDatum)},
				};
			}
		}
		public override async Task SerializeRequestIntoStreamAsync(Stream stream)
		{
			await Task.CompletedTask;
		}
		public override void DecodeJsonResponse(string content)
		{
			var fromJSON = JObject.Parse(content);

			// If the reply lacks zeitdatenDetails, the indexer returns null and the ToObject call
			// throws NullReferenceException.
			ZeitdatenDetails = fromJSON["zeitdatenDetails"].ToObject<List<ZeitbuchungWebServiceItem>>();
		}
	}
}
