/*
 * Holds the display values for one appointment row: preformatted start and end times, date text,
 * subject, type colour and linked job path. It also keeps the id and start time needed to find the
 * appointment again. The constructor derives AuftragAktiv from the path.
 */
using System.Collections.Generic;
using NodaTime;
using System.Linq;
using Xamarin.Forms;
using Fentetor.BusinessLayer.Domainmodel.Identities;

namespace Fentetor.App2.ViewModels
{
    public partial class TerminListItem
    {
        public TerminId Id { get; set; }
        public string VonUhrZeit { get; set; }
        public string BisUhrZeit { get; set; }
        /// <summary>
        /// An empty or null end time, as given for all-day entries, turns the end time display off.
        /// </summary>
        public bool BisAktiv { get => !string.IsNullOrEmpty(BisUhrZeit); }
        public string Betreff { get; set; }
        public Color ArtFarbe { get; set; }
        public IEnumerable<string> AuftragPfad { get; set; }
        public bool AuftragAktiv { get; set; }
        public string Datum { get; set; }
        public LocalDateTime Von { get; set; }
        public bool IsSearch { get; set; }  

        public TerminListItem(TerminId id, string vonUhrZeit, string bisUhrZeit, string datum, string betreff, Color artFarbe, IEnumerable<string> auftragPfad, bool isSearch)
        {
            Id = id;
            ArtFarbe = artFarbe;
            VonUhrZeit = vonUhrZeit;
            BisUhrZeit = bisUhrZeit;
            Datum = datum;
            Betreff = betreff;
            AuftragPfad = auftragPfad;
            IsSearch = isSearch;

            // A null path and an empty path both count as no linked job.
            if (AuftragPfad != null && AuftragPfad.Any())
                AuftragAktiv = true;
            else AuftragAktiv = false;
        }
    }
}
