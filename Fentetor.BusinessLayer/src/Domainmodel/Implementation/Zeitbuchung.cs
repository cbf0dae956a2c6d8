/*
 * Holds one Zeitbuchung as a mutable record: start and optional end time, the Auftrag or
 * Handauftrag and Leistung booked, who entered it for whom, team and group links, positions and
 * flags. IstSelbeMinute matches the booking's start against a given time at minute precision, and
 * ToString builds a one-line dump that skips several optional fields when they are empty.
 */
using System;
using System.Linq;
using System.Text;
using NodaTime;
using Fentetor.BusinessLayer.Domainmodel.Identities;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    internal class Zeitbuchung : IZeitbuchung, IEntity<int>
    {
        public int Id { get; set; }
        public Guid Uuid { get; set; }
        public ZonedDateTime Von { get; set; }
        public ZonedDateTime? Bis { get; set; }
        public AuftragId? AuftragsId { get; set; }
        public Guid? HandauftragsId { get; set; }
        public LeistungId LeistungsId { get; set; }
        public RessourceId ErfasserId { get; set; }
        public RessourceId MitarbeiterId { get; set; }
        public string Ordnerpfad { get; set; }
        public string Auftragsbezeichnung { get; set; }
        public string Handauftragsbezeichnung { get; set; }
        public string Leistungsbezeichnung { get; set; }
        public string Bemerkung { get; set; }
        public Guid? TeambuchungId { get; set; }
        public Guid? ZeitbuchungsgruppeId { get; set; }
        public IGeoposition PosVon { get; set; }
        public IGeoposition PosBis { get; set; }
        public bool IstFeierabend { get; set; }
        public bool IstUebertragen { get; set; }
        public EZeitbuchungStatus Status { get; set; }
        public bool AusserHaus { get; set; }
        public int? GefahreneKilometer { get; set; }

        public bool IstSelbeMinute(ZonedDateTime zeit)
        {
            // Compares only the local calendar date, hour and minute of Von; seconds, sub-seconds
            // and the zone or offset are ignored. Von at 08:15:59 and 08:15:02 on the same day
            // match, while the same instant seen in two zones an hour apart does not, since its
            // local hours differ.
            return this.Von.Date == zeit.Date && this.Von.Hour == zeit.Hour && this.Von.Minute == zeit.Minute;
        }

        public override string ToString()
        {
            var str = new StringBuilder();
            // Bis is written even when null, which leaves an empty value after "Bis=".
            str.Append($"Id={this.Id}, Uuid={this.Uuid}, Von={this.Von}, Bis={this.Bis}");
            if (this.AuftragsId.HasValue)
            {
                // The first .Value unwraps the Nullable and the second reads the int inside
                // AuftragId, so the number prints without the "AuftragId #" prefix.
                str.Append($", AuftragsId={this.AuftragsId.Value.Value}");
            }
            if (this.HandauftragsId.HasValue)
            {
                str.Append($", HandauftragsId={this.HandauftragsId.Value}");
            }
            str.Append($", LeistungsId={this.LeistungsId.Value}, " +
                       $"ErfasserId={this.ErfasserId.Value}, " +
                       $"MitarbeiterId={this.MitarbeiterId.Value}");
            if (this.Bemerkung != null)
            {
                str.Append(", Bemerkung=" + this.Bemerkung);
            }
            if (this.TeambuchungId.HasValue)
            {
                str.Append($", TeambuchungId={this.TeambuchungId}");
            }
            if (this.ZeitbuchungsgruppeId.HasValue)
            {
                str.Append($", ZeitbuchungsgruppeId={this.ZeitbuchungsgruppeId}");
            }
            // PosVon and PosBis are printed even when null, which interpolation renders as empty
            // parentheses.
            str.Append($", PosVon=({this.PosVon}), " +
                       $"PosBis=({this.PosBis}), IstFeierabend={this.IstFeierabend}, " +
                       $"IstUebertragen={this.IstUebertragen}, Status={this.Status}, " +
                       $"AusserHaus={this.AusserHaus}");
            
            if (this.GefahreneKilometer.HasValue)
            {
                str.Append($", Gefahrene Kilometer={this.GefahreneKilometer}");
            }

            return str.ToString();
        }
    }
}
