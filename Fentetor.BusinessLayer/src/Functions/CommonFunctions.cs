/*
 * Static helpers for the clock and time zones via NodaTime, time formatting for display, file
 * names and requests, conversion of geopositions to and from flat nullable parameters, packing an
 * assembly version into one int, and a Base64 shape check. The two geoposition conversions work as
 * a pair: the status string written by GeopositionToParameters decides which type
 * GeopositionFromParameters rebuilds.
 */
using System;
using System.Linq;
using System.Reflection;
using NodaTime;
using Fentetor.Utils.Containers;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Domainmodel.Units;
using Fentetor.BusinessLayer.Data.Tagged;
using System.Text.RegularExpressions;

namespace Fentetor.BusinessLayer.Functions
{
	public static class CommonFunctions
	{
		/// <summary>
		/// Reads the current instant and the system's default TZDB zone on every call.
		/// </summary>
		public static ZonedDateTime GetNow()
		{
			var instant = SystemClock.Instance.GetCurrentInstant();
			var dtz = DateTimeZoneProviders.Tzdb.GetSystemDefault();
			return instant.InZone(dtz);
		}

		// Same date as reference: Return time; otherwise: Return date and time
		public static string GetTimeOrDateTime(ZonedDateTime? time, ZonedDateTime? reference)
		{
			// Only the calendar dates in each value's own zone are compared; differing dates give
			// the current culture's short date and time pattern ("g" with a null provider), equal
			// dates give 24-hour "HH:mm".
			if (!time.HasValue || !reference.HasValue)
				return null;

			if (time.Value.Date != reference.Value.Date)
				return time.Value.LocalDateTime.ToString("g", null);

			return time.Value.LocalDateTime.ToString("HH:mm", null);
		}

		/// <summary>
		/// Drops seconds, milliseconds and remaining ticks, so 10:15:42.7 becomes 10:15:00; the new
		/// DateTime has Kind Unspecified whatever the input's Kind was.
		/// </summary>
		public static DateTime CutSeconds(this DateTime dateTime)
		{
			return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0, 0);
		}

		public static LocalTime CutSeconds(this LocalTime localTime)
		{
			return new LocalTime(localTime.Hour, localTime.Minute, 0, 0);
		}

		public static string GetTimeIfTodayOrDateTime(ZonedDateTime? time)
		{
			return GetTimeOrDateTime(time, GetNow());
		}

		/// <summary>
		/// Treats time as milliseconds since the Unix epoch. GetZoneOrNull returns null for an id
		/// the TZDB provider does not know, and the ZonedDateTime constructor rejects a null zone
		/// with an exception.
		/// </summary>
		public static ZonedDateTime GetZonedDateTimeFromLongAndString(long time, string zoneString)
		{
			var instant = Instant.FromUnixTimeMilliseconds(time);
			var dateTimeZone = DateTimeZoneProviders.Tzdb.GetZoneOrNull(zoneString);
			return new ZonedDateTime(instant, dateTimeZone);
		}

		/// <summary>
		/// Uses the local date and time in the value's own zone, giving fixed-width text of date
		/// digits, an underscore and time digits that sorts in time order.
		/// </summary>
		public static string TimeForFilename(this ZonedDateTime time)
		{
			return time.LocalDateTime.ToString("yyyyMMdd_HHmmss", null);
		}

		public static string DateForRequest(LocalDate datum)
		{
			return datum.ToString("yyyy-MM-dd", null);
		}

