/*
 * Immutable record of a lock date with who set it, when, and an optional remark; IstGesperrt tells
 * whether a time falls on or before that date.
 */
using Fentetor.Utils;
using Fentetor.Utils.Containers;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public sealed class Zeitdatensperre
    {
        public Zeitdatensperre(LocalDate sperrdatum, LocalDateTime protokolldatum, string benutzer, Maybe<string> bemerkung)
        {
            Check.NotNull(benutzer, nameof(benutzer));
            Check.NotNull(bemerkung, nameof(bemerkung));

            this.Sperrdatum = sperrdatum;
            this.Protokolldatum = protokolldatum;
            this.Benutzer = benutzer;
            this.Bemerkung = bemerkung;
        }

        public LocalDate Sperrdatum { get; }
        public LocalDateTime Protokolldatum { get; }
        public string Benutzer { get; }
        public Maybe<string> Bemerkung { get; }

        /// <summary>
        /// Locked means earlier than the midnight that starts the day after Sperrdatum: with
        /// Sperrdatum 31 March, 31 March 23:59 is locked and 1 April 00:00 is not.
        /// </summary>
        public bool IstGesperrt(LocalDateTime zeitpunkt) => zeitpunkt < (this.Sperrdatum + Period.FromDays(1)).At(LocalTime.Midnight);

        public bool IstGesperrt(LocalDate zeitpunkt) => this.IstGesperrt(zeitpunkt.AtMidnight());

        /// <summary>
        /// LocalDateTime.FromDateTime takes the DateTime's clock fields as they are, whatever its
        /// Kind.
        /// </summary>
        public bool IstGesperrt(System.DateTime zeitpunkt) => this.IstGesperrt(LocalDateTime.FromDateTime(zeitpunkt));
    }
}
