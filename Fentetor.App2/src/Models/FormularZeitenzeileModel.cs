using System;
using Fentetor.Utils;
using NodaTime;

namespace Fentetor.App2.Models
{

    /// <summary>
    /// Uhrzeit im Zeiten-Formular
    /// </summary>
    public class FormularUhrzeit
    {
        /// <summary>
        /// Gets the Stunde.
        /// </summary>
        /// <value>
        /// The stunde.
        /// </value>
        public int Stunde { get; }

        /// <summary>
        /// Gets the Minute.
        /// </summary>
        /// <value>
        /// The minute.
        /// </value>
        public int Minute { get; }

        /// <summary>
        /// Gets the minuten am tag.
        /// </summary>
        /// <value>
        /// The minuten am tag.
        /// </value>
        public int MinutenAmTag => Stunde * 60 + Minute;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormularUhrzeit"/> class.
        /// </summary>
        /// <param name="stunde">The stunde.</param>
        /// <param name="minute">The minute.</param>
        public FormularUhrzeit(int stunde, int minute)
        {
            Stunde = stunde;
            Minute = minute;
        }

    }

    /// <summary>
    /// Umlaufende Zeile im Zeiten-Formular
    /// </summary>
    public class FormularZeitenzeileModel
    {
        /// <summary>
        /// Gets the datum.
        /// </summary>
        /// <value>
        /// The datum.
        /// </value>
        public FormularDatum Datum { get; }

        /// <summary>
        /// Gets the mitarbeiter.
        /// </summary>
        /// <value>
        /// The mitarbeiter.
        /// </value>
        public FormularMitarbeiterModel Mitarbeiter { get; }

        /// <summary>
        /// Gets the text1.
        /// </summary>
        /// <value>
        /// The text1.
        /// </value>
        public string Text1 { get; }

        /// <summary>
        /// Gets the text2.
        /// </summary>
        /// <value>
        /// The text2.
        /// </value>
        public string Text2 { get; }

        /// <summary>
        /// Gets the text3.
        /// </summary>
        /// <value>
        /// The text3.
        /// </value>
        public string Text3 { get; }

        /// <summary>
        /// Gets the text4.
        /// </summary>
        /// <value>
        /// The text4.
        /// </value>
        public string Text4 { get; }

        /// <summary>
        /// Gets the text5.
        /// </summary>
        /// <value>
        /// The text5.
        /// </value>
        public string Text5 { get; }

        /// <summary>
        /// Gets the zahl1.
        /// </summary>
        /// <value>
        /// The zahl1.
        /// </value>
        public decimal? Zahl1 { get; }

        /// <summary>
        /// Gets the zahl2.
        /// </summary>
        /// <value>
        /// The zahl2.
        /// </value>
        public decimal? Zahl2 { get; }

        /// <summary>
        /// Gets the zahl3.
        /// </summary>
        /// <value>
        /// The zahl3.
        /// </value>
        public decimal? Zahl3 { get; }

        /// <summary>
        /// Gets the check1.
        /// </summary>
        /// <value>
        /// The check1.
        /// </value>
        public string Check1 { get; }

        /// <summary>
        /// Gets the check2.
        /// </summary>
        /// <value>
        /// The check2.
        /// </value>
        public string Check2 { get; }

        /// <summary>
        /// Gets the Startzeit.
        /// </summary>
        /// <value>
        /// The von.
        /// </value>
        public FormularUhrzeit Von { get; }

        /// <summary>
        /// Gets the Endzeit.
        /// </summary>
        /// <value>
        /// The bis.
        /// </value>
        public FormularUhrzeit Bis { get; }

        /// <summary>
        /// Gets the pause in Minuten.
        /// </summary>
        /// <value>
        /// The pause minuten.
        /// </value>
        public int PauseMinuten { get; }

        /// <summary>
        /// Gets the dauer in Minuten (ohne Pause).
        /// </summary>
        /// <value>
        /// The dauer minuten.
        /// </value>
        public int? DauerMinuten { get; }

        /// <summary>
        /// Gets the position nr.
        /// </summary>
        /// <value>
        /// The position nr.
        /// </value>
        public int PosNr { get; }

