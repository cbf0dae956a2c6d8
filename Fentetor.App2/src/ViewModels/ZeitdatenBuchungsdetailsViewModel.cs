/*
 * Turns one booking into fixed display values for a single row, all computed once in the
 * constructor. These are the order and task names, the folder path split into segments, formatted
 * start and end times, the duration, and whether the remark may be edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Fentetor.App2.Resources;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Functions;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.App2.Functions;
using Fentetor.Apps.Common.Helper;
using NodaTime;

namespace Fentetor.App2.ViewModels
{
    public class ZeitdatenBuchungsdetailsViewModel
    {
        public ZeitdatenBuchungsdetailsViewModel(IZeitbuchung zb, bool bemerkungAktiv, bool positionAktiv)
        {
            Zeitbuchung = zb;
            PositionAktiv = positionAktiv;
            Auftragsbezeichnung = AuftragLeistungFunctions.GetAuftragsbezeichnung(zb);
            Leistungsbezeichnung = zb.Leistungsbezeichnung;

            // With an empty or whitespace path, Ordnerpfad stays null.
            if (!string.IsNullOrWhiteSpace(zb.Ordnerpfad))
            {
                var list = zb.Ordnerpfad.Split('/').ToList();
                AuftragLeistungFunctions.PfadnamenEinruecken(list);
                Ordnerpfad = list;
            }

            // Editing needs the remark feature plus either a booking not yet transferred or one
            // still open.
            KannBemerkungBearbeiten = bemerkungAktiv && (!zb.IstUebertragen || !zb.Bis.HasValue);
            // A closed booking formats its start relative to its end. An open one shows only the
            // time if it started today, otherwise date and time, and its end shows the
            // ZeitdatenJetzt text.
            Von = String.Format(AppResources.ZeitAnzeige, (zb.Bis.HasValue ? CommonFunctions.GetTimeOrDateTime(zb.Von, zb.Bis) : CommonFunctions.GetTimeIfTodayOrDateTime(zb.Von)));
            Bis = zb.Bis.HasValue ? String.Format(AppResources.ZeitAnzeige, CommonFunctions.GetTimeOrDateTime(zb.Bis, zb.Von)) : AppResources.ZeitdatenJetzt;
            // Both ends pass through CutSeconds before subtracting. For an open booking the
            // duration runs to the current time at construction and does not grow afterwards.
            DauerDuration = zb.Bis.HasValue ? (CommonFunctions.CutSeconds(zb.Bis.Value.ToDateTimeUtc()) - CommonFunctions.CutSeconds(zb.Von.ToDateTimeUtc())) : (CommonFunctions.CutSeconds(CommonFunctions.GetNow().ToDateTimeUtc()) - CommonFunctions.CutSeconds(zb.Von.ToDateTimeUtc()));
            Bemerkung = zb.Bemerkung;
        }

        public IZeitbuchung Zeitbuchung { get; }
        public bool PositionAktiv { get; }
        public string Auftragsbezeichnung { get; }
        public string Leistungsbezeichnung { get; }
        public List<string> Ordnerpfad { get; }
        public string Von { get; }
        public string Bis { get; }
        /// <summary>
        /// Whole hours are not wrapped at 24, so 26 hours 5 minutes give "26:05 h".
        /// </summary>
        public string Dauer { get { return $"{(int)DauerDuration.TotalHours}:{DauerDuration.Minutes:D2} h"; } }
        public TimeSpan DauerDuration { get; }
        public string Bemerkung { get; }
        public bool KannBemerkungBearbeiten { get; }
        public bool HatBemerkung { get { return !String.IsNullOrWhiteSpace(Bemerkung); } }

        public string GpsVon { get { return GeopositionHelper.GetGeopositionString(Zeitbuchung.PosVon); } }

        public string GpsBis { get { return GeopositionHelper.GetGeopositionString(Zeitbuchung.PosBis); } }
    }
}
