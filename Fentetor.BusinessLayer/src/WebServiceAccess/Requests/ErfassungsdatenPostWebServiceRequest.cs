/*
 * Uploads hand orders, booking groups, bookings, leave requests and overnight bookings as one
 * compact JSON POST. It uses the same path that the GET variant reads from, and the reply body is
 * ignored.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
	using Fentetor.BusinessLayer.WebServiceAccess.Items;
	using Newtonsoft.Json;
	using NodaTime;
	using NodaTime.Serialization.JsonNet;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Threading.Tasks;

	public class ErfassungsdatenPostWebServiceRequest : WebServiceRequestBase
	{
		public IReadOnlyCollection<HandauftraegeWebServiceItem> HandauftraegeGesendet;
		public IReadOnlyCollection<ZeitbuchungsgruppeWebServiceItem> ZeitbuchungsgruppenGesendet;
		public IReadOnlyCollection<ZeitbuchungWebServiceItem> ZeitbuchungenGesendet;
		public IReadOnlyCollection<UrlaubsantragWebServiceItem> UrlaubsantraegeGesendet;
		public IReadOnlyCollection<UebernachtungsbuchungWebServiceItem> UebernachtungsbuchungenGesendet;
		public Instant Abgleichzeitpunkt { get; set; }

		public override string UriPath => "/App2Services/bewegungsdaten";
		public override string ContentType => ContentTypeJson;
		public override ERequestMethod Method => ERequestMethod.POST;

		public override async Task SerializeRequestIntoStreamAsync(Stream stream)
		{
			Erfassungsdaten erfassungsdaten = new Erfassungsdaten
			{
				Handauftraege = HandauftraegeGesendet,
				Zeitbuchungsgruppen = ZeitbuchungsgruppenGesendet,
				Zeitbuchungen = ZeitbuchungenGesendet,
				Urlaubsantraege = UrlaubsantraegeGesendet,
				Uebernachtungsbuchungen = UebernachtungsbuchungenGesendet,
			};

			// Registers NodaTime converters using Tzdb, so time values inside the items are
			// serialized through them.
			JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
			jsonSettings.ConfigureForNodaTime(DateTimeZoneProviders.Tzdb);

			// UTF8 ohne "BOM"
			using (StreamWriter sw = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
			using (JsonTextWriter jtw = new JsonTextWriter(sw) { Formatting = Formatting.None })
			{
				JsonSerializer serializer = JsonSerializer.Create(jsonSettings);
				serializer.Serialize(jtw, erfassungsdaten);
				// Flushing the JSON writer also flushes the StreamWriter beneath it, so all the
				// text reaches the stream before disposal.
				await jtw.FlushAsync();
			}
		}

		public override void DecodeJsonResponse(string content)
		{
		}
	}
}