        /// <summary>
        /// Gets the leistung.
        /// </summary>
        /// <value>
        /// The leistung.
        /// </value>
        public string Leistung { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormularZeitenzeileModel"/> class.
        /// </summary>
        /// <param name="datum">The datum.</param>
        /// <param name="mitarbeiter">The mitarbeiter.</param>
        /// <param name="text1">The text1.</param>
        /// <param name="text2">The text2.</param>
        /// <param name="text3">The text3.</param>
        /// <param name="text4">The text4.</param>
        /// <param name="text5">The text5.</param>
        /// <param name="zahl1">The zahl1.</param>
        /// <param name="zahl2">The zahl2.</param>
        /// <param name="zahl3">The zahl3.</param>
        /// <param name="check1">The check1.</param>
        /// <param name="check2">The check2.</param>
        /// <param name="von">The von.</param>
        /// <param name="bis">The bis.</param>
        /// <param name="pause">The pause.</param>
        /// <param name="dauer">The dauer.</param>
        /// <param name="posNr">The position nr.</param>
        /// <param name="leistung">The leistung.</param>
        /// <exception cref="InvalidOperationException">Die Pause ist länger als die Zeitspanne von Von bis Bis.</exception>
        public FormularZeitenzeileModel(LocalDate datum, FormularMitarbeiterModel mitarbeiter, string text1, string text2, string text3, string text4, string text5,
            decimal? zahl1, decimal? zahl2, decimal? zahl3, string check1, string check2, LocalTime? von, LocalTime? bis, Period pause, Period dauer,
            int posNr, string leistung)
        {
            Datum = new FormularDatum(datum.Year, datum.Month, datum.Day);
            Mitarbeiter = mitarbeiter;
            Text1 = text1;
            Text2 = text2;

            if (von.HasValue)
            {
                Von = new FormularUhrzeit(von.Value.Hour, von.Value.Minute);
            }

            if (bis.HasValue)
            {
                Bis = new FormularUhrzeit(bis.Value.Hour, bis.Value.Minute);
            }

            // The pause is converted to whole minutes, truncating seconds. Example: 30 min 45 s
            // gives 30. A null pause counts as 0.
            PauseMinuten = pause != null ? (int)(pause.ToDuration().BclCompatibleTicks / NodaConstants.TicksPerMinute) : 0;

            // Dauer is recomputed from Von, Bis and Pause only when both times exist and Bis is
            // not 00:00. Otherwise the supplied dauer is used, or null if none was given. A
            // midnight end therefore never yields a negative span.
            if (von.HasValue && bis.HasValue && bis != new LocalTime(0, 0))
            {
                // Example: Von 08:00, Bis 16:30, Pause 30 gives 480 minutes.
                var dauerBerechnet = (bis.Value - von.Value - Period.FromMinutes(PauseMinuten)).ToDuration();
                DauerMinuten = (int)(dauerBerechnet.BclCompatibleTicks / NodaConstants.TicksPerMinute);

                // A pause longer than the worked span throws InvalidOperationException. The same
                // happens whenever Bis is before Von, even with no pause.
                if (DauerMinuten < 0)
                {
                    throw new InvalidOperationException("Pause ist länger als Bis - Von!");
                }
            }
            else
            {
                DauerMinuten = dauer != null ? (int)(dauer.ToDuration().BclCompatibleTicks / NodaConstants.TicksPerMinute) : null;
            }

            PosNr = posNr;
            Leistung = leistung;

            Text3 = text3;
            Text4 = text4;
            Text5 = text5;

            Zahl1 = zahl1;
            Zahl2 = zahl2;
            Zahl3 = zahl3;

            Check1 = check1;
            Check2 = check2;
        }

        public override string ToString()
        {
            return string.Format("Dateum {0}; Von - Bis {1} - {2}; Pause {3}; Dauer {4}; PosNr {5}; Mitarbeiter {6}; Extra-Felder:  Text {7}; {8}; {9}; {10}; {11}; Zahl {12}; {13}; {14};  Check {15}; {16};",
                Datum, Von, Bis, PauseMinuten, DauerMinuten, PosNr, Mitarbeiter, Text1, Text2, Text3, Text4, Text5, Zahl1, Zahl2, Zahl3, Check1, Check2);
        }
    }

}
