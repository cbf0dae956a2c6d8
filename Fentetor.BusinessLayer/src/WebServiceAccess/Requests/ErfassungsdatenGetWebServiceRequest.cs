/*
 * Downloads movement data in a single GET. Each optional NeuerAls instant narrows one category
 * through its own query parameter. The JSON reply fills four received collections plus the
 * server's retrieval time. The query values are rebuilt on every read, so the filters must be set
 * before the handler builds the URI.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
	using Fentetor.BusinessLayer.WebServiceAccess.Items;
	using NodaTime;
	using NodaTime.Serialization.JsonNet;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System.Collections.Generic;

	public class ErfassungsdatenGetWebServiceRequest : WebServiceRequestBase
	{
		public IReadOnlyCollection<HandauftraegeWebServiceItem> HandauftraegeEmpfangen;
		public IReadOnlyCollection<UrlaubsantragWebServiceItem> UrlaubsantraegeEmpfangen;
		public IReadOnlyCollection<ZeitbuchungsgruppeWebServiceItem> ZeitbuchungsgruppenEmpfangen;
		public IReadOnlyCollection<ZeitbuchungWebServiceItem> ZeitbuchungenEmpfangen;

		public Instant? HandauftraegeNeuerAls { get; set; }
		public Instant? UrlaubsantraegeNeuerAls { get; set; }
		public Instant? ZeitbuchungenNeuerAls { get; set; }
		public Instant? ZeitbuchungsgruppenNeuerAls { get; set; }

		/// <summary>
		/// Set only in DecodeJsonResponse; until a reply with content has been decoded it keeps the
		/// default Instant, which is the Unix epoch.
		/// </summary>
		public Instant Abrufzeitpunkt { get; private set; }

		public override string UriPath => "/App2Services/bewegungsdaten";
		public override ERequestMethod Method => ERequestMethod.GET;
		public override string ContentType => ContentTypeJson;

		public override Dictionary<string, string> AdditionalQueryStringCollection
		{
			get
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				// Each filter is sent only when set, as Unix milliseconds; an instant one second
				// after the epoch becomes 1000. Filters that are not set are left out rather than
				// sent as zero.
				if (HandauftraegeNeuerAls.HasValue)
				{
					dictionary.Add("handauftraegeNeuerAls", HandauftraegeNeuerAls.Value.ToUnixTimeMilliseconds().ToString());
				}

				if (UrlaubsantraegeNeuerAls.HasValue)
				{
					dictionary.Add("urlaubsantraegeNeuerAls", UrlaubsantraegeNeuerAls.Value.ToUnixTimeMilliseconds().ToString());
				}

				if (ZeitbuchungenNeuerAls.HasValue)
				{
					dictionary.Add("zeitbuchungenNeuerAls", ZeitbuchungenNeuerAls.Value.ToUnixTimeMilliseconds().ToString());
				}

				if (ZeitbuchungsgruppenNeuerAls.HasValue)
				{
					dictionary.Add("zeitbuchungsgruppenNeuerAls", ZeitbuchungsgruppenNeuerAls.Value.ToUnixTimeMilliseconds().ToString());
				}

				return dictionary;
			}
		}

		public override void DecodeJsonResponse(string content)
		{
			JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
			jsonSettings.ConfigureForNodaTime(DateTimeZoneProviders.Tzdb);

			JObject jObjectInRequestResponse = JObject.Parse(content);
			Erfassungsdaten erfassungsdaten = jObjectInRequestResponse.ToObject<Erfassungsdaten>();
			// The server sends this time as Unix milliseconds, and it is turned back into an
			// Instant here.
			Abrufzeitpunkt = Instant.FromUnixTimeMilliseconds(erfassungsdaten.Abrufzeitpunkt);
			HandauftraegeEmpfangen = erfassungsdaten.Handauftraege;
			UrlaubsantraegeEmpfangen = erfassungsdaten.Urlaubsantraege;
			ZeitbuchungsgruppenEmpfangen = erfassungsdaten.Zeitbuchungsgruppen;
			ZeitbuchungenEmpfangen = erfassungsdaten.Zeitbuchungen;
		}
	}
}
