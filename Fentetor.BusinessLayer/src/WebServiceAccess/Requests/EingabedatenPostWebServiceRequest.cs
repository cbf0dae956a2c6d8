/*
 * Sends forms and material bookings together as one BSON POST body, written with NodaTime-aware
 * serializer settings. The server's reply body is ignored.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
	using Fentetor.BusinessLayer.WebServiceAccess.Items;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Bson;
	using NodaTime;
	using NodaTime.Serialization.JsonNet;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Threading.Tasks;

	public class EingabedatenPostWebServiceRequest : WebServiceRequestBase
	{
		public IReadOnlyCollection<FormularWebServiceItem> FormulareGesendet;
		public IReadOnlyCollection<MaterialbuchungWebServiceItem> MaterialbuchungenGesendet;
		public Instant Abgleichzeitpunkt { get; set; }
		public override string UriPath => "/App2Services/eingabedaten";
		public override ERequestMethod Method => ERequestMethod.POST;
		public override string ContentType => ContentTypeBson;

		public override async Task SerializeRequestIntoStreamAsync(Stream stream)
		{
			// Request-Body erstellen
			Eingabedaten eingabedaten = new Eingabedaten
			{
				Formulare = FormulareGesendet,
				Materialbuchungen = MaterialbuchungenGesendet,
			};

			// Registers NodaTime converters using the Tzdb zone provider, so time values inside
			// the items are written through them rather than by default object serialization.
			JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
			jsonSettings.ConfigureForNodaTime(DateTimeZoneProviders.Tzdb);

			// leaveOpen is true so that disposing the writers leaves the caller's stream open; the
			// request handler rewinds that stream and sends it afterwards.
			using (BinaryWriter bw = new BinaryWriter(stream, new UTF8Encoding(false), true))
			using (BsonDataWriter writer = new BsonDataWriter(bw))
			{
				JsonSerializer serializer = JsonSerializer.Create(jsonSettings);
				serializer.Serialize(writer, eingabedaten);
				// Pushes buffered BSON into the stream before the using blocks end.
				await writer.FlushAsync();
			}
		}

		public override void DecodeJsonResponse(string content)
		{
		}
	}
}
