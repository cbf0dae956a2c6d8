/*
 * Represents a latitude/longitude pair in degrees. It offers both a throwing constructor and
 * Maybe-returning factories that share the same inclusive range checks.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	using Fentetor.BusinessLayer.Domainmodel.Units;
	using Fentetor.BusinessLayer.Domainmodel.Writable;
	using System;
	using Fentetor.BusinessLayer.Data.Tagged;
	using Fentetor.Utils.Containers;

	public sealed class Geokoordinate : IGeokoordinate, ReadOnly.IGeokoordinate
	{
		/// <summary>
		/// Throws ArgumentOutOfRangeException naming the bad argument. The property setters do not
		/// repeat these checks.
		/// </summary>
		public Geokoordinate(TaggedDouble<Grad> latitude, TaggedDouble<Grad> longitude)
		{
			if (!IsValidLatitude(latitude))
			{
				throw new ArgumentOutOfRangeException("latitude");
			}

			if (!IsValidLongitude(longitude))
			{
				throw new ArgumentOutOfRangeException("longitude");
			}

			this.Latitude = latitude;
			this.Longitude = longitude;
		}

		public TaggedDouble<Grad> Latitude
		{ 
			get; 
			set; 
		}

		public TaggedDouble<Grad> Longitude
		{ 
			get; 
			set; 
		}

		public override string ToString()
		{
			return string.Format("{0}, {1}", Latitude, Longitude);
		}
		
		/// <summary>
		/// The range is inclusive, so -180 and 180 pass. NaN fails because every comparison with it
		/// is false. IsValidLatitude below works the same way for -90 to 90.
		/// </summary>
		public static bool IsValidLongitude(TaggedDouble<Grad> component)
		{
			return -180 <= component.Value && component.Value <= 180;
		}
		
		public static bool IsValidLatitude(TaggedDouble<Grad> component)
		{
			return -90 <= component.Value && component.Value <= 90;
		}

		/// <summary>
		/// A null or out-of-range value yields an empty result instead of an exception. For
		/// example, latitude 91 gives empty, while (90, -180) gives a coordinate. Because the same
		/// checks run beforehand, the constructor call never throws here.
		/// </summary>
		public static Maybe<IGeokoordinate> Create(double? latitude, double? longitude)
		{
			return 
				from lat in latitude.FromNullable()
				from lng in longitude.FromNullable()
				select new { lat, lng } into c
				where IsValidLatitude((TaggedDouble<Grad>)c.lat)
				where IsValidLongitude((TaggedDouble<Grad>)c.lng)
				select (IGeokoordinate)new Geokoordinate((TaggedDouble<Grad>)c.lat, (TaggedDouble<Grad>)c.lng);
		}
		
		public static Maybe<ReadOnly.IGeokoordinate> CreateReadOnly(double? latitude, double? longitude)
		{
			return Create(latitude, longitude).DynamicCast<ReadOnly.IGeokoordinate>();
		}
	}
}
