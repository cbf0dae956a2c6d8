/*
 * Extends geocoordinates with three operations: a planar approximation of the distance between two
 * points, a grading of that distance into Nah, Mittel or Fern, and a test for the point at
 * latitude and longitude 0.
 */
using System;
using System.Linq;
using Fentetor.BusinessLayer.Data.Tagged;
using Fentetor.BusinessLayer.Domainmodel.ReadOnly;
using Fentetor.BusinessLayer.Domainmodel.Units;
using Fentetor.Utils;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Extensions
{
    public static class GeokoordinateExtensions
    {
        public static Decimal DistanceBetween(this IGeokoordinate @this, IGeokoordinate other)
        {
            Check.NotNull(@this, nameof(@this));
            Check.NotNull(other, nameof(other));

            // 0.01745 is close to π/180 and turns the mean latitude into radians for Math.Cos.
            // Example: two points one degree of latitude apart on the same longitude give
            // latitudeDiff 111.3, longitudeDiff 0 and a result of 111300.
            TaggedDouble<Grad>
                latitudeMed = (@this.Latitude + other.Latitude) / 2.0 * 0.01745,
                longitudeDiff = 111.3 * Math.Cos(latitudeMed) * (@this.Longitude - other.Longitude),
                latitudeDiff = 111.3 * (@this.Latitude - other.Latitude);
            return (Decimal)Math.Sqrt(longitudeDiff * longitudeDiff + latitudeDiff * latitudeDiff) * 1000;
        }
        public static GpsEntfernung EntfernungZwischen(this Maybe<IGeokoordinate> @this, Maybe<IGeokoordinate> other,
            Int32 maxDistanceNah, Int32 maxDistanceMittel)
        {
            return @this
                .SelectMany(first => other, (first, second) => first.DistanceBetween(second))
                .Match(dist =>
                {
                    // Both bounds are exclusive: with maxDistanceNah 500, a distance of exactly
                    // 500 is graded Mittel. Unbekannt comes from Match's second function when no
                    // distance is produced.
                    if (dist < maxDistanceNah)
                        return GpsEntfernung.Nah;
                    else if (dist < maxDistanceMittel)
                        return GpsEntfernung.Mittel;
                    else
                        return GpsEntfernung.Fern;
                }, () => GpsEntfernung.Unbekannt);
        }
        public static Boolean IsOrigin(this IGeokoordinate @this) => @this.Latitude == 0 && @this.Longitude == 0;
    }
}
