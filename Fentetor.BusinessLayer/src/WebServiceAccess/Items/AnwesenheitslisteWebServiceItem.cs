/*
 * Maps one attendance entry from the web service's JSON onto typed properties through Json.NET
 * attributes. Two status values arrive as bracketed string tokens, and write-only setters turn
 * them into the enum properties the rest of the code reads. The position timestamp is exchanged as
 * Unix milliseconds and held as a NodaTime Instant.
 */
using NodaTime;
using Newtonsoft.Json;
using NodaTime.Serialization.JsonNet;
using System;

namespace Fentetor.BusinessLayer.WebServiceAccess.Items
{
	public class AnwesenheitslisteWebServiceItem
	{
		[JsonProperty("mitarbeiterId")]
		public int MitarbeiterId { get; set; }
		[JsonProperty("auftragsbezeichnung")]
		public string Auftragsbezeichnung { get; set; }
		[JsonProperty("auftragId")]
		public int AuftragId{ get; set; }
		[JsonProperty("leistungsbezeichnung")]
		public string Leistungsbezeichnung{ get; set; }
		[JsonProperty("datum")]
		public DateTime? Datum{ get; set; }
		[JsonProperty("zeitzone")]
		public string Zeitzone { get; set; }
		/// <summary>
		/// Datum is the local time in Zeitzone; an unknown zone falls back to the device's zone.
		/// </summary>
		[JsonIgnore]
		public ZonedDateTime? Zeit => Datum.HasValue
			? LocalDateTime.FromDateTime(Datum.Value).InZoneLeniently(DateTimeZoneProviders.Tzdb.GetZoneOrNull(Zeitzone ?? "") ?? DateTimeZoneProviders.Tzdb.GetSystemDefault())
			: null;
		[JsonProperty("fehlzeitVon")]
		public DateTime? FehlzeitVon { get; set; }
		[JsonProperty("fehlzeitBis")]
		public DateTime? FehlzeitBis { get; set; }
		[JsonProperty("fehlzeitDauerMinuten")]
		public int? FehlzeitDauerMinuten { get; set; }
		/// <summary>
		/// Private and write-only: Json.NET still calls it during deserialization because of the
		/// JsonProperty attribute, but having no getter it is left out when the item is serialized.
		/// </summary>
		[JsonProperty("anwesenheitsstatus")]
		private string AnwesenheitsstatusString
		{
			set
			{
				switch (value)
				{
					case "<anwesend>":
						Anwesenheitsstatus = AnwesenheitsstatusEnum.Anwesend;
						break;
					case "<abwesend>":
						Anwesenheitsstatus = AnwesenheitsstatusEnum.Abwesend;
						break;
					case "<pause>":
						Anwesenheitsstatus = AnwesenheitsstatusEnum.Pause;
						break;
					case "<fehlzeit>":
						Anwesenheitsstatus = AnwesenheitsstatusEnum.Fehlzeit;
						break;
					case "<undefiniert>":
						Anwesenheitsstatus = AnwesenheitsstatusEnum.Undefiniert;
						break;
					default:
						// Any other token, including a JSON null, throws and fails deserialization
						// of the item; if the key is absent the setter is not called and
						// Anwesenheitsstatus keeps its default, Anwesend.
						throw new ArgumentOutOfRangeException(nameof(value), value, null);
				}
			}
		}
		[JsonIgnore]
		public AnwesenheitsstatusEnum Anwesenheitsstatus { get; set; }
		[JsonProperty("fehlzeitId")]
		public int FehlzeitId { get; set; }
		[JsonProperty("tagesbewertung")]
		public string TagesbewertungString
		{
			set
			{
				switch (value)
				{
					case "<ganzerTag>":
						Tagesbewertung = TagesbewertungEnum.GanzerTag;
						break;
					case "<halberTag>":
						Tagesbewertung = TagesbewertungEnum.HalberTag;
						break;
					case "<dauer>":
						Tagesbewertung = TagesbewertungEnum.Dauer;
						break;
					case "<vonUndBis>":
						Tagesbewertung = TagesbewertungEnum.VonUndBis;
						break;
					default:
						throw new ArgumentOutOfRangeException(nameof(value), value, null);
				}
			}
		}
		[JsonIgnore]
		public TagesbewertungEnum Tagesbewertung	
		{ get; set; }

		[JsonProperty("posBreite")]
		public double? PosBreite { get; set; }
		[JsonProperty("posLaenge")]
		public double? PosLaenge { get; set; }

		[JsonIgnore]
		public Instant? GpsZeitstempelInstant { get; set; }

		/// <summary>
		/// Reads and writes GpsZeitstempelInstant as milliseconds since the Unix epoch, so 1500
		/// becomes 1970-01-01T00:00:01.5Z and reads back as 1500; sub-millisecond precision is
		/// dropped on reading, and null maps to null both ways.
		/// </summary>
		[JsonProperty("posZeitstempel")]
		public long? PosZeitstempel { get=>GpsZeitstempelInstant?.ToUnixTimeMilliseconds(); set=>GpsZeitstempelInstant= value.HasValue ? Instant.FromUnixTimeMilliseconds(value.Value) : null; }

		[JsonProperty("posGenauigkeit")]
		public int? PosGenauigkeit { get; set; }
		[JsonProperty("posStatus")]
		public string PosStatus { get; set; }


		/// <summary>
		/// Numeric values follow declaration order (Anwesend 0, Pause 1, Abwesend 2 and so on),
		/// which differs from the order of the switch cases above.
		/// </summary>
		public enum AnwesenheitsstatusEnum
		{
			Anwesend,
			Pause,
			Abwesend,
			Fehlzeit,
			Undefiniert
		}
		/// <summary>
		/// NichtFrei has no token in TagesbewertungString, so deserialization alone never produces
		/// it; a missing tagesbewertung key leaves the default GanzerTag.
		/// </summary>
		public enum TagesbewertungEnum
		{
			GanzerTag,
			HalberTag,
			Dauer,
			VonUndBis,
			NichtFrei
		}
	}
}
