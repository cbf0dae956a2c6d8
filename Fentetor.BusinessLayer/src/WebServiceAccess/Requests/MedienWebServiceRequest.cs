/*
 * Uploads media files as a gzip-compressed JSON POST. Just before serialization, each item's file
 * is read from disk and embedded as a base64 data string.
 */
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Newtonsoft.Json;
using NodaTime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
	public class MedienWebServiceRequest : WebServiceRequestBase
	{
		public IReadOnlyCollection<MedienWebServiceItem> Medien;
		public Instant Abgleichzeitpunkt { get; set; }

		public override string UriPath => "/App2Services/medien";
		public override ERequestMethod Method => ERequestMethod.POST;
		public override string ContentType => ContentTypeJson;
		public override bool Compress => true;

		public override async Task SerializeRequestIntoStreamAsync(Stream stream)
		{
			// Request-Body erstellen
			Medienliste medienliste = new Medienliste { Med = Medien };

			// Overwrites Daten on the caller's own items and reads each file whole into memory; a
			// missing file throws and stops the upload. For example, mimetype image/png with the
			// bytes 1,2,3 gives image/png;base64,AQID.
			foreach (MedienWebServiceItem item in medienliste.Med)
			{
				item.Daten = item.Mimetype + ";base64," + Convert.ToBase64String(File.ReadAllBytes(item.Dateipfad));
			}

			// UTF8 ohne "BOM"
			using (StreamWriter sw = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
			using (JsonTextWriter jtw = new JsonTextWriter(sw) { Formatting = Formatting.None })
			{
				// A plain serializer with no NodaTime settings.
				JsonSerializer serializer = new JsonSerializer();
				serializer.Serialize(jtw, medienliste);
				await jtw.FlushAsync();
			}
		}

		public override void DecodeJsonResponse(string content)
		{
		}
	}
}
