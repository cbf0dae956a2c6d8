/*
 * Fetches master data in one GET call and unpacks it into one typed collection per data kind. The
 * query names every wanted service in a compact JSON array, together with a neuerAls cutoff and an
 * API version. The reply is a JSON array of objects, and DecodeJsonResponse looks up each data
 * kind by key across those objects and converts the first match. Callers set NeuerAls before the
 * query is built and read the public collections after decoding; a guarded section whose key is
 * missing leaves its collection as it was, which is null on a fresh request.
 */
using NodaTime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Fentetor.BusinessLayer.Functions;
using System.IO;
using NodaTime.Serialization.JsonNet;
using Fentetor.BusinessLayer.Domainmodel;

namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
	public class StammdatenWebServiceRequest : WebServiceRequestBase
	{
		/// <summary>
		/// Filled only by DecodeJsonResponse; each field holds the converted items of one response
		/// key.
		/// </summary>
		public IReadOnlyCollection<FehlzeitWebServiceItem> Fehlzeiten;
		public IReadOnlyCollection<AuftragsordnerWebServiceItem> Auftragsordner;
		public IReadOnlyCollection<AuftraegeWebServiceItem> Auftraege;
		public IReadOnlyCollection<LeistungWebServiceItem> Leistungen;
		public IReadOnlyCollection<ArbeitsplanWebServiceItem> Arbeitsplaene;
		public IReadOnlyCollection<MitarbeiterWebServiceItem> Mitarbeiter;
		public IReadOnlyCollection<GruppenfuehrerMitarbeiterWebServiceItem> GruppenfuehrerMitarbeiter;
		public IReadOnlyCollection<KonfigurationWebServiceItem> Konfigurationen;
		public IReadOnlyCollection<SaldolisteWebServiceItem> Saldolisten;
		public IReadOnlyCollection<TextbausteinWebServiceItem> Textbausteine;
		public IReadOnlyCollection<UebernachtungsartWebServiceItem> Uebernachtungsarten;
		public IReadOnlyCollection<MaterialWebServiceItem> Materialien;
		public IReadOnlyCollection<MaterialGeloeschtWebServiceItem> MaterialienGeloescht;
		public IReadOnlyCollection<MaterialgruppeWebServiceItem> Materialgruppen;
		public IReadOnlyCollection<EinheitWebServiceItem> Einheiten;
		public IReadOnlyCollection<TerminartWebServiceItem> Terminarten;
		public IReadOnlyCollection<TerminlisteWebServiceItem> Terminliste;
		public IReadOnlyCollection<TermineGeloeschtWebServiceItem> TermineGeloescht;

		public Instant? NeuerAls { get; set; }
		public Instant Abgleichzeitpunkt { get; set; }

		public override string UriPath => "/App2Services/stammdaten";
		public override ERequestMethod Method => ERequestMethod.GET;

		public override string ContentType => ContentTypeJson;

		public override Dictionary<string, string> AdditionalQueryStringCollection
		{
			get
			{
				// One object per requested service, sent in this order; only mitarbeiter carries
				// extra flags (getAll true, nurKolonne false).
				var services = new JArray
				{
					new JObject
					{
						{"servicename", new JValue("konfigurationen")},
					},
					new JObject
					{
						{"servicename", new JValue("mitarbeiter")},
						{"getAll", new JValue(true) },
						{"nurKolonne", new JValue(false) },
					},
					new JObject
					{
						{"servicename", new JValue("gruppenfuehrerMitarbeiter")},
					},
					new JObject
					{
						{"servicename", new JValue("auftragsordner")},
					},
					new JObject
					{
						{"servicename", new JValue("auftraege")}
					},
					new JObject
					{
						{"servicename", new JValue("leistungen")},
					},
					new JObject
					{
						{"servicename", new JValue("arbeitsplaene")},
					},
					new JObject
					{
						{"servicename", new JValue("fehlzeiten")},
					},
					new JObject
					{
						{"servicename", new JValue("saldolisten")},
					},
					new JObject
					{
						{"servicename", new JValue("textbausteine")}
					},
					new JObject
					{
						{"servicename", new JValue("uebernachtungsarten")}
					},
					new JObject
					{
						{"servicename", new JValue("materialstamm")}
					},
					new JObject
					{
						{"servicename", new JValue("terminarten")}
					},
					new JObject
					{
						{"servicename", new JValue("terminliste")}
					},
				};
				// Formatting.None yields a single-line string such as
				// [{"servicename":"konfigurationen"},...] for use as one query value.
				string servicesstring = services.ToString(Formatting.None);

				// Used unchanged when no cutoff is set; otherwise replaced by the cutoff in Unix
				// milliseconds, so an Instant one second after the epoch gives "1000".
				string neuerals = "1516116591";
				if (NeuerAls.HasValue)
				{
					neuerals = NeuerAls.Value.ToUnixTimeMilliseconds().ToString();
				}
				return new Dictionary<string, string>
				{
					{"services", servicesstring},
					{"neuerAls", neuerals},
					{"apiVersion", "1"},
				};
			}
		}

		public override void DecodeJsonResponse(string content)
		{
			// DateParseHandling.None keeps date-like strings as plain string tokens, so they are
			// converted only by ToObject according to each item property's type instead of being
			// parsed to DateTime while loading.
			var fromJSON = JArray.Load(new JsonTextReader(new StringReader(content)) { DateParseHandling = DateParseHandling.None });

			// Children() yields the array's objects, and the key indexer returns that key's value
			// from each object that has it, skipping the rest; for
			// [{"auftragsordner":[...]},{"auftraege":[...]}] the auftraege lookup yields the
			// second object's array. First() throws InvalidOperationException when no object has
			// the key, so auftragsordner, leistungen, arbeitsplaene, mitarbeiter and
			// konfigurationen must be present.
			Auftragsordner = fromJSON.Children()["auftragsordner"].First().ToObject<List<AuftragsordnerWebServiceItem>>();
			// FirstOrDefault makes auftraege optional: when it is missing, Auftraege is set to
			// null rather than left unchanged.
			Auftraege = fromJSON.Children()["auftraege"].FirstOrDefault()?.ToObject<List<AuftraegeWebServiceItem>>();
			Leistungen = fromJSON.Children()["leistungen"].First().ToObject<List<LeistungWebServiceItem>>();
			Arbeitsplaene = fromJSON.Children()["arbeitsplaene"].First().ToObject<List<ArbeitsplanWebServiceItem>>();
			Mitarbeiter = fromJSON.Children()["mitarbeiter"].First().ToObject<List<MitarbeiterWebServiceItem>>();
			Konfigurationen = fromJSON.Children()["konfigurationen"].First().ToObject<List<KonfigurationWebServiceItem>>();
			var gruppenfuehrerMitarbeiterChilds = fromJSON.Children()["gruppenfuehrerMitarbeiter"];
			// Any() is false when no object carries the key, in which case the field is left
			// untouched.
			if (gruppenfuehrerMitarbeiterChilds != null && gruppenfuehrerMitarbeiterChilds.Any())
			{
				GruppenfuehrerMitarbeiter = gruppenfuehrerMitarbeiterChilds.First().ToObject<List<GruppenfuehrerMitarbeiterWebServiceItem>>();
			}
			var fehlzeitenChilds = fromJSON.Children()["fehlzeiten"];
			if (fehlzeitenChilds != null && fehlzeitenChilds.Any())
			{
				Fehlzeiten = fehlzeitenChilds.First().ToObject<List<FehlzeitWebServiceItem>>();
			}
			var saldolistenChilds = fromJSON.Children()["saldolisten"];
			if (saldolistenChilds != null && saldolistenChilds.Any())
			{
				Saldolisten = saldolistenChilds.First().ToObject<List<SaldolisteWebServiceItem>>();
			}
			var textbausteinChilds = fromJSON.Children()["textbausteine"];
			if (textbausteinChilds != null && textbausteinChilds.Any())
			{
				// From here on the target type is the interface itself, so Json.NET chooses which
				// concrete collection to create.
				Textbausteine = textbausteinChilds.First().ToObject<IReadOnlyCollection<TextbausteinWebServiceItem>>();
			}
			var uebernachtungsartenChilds = fromJSON.Children()["uebernachtungsarten"];
			if (uebernachtungsartenChilds != null && uebernachtungsartenChilds.Any())
			{
				Uebernachtungsarten = uebernachtungsartenChilds.First().ToObject<IReadOnlyCollection<UebernachtungsartWebServiceItem>>();
			}
			// materialien, materialienGeloescht, materialgruppen and einheiten are read as
			// separate keys although the request names only a materialstamm service; each of them
			// is optional.
			var materialienChilds = fromJSON.Children()["materialien"];
			if (materialienChilds != null && materialienChilds.Any())
			{
				Materialien = materialienChilds.First().ToObject<IReadOnlyCollection<MaterialWebServiceItem>>();
			}
			var materialienGeloeschtChilds = fromJSON.Children()["materialienGeloescht"];
			if (materialienGeloeschtChilds != null && materialienGeloeschtChilds.Any())
			{
				MaterialienGeloescht = materialienGeloeschtChilds.First().ToObject<IReadOnlyCollection<MaterialGeloeschtWebServiceItem>>();
			}
			var materialgruppenChilds = fromJSON.Children()["materialgruppen"];
			if (materialgruppenChilds != null && materialgruppenChilds.Any())
			{
				Materialgruppen = materialgruppenChilds.First().ToObject<IReadOnlyCollection<MaterialgruppeWebServiceItem>>();
			}
			var einheitenChilds = fromJSON.Children()["einheiten"];
			if (einheitenChilds != null && einheitenChilds.Any())
			{
				Einheiten = einheitenChilds.First().ToObject<IReadOnlyCollection<EinheitWebServiceItem>>();
			}
			var terminartenChilds = fromJSON.Children()["terminarten"];
			if (terminartenChilds != null && terminartenChilds.Any())
			{
				Terminarten = terminartenChilds.First().ToObject<IReadOnlyCollection<TerminartWebServiceItem>>();
			}
			var terminlisteChilds = fromJSON.Children()["terminliste"];
			if (terminlisteChilds != null && terminlisteChilds.Any())
			{
				Terminliste = terminlisteChilds.First().ToObject<IReadOnlyCollection<TerminlisteWebServiceItem>>();
			}
			// termineGeloescht is read although no service of that name is requested; like the
			// other guarded sections it may be absent.
			var termineGeloeschtChilds = fromJSON.Children()["termineGeloescht"];
			if (termineGeloeschtChilds != null && termineGeloeschtChilds.Any())
			{
				TermineGeloescht = termineGeloeschtChilds.First().ToObject<IReadOnlyCollection<TermineGeloeschtWebServiceItem>>();
			}
		}
	}
}
