// In-memory store of the server replacement: keeps what the app posts and derives bewegungsdaten, attendance and time data from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Fentetor.Server
{
	public class Speicher
	{
		private readonly object _sperre = new object();
		private readonly JObject _stammdaten;
		private readonly JArray _formulare = new JArray();
		private readonly JArray _materialbuchungen = new JArray();
		private readonly JArray _handauftraege = new JArray();
		private readonly JArray _urlaubsantraege = new JArray();
		private readonly JArray _uebernachtungsbuchungen = new JArray();
		private readonly JArray _zeitbuchungsgruppen = new JArray();
		private readonly JArray _zeitbuchungen = new JArray();
		private readonly JArray _medien = new JArray();

		public Speicher(JObject stammdaten)
		{
			_stammdaten = stammdaten;
		}

		public static long Jetzt => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		/// <summary>
		/// POST eingabedaten: forms and material bookings, replaced by uuid when sent again.
		/// </summary>
		public void NimmEingabedaten(JObject eingabedaten)
		{
			lock (_sperre)
			{
				Ersetze(_formulare, eingabedaten["formulare"], "uuid");
				Ersetze(_materialbuchungen, eingabedaten["materialbuchungen"], "uuid");
			}
		}

		/// <summary>
		/// POST bewegungsdaten. Manual orders are taken over (syncstatusId 2), leave requests keep the state the app sent
		/// and get the server's sync time; bookings inside groups are kept in the flat booking list as well.
		/// </summary>
		public void NimmErfassungsdaten(JObject erfassungsdaten)
		{
			lock (_sperre)
			{
				long jetzt = Jetzt;
				Ersetze(_handauftraege, erfassungsdaten["handauftraege"], "uuid", ha =>
				{
					ha["syncstatusId"] = 2;
					ha["letzteAenderung"] = jetzt;
				});
				Ersetze(_urlaubsantraege, erfassungsdaten["urlaubsantraege"], "uuid", ua => ua["abgleichszeitpunkt"] = jetzt);
				Ersetze(_uebernachtungsbuchungen, erfassungsdaten["uebernachtungsbuchungen"], "uuid");
				Ersetze(_zeitbuchungen, erfassungsdaten["zeitbuchungen"], "uuid");
				Ersetze(_zeitbuchungsgruppen, erfassungsdaten["zeitbuchungsgruppen"], "id");
				foreach (JToken teambuchung in (erfassungsdaten["zeitbuchungsgruppen"] as JArray ?? new JArray()).SelectMany(g => Liste(g["teams"])).SelectMany(t => Liste(t["teambuchungen"])))
				{
					Ersetze(_zeitbuchungen, teambuchung["zeitbuchungen"], "uuid");
				}
			}
		}

		public void NimmMedien(JObject medienliste)
		{
			lock (_sperre)
			{
				foreach (JToken medium in Liste(medienliste["medien"]))
				{
					_medien.Add(medium);
				}
			}
		}

		/// <summary>
		/// GET bewegungsdaten: all manual orders (the app drops its transferred ones and takes this list instead) and the
		/// device user's leave requests that the server received after urlaubsantraegeNeuerAls.
		/// </summary>
		public JObject Bewegungsdaten(int geraeteId, long? urlaubsantraegeNeuerAls)
		{
			lock (_sperre)
			{
				int? mitarbeiterId = (int?)Liste(_stammdaten["mitarbeiter"]).FirstOrDefault(m => (int?)m["app2Id"] == geraeteId)?["id"];
				return new JObject
				{
					["abrufzeitpunkt"] = Jetzt,
					["handauftraege"] = new JArray(_handauftraege),
					["urlaubsantraege"] = new JArray(_urlaubsantraege.Where(ua => (int?)ua["antragstellerId"] == mitarbeiterId
						&& (long)ua["abgleichszeitpunkt"] > (urlaubsantraegeNeuerAls ?? long.MinValue))),
				};
			}
		}

		/// <summary>
		/// GET zeitdaten: the employee's bookings that start on a day from von to bis (local dates), without empty fields.
		/// </summary>
		public JObject Zeitdaten(int mitarbeiterId, DateTime von, DateTime bis)
		{
			lock (_sperre)
			{
				IEnumerable<JObject> buchungen = _zeitbuchungen.OfType<JObject>()
					.Where(zb => (int?)zb["mitarbeiterId"] == mitarbeiterId && Ortszeit(zb, "von").Date >= von.Date && Ortszeit(zb, "von").Date <= bis.Date)
					.OrderBy(zb => (long)zb["vonTimeStamp"])
					.Select(OhneLeereFelder);
				return new JObject { ["zeitdatenDetails"] = new JArray(buchungen) };
			}
		}

		/// <summary>
		/// GET anwesenheitsliste: one entry per employee with a booking that started in the last tageZurueck days, from
		/// the latest one: open -> present (or on a break for a break service) since its start, closed -> absent since its end.
		/// </summary>
		public JObject Anwesenheitsliste(int tageZurueck)
		{
			lock (_sperre)
			{
				long ab = Jetzt - tageZurueck * 86400000L;
				HashSet<int> pausen = Liste(_stammdaten["leistungen"])
					.Where(l => (bool?)l["istStandardpause"] == true || (int?)l["leistungstypId"] == 3)
					.Select(l => (int)l["id"]).ToHashSet();
				var liste = new JArray();
				foreach (IGrouping<int, JObject> gruppe in _zeitbuchungen.OfType<JObject>().Where(zb => (long)zb["vonTimeStamp"] >= ab).GroupBy(zb => (int)zb["mitarbeiterId"]))
				{
					JObject zb = gruppe.OrderBy(z => (long)z["vonTimeStamp"]).Last();
					bool offen = string.IsNullOrEmpty((string)zb["bisTimeStamp"]) && (bool?)zb["istFeierabend"] != true;
					string seite = offen ? "Von" : "Bis";
					string status = !offen ? "<abwesend>" : pausen.Contains((int)zb["leistungsId"]) ? "<pause>" : "<anwesend>";
					var eintrag = new JObject
					{
						["mitarbeiterId"] = gruppe.Key,
						["auftragsbezeichnung"] = (string)zb["auftragsbezeichnung"] ?? (string)zb["handauftragsbezeichnung"],
						["auftragId"] = (int?)zb["auftragsId"] ?? 0,
						["leistungsbezeichnung"] = zb["leistungsbezeichnung"],
						["datum"] = Ortszeit(zb, offen || string.IsNullOrEmpty((string)zb["bisTimeStamp"]) ? "von" : "bis").ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
						["zeitzone"] = zb["vonZeitzone"],
						["anwesenheitsstatus"] = status,
						["posBreite"] = zb["pos" + seite + "Breite"],
						["posLaenge"] = zb["pos" + seite + "Laenge"],
						["posZeitstempel"] = zb["pos" + seite + "Zeitstempel"],
						["posGenauigkeit"] = zb["pos" + seite + "Genauigkeit"],
						["posStatus"] = zb["pos" + seite + "Status"],
					};
					liste.Add(OhneLeereFelder(eintrag));
				}
				return new JObject { ["anwesenheitsliste"] = liste };
			}
		}

		/// <summary>
		/// POST /test/urlaubsantrag: the office decides a leave request; it counts as received anew.
		/// </summary>
		public void EntscheideUrlaubsantrag(string uuid, string antragstatus, string genehmiger, string bemerkung)
		{
			lock (_sperre)
			{
				JToken ua = _urlaubsantraege.First(u => (string)u["uuid"] == uuid);
				ua["antragstatus"] = antragstatus;
				ua["genehmigerVollerName"] = genehmiger;
				ua["bemerkungGenehmiger"] = bemerkung;
				ua["abgleichszeitpunkt"] = Jetzt;
			}
		}

		/// <summary>
		/// Everything posted, for tests (GET /test/gehalten).
		/// </summary>
		public JObject Gehalten()
		{
			lock (_sperre)
			{
				return new JObject
				{
					["formulare"] = new JArray(_formulare),
					["materialbuchungen"] = new JArray(_materialbuchungen),
					["handauftraege"] = new JArray(_handauftraege),
					["urlaubsantraege"] = new JArray(_urlaubsantraege),
					["uebernachtungsbuchungen"] = new JArray(_uebernachtungsbuchungen),
					["zeitbuchungsgruppen"] = new JArray(_zeitbuchungsgruppen),
					["zeitbuchungen"] = new JArray(_zeitbuchungen),
					["medien"] = new JArray(_medien),
				};
			}
		}

		private static IEnumerable<JToken> Liste(JToken token) => token as JArray ?? new JArray();

		private static void Ersetze(JArray liste, JToken neue, string schluessel, Action<JObject> anpassen = null)
		{
			foreach (JObject neu in Liste(neue).OfType<JObject>())
			{
				anpassen?.Invoke(neu);
				JToken alt = liste.FirstOrDefault(o => (string)o[schluessel] == (string)neu[schluessel]);
				if (alt != null)
				{
					alt.Replace(neu.DeepClone());
				}
				else
				{
					liste.Add(neu.DeepClone());
				}
			}
		}

		/// <summary>
		/// Local date and time of a booking's start or end from the app's "dd.MM.yyyy" and "HH:mm:ss" strings.
		/// </summary>
		private static DateTime Ortszeit(JObject zb, string seite)
		{
			return DateTime.ParseExact((string)zb[seite + "DateString"] + " " + (string)zb[seite + "TimeString"], "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Drops null and "" fields: the app parses ids and time stamps that are present (Guid.Parse, long.Parse).
		/// </summary>
		private static JObject OhneLeereFelder(JObject o)
		{
			var kopie = (JObject)o.DeepClone();
			foreach (JProperty p in kopie.Properties().Where(p => p.Value.Type == JTokenType.Null || (p.Value.Type == JTokenType.String && (string)p.Value == "")).ToList())
			{
				p.Remove();
			}
			return kopie;
		}
	}
}
