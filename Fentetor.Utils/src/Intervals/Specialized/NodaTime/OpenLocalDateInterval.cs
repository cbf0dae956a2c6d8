/*
 * Date interval whose start and end are each optional, validated with IsValidInterval on
 * construction, and built either from Maybe dates or from nullable DateTime values.
 */
namespace Fentetor.Utils.Intervals.Specialized.NodaTime
{
    using System;
    using global::Fentetor.Utils.Containers;
    using global::Fentetor.Utils.Extensions;
    using global::NodaTime;

    public sealed class OpenLocalDateInterval : IOpenLocalDateInterval
    {
        public OpenLocalDateInterval(
            Maybe<LocalDate> von,
            Maybe<LocalDate> bis)
        {
            if (!IntervalExtensions.IsValidInterval(von, bis))
            {
                throw new ArgumentOutOfRangeException(nameof(bis));
            }

            this.Von = von;
            this.Bis = bis;
        }

        public Maybe<LocalDate> Von { get; }

        public Maybe<LocalDate> Bis { get; }

        public static IOpenLocalDateInterval CreateOrThrow(
            Maybe<LocalDate> von,
            Maybe<LocalDate> bis)
            => new OpenLocalDateInterval(von, bis);

        /// <summary>
        /// Time of day is dropped and the end moves to the following day: a bis of 31 March 2024
        /// 18:00 becomes 1 April 2024, while a null bound stays empty.
        /// </summary>
        public static IOpenLocalDateInterval CreateOrThrow(
            DateTime? von,
            DateTime? bis)
            => new OpenLocalDateInterval(
                von.FromNullable().Select(d => d.ToLocalDate()),
                bis.FromNullable().Select(d => d.ToLocalDate().PlusDays(1)));

        /// <summary>
        /// The nullable DateTime pair is checked first, so an invalid pair gives an empty Maybe
        /// instead of an exception.
        /// </summary>
        public static Maybe<IOpenLocalDateInterval> Create(
            DateTime? von,
            DateTime? bis)
            => IntervalExtensions.IsValidInterval(von, bis)
                ? Maybe.Some(CreateOrThrow(von, bis))
                : Maybe.None();

        public override string ToString()
            => $"{this.Von} - {this.Bis}";
    }
}
