/*
 * Models a captured geoposition. The coordinate is required, while timestamp, accuracy in metres
 * and acquisition method are each an optional Maybe value. The static factories turn raw nullable
 * values into a Maybe of this object. When the coordinate is missing or out of range, the result
 * is empty. Otherwise each optional part is cleaned up independently. The class also implements
 * the read-only interface, so the same instance can be handed out through the CreateReadonly
 * overloads.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	using System;
	using Fentetor.BusinessLayer.Data.Tagged;
	using Fentetor.BusinessLayer.Domainmodel.Units;
	using Fentetor.BusinessLayer.Domainmodel.Writable;
	using Fentetor.Utils;
	using Fentetor.Utils.Containers;
	using NodaTime;
	using Fentetor.Utils.Extensions;

	public sealed class ErfassteGeoposition : IErfassteGeoposition, ReadOnly.IErfassteGeoposition
	{
		/// <summary>
		/// Sofern kein Ort angegeben ist, wird davon ausgegangen, dass sich die Uhr des Gerätes in der deutschen Zeitzone befindet.
		/// </summary>
		public static readonly DateTimeZone DefaultTimeZone = DateTimeZoneProviders.Tzdb["Europe/Berlin"]; 
		
		/// <summary>
		/// The coordinate is checked for null before it is stored, because it is the only part that
		/// is not wrapped in a Maybe.
		/// </summary>
		public ErfassteGeoposition(IGeokoordinate position, Maybe<Instant> zeitstempel, Maybe<TaggedDouble<Meter>> genauigkeit, Maybe<string> ermittlungsverfahren)
		{
			Check.NotNull(position, "position");
			this.Koordinate = position;
			this.Zeitstempel = zeitstempel;
			this.Genauigkeit = genauigkeit;
			this.Ermittlungsverfahren = ermittlungsverfahren;
		}

		public IGeokoordinate Koordinate
		{
			get;
			set;
		}

		public Maybe<Instant> Zeitstempel
		{
			get;
			set;
		}

		public Maybe<TaggedDouble<Meter>> Genauigkeit
		{
			get;
			set;
		}

		public Maybe<string> Ermittlungsverfahren
		{
			get;
			set;
		}

		public override string ToString()
		{
			return string.Format("Breite={0}, Laenge={1}, Zeit={2}, Genauigkeit[m]={3}, Ermittlungsverfahren='{4}'", 
				this.Koordinate.Latitude.Value, 
				this.Koordinate.Longitude.Value,
				this.Zeitstempel.IsSome() ? this.Zeitstempel.GetOrDefault().ToString() : "<none>", 
				this.Genauigkeit.GetOrDefault().Value,
				this.Ermittlungsverfahren.GetOrDefault("<none>"));
		}
		
		/// <summary>
		/// Geokoordinate.Create decides whether anything is produced: a null or out-of-range
		/// latitude or longitude gives an empty result. The next steps convert the timestamp to an
		/// Instant, or to empty when it is null. They turn a null, empty or whitespace method
		/// string into empty, and they tag the accuracy as metres. The intermediate anonymous
		/// objects only carry these values along to the constructor call at the end.
		/// </summary>
		public static Maybe<ErfassteGeoposition> Create(
			double? gpsBreite, 
			double? gpsLaenge, 
			DateTime? gpsZeitstempel, 
			DateTimeZone gpsZeitzone, 
			double? gpsGenauigkeit, 
			string gpsErmittlung)
		{
			// ToInstant receives GetValueOrDefault, which is midnight on 1 January of year 1 when
			// no timestamp was given. The following Where then drops that value, so the zone
			// argument is used in that case as well.
			return 
				Geokoordinate.Create(gpsBreite, gpsLaenge)
				.Select(coord => new { coord, zeitstempel = ToInstant(gpsZeitstempel.GetValueOrDefault(), gpsZeitzone).Where(_ => gpsZeitstempel.HasValue)})
				.Select(c => new 
				{ 
					c.coord, 
					c.zeitstempel, 
					ermittlung = gpsErmittlung.ToMaybe().Where(s => !string.IsNullOrWhiteSpace(s))
				})
				.Select(c => new
				{
					Position = c.coord,
					
					c.zeitstempel,
					c.ermittlung,

					genauigkeit = gpsGenauigkeit.FromNullable().Select(d => d.Tagged<Meter>())
				})
				.Select(c => new 
				{
					c.Position,
					c.zeitstempel,
					c.genauigkeit,
					c.ermittlung,
					erfasst = new ErfassteGeoposition(c.Position, c.zeitstempel, c.genauigkeit, c.ermittlung) 
				})
				.Select(c => c.erfasst);
		}
		
		/// <summary>
		/// Only year through minute are copied, so seconds and smaller parts are dropped: 14:30:45
		/// becomes 14:30. That local time is read in the given zone. InZoneLeniently resolves a
		/// local time that is skipped or repeated by a clock change without throwing.
		/// </summary>
		private static Maybe<Instant> ToInstant(DateTime dt, DateTimeZone zone)
		{
			return (Maybe<Instant>)new LocalDateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute).InZoneLeniently(zone).ToInstant();
		}

		/// <summary>
		/// Runs Create with the same rules and returns the result typed as the read-only interface.
		/// </summary>
		public static Maybe<ReadOnly.IErfassteGeoposition> CreateReadonly(
			double? gpsBreite,
			double? gpsLaenge,
			DateTime? gpsZeitstempel,
			DateTimeZone gpsZeitzone,
			double? gpsGenauigkeit,
			string gpsErmittlung)
		{
			return
				from eg in Create(gpsBreite, gpsLaenge, gpsZeitstempel, gpsZeitzone, gpsGenauigkeit, gpsErmittlung)
				select (ReadOnly.IErfassteGeoposition)eg;
		}

		/// <summary>
		/// Each decimal coordinate is converted to double before Create runs. Digits beyond double
		/// precision are lost, and a null decimal stays null, which leads to an empty result.
		/// </summary>
		public static Maybe<ReadOnly.IErfassteGeoposition> CreateReadonly(
			decimal? gpsBreite,
			decimal? gpsLaenge,
			DateTime? gpsZeitstempel,
			DateTimeZone gpsZeitzone,
			double? gpsGenauigkeit,
			string gpsErmittlung)
		{
			return Create(gpsBreite.Select(dec => (double)dec), gpsLaenge.Select(dec => (double)dec), gpsZeitstempel, gpsZeitzone, gpsGenauigkeit, gpsErmittlung).DynamicCast<ReadOnly.IErfassteGeoposition>();
		}

		/// <summary>
		/// The read-only interface exposes the stored writable coordinate directly. This compiles
		/// only because the writable coordinate interface converts implicitly to the read-only one.
		/// </summary>
		ReadOnly.IGeokoordinate ReadOnly.IErfassteGeoposition.Koordinate
		{
			get
			{
				return this.Koordinate;
			}
		}
	}
}