		/// <summary>
		/// Every out value starts as null or "Undefiniert", so any position that is neither
		/// NichtErfassteGeoposition nor ErfassteGeoposition, null included, comes back with those
		/// defaults. A position that was not captured fills only the status with its enum name.
		/// </summary>
		public static void GeopositionToParameters(IGeoposition pos, out double? posBreite, out double? posLaenge, out Instant? posZeitstempelInstant, out int? posGenauigkeit, out string posStatus)
		{
			posBreite = null;
			posLaenge = null;
			posZeitstempelInstant = null;
			posGenauigkeit = null;
			posStatus = "Undefiniert";

			var ng = pos as NichtErfassteGeoposition;

			if (ng != null)
			{
				posStatus = ng.Status.ToString();
				return;
			}

			var og = pos as ErfassteGeoposition;

			if (og != null)
			{
				posBreite = (double)og.Koordinate.Latitude;
				posLaenge = (double)og.Koordinate.Longitude;
				posZeitstempelInstant = og.Zeitstempel.ToNullable();
				// Rounds the accuracy to whole meters by adding 0.5 and truncating: 12.6 becomes
				// 13, 12.4 becomes 12.
				posGenauigkeit = og.Genauigkeit.ToNullable().HasValue ? (int)(double)(og.Genauigkeit.ToNullable() + (TaggedDouble<Meter>)0.5).Value : null;
				// For a captured position the status slot carries the capture method, or null when
				// none is set.
				posStatus = og.Ermittlungsverfahren.GetOrNull();
			}
		}

		/// <summary>
		/// Converts the instant to Unix ticks (100 ns units), which the long overload turns back
		/// with FromUnixTimeTicks without loss.
		/// </summary>
		public static IGeoposition GeopositionFromParameters(double? posBreite, double? posLaenge, Instant? posZeitstempelInstant, int? posGenauigkeit, string posStatus)
		{
			long? timestamp = null;
			if (posZeitstempelInstant.HasValue)
				timestamp = posZeitstempelInstant.Value.ToUnixTimeTicks();

			return GeopositionFromParameters(posBreite, posLaenge, timestamp, posGenauigkeit, posStatus);
		}

		/// <summary>
		/// The status decides the type: exactly "Undefiniert" first, then any name of
		/// ENichtErfassteGeopositionStatus (case-sensitive), and anything else, null included,
		/// becomes a captured position with posStatus as its capture method. That last branch needs
		/// posBreite and posLaenge; a null one makes .Value throw InvalidOperationException.
		/// </summary>
		public static IGeoposition GeopositionFromParameters(double? posBreite, double? posLaenge, long? posZeitstempelInstant, int? posGenauigkeit, string posStatus)
		{
			var validStatusEnums = Enum.GetNames(typeof(ENichtErfassteGeopositionStatus));

			if (posStatus == "Undefiniert")
			{
				return new UndefinierteGeoposition();
			}
			if (validStatusEnums.Contains(posStatus))
			{
				return new NichtErfassteGeoposition((ENichtErfassteGeopositionStatus)Enum.Parse(typeof(ENichtErfassteGeopositionStatus), posStatus));
			}
			// A missing timestamp or accuracy becomes an empty Maybe rather than a default value.
			return new ErfassteGeoposition(new Geokoordinate((TaggedDouble<Grad>)posBreite.Value, (TaggedDouble<Grad>)posLaenge.Value), posZeitstempelInstant.FromNullable().Select(Instant.FromUnixTimeTicks), posGenauigkeit.FromNullable().Select(g => new TaggedDouble<Meter>(g)), posStatus);
		}

		public static int PackVersionAsInteger(Assembly assembly)
		{
			return PackVersionAsInteger(assembly.GetName().Version);
		}

		public static int PackVersionAsInteger(Version version)
		{
			return version.Major * 100000000 + version.Minor * 1000000 + version.Build * 100 + version.Revision;
		}

		/// <summary>
		/// Accepts only non-empty text whose length is a multiple of four, drawn from the standard
		/// alphabet with '=' padding only at the end: "abcd" and "ab==" match, "abc" and "a=bc" do
		/// not. Whitespace and the URL-safe '-' and '_' fail, and a null argument makes
		/// Regex.IsMatch throw.
		/// </summary>
		public static bool IsBase64String(string s)
		{
			return Regex.IsMatch(s, @"^([A-Za-z0-9+/]{4})*([A-Za-z0-9+/]{4}|[A-Za-z0-9+/]{3}=|[A-Za-z0-9+/]{2}==)$");
		}
	}
}
