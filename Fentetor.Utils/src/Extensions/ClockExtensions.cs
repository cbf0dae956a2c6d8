/*
 * Reads the instant from a NodaTime clock and converts it into the machine's default TZDB time
 * zone, returning it either zoned or as local wall-clock date and time.
 */
namespace Fentetor.Utils.Extensions
{
    using global::NodaTime;

    public static class ClockExtensions
    {
        public static ZonedDateTime GetCurrentZonedDateTime(this IClock clock)
        {
            Check.NotNull(clock);

            var currentTime = clock.GetCurrentInstant();

            // The zone comes from the host machine, not from the clock.
            DateTimeZone timeZone = DateTimeZoneProviders.Tzdb.GetSystemDefault();

            return currentTime.InZone(timeZone);
        }

        public static LocalDateTime GetCurrentLocalDateTime(this IClock clock)
        {
            Check.NotNull(clock);
            return clock.GetCurrentZonedDateTime().LocalDateTime;
        }
    }
}
