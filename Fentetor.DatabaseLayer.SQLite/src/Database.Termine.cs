/*
 * Converts appointment data between three shapes: items received from the web service, SQLite
 * table rows, and business-layer domain objects. On the way in, each Termin is mapped to a row;
 * its tombstones are written at once, and its resource ids are matched against a supplied employee
 * list. On the way out, rows are loaded with their child relations and mapped to domain objects.
 * Times are kept as sortable text and turned back into NodaTime values when read. Terminarten are
 * replaced as a whole on each store and read back with their hex colour converted.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.DatabaseLayer.SQLite.DBSchema;
using Fentetor.DatabaseLayer.SQLite.Tables;
using Fentetor.Utils.Containers;
using JetBrains.Annotations;
using NodaTime;
using NodaTime.Extensions;
using NodaTime.Text;
using SQLite;
using SQLiteNetExtensions.Extensions;
using Xamarin.Forms;
using Auftrag = Fentetor.DatabaseLayer.SQLite.Tables.Auftrag;
using Fehlzeit = Fentetor.BusinessLayer.Domainmodel.Implementation.Fehlzeit;
using Leistung = Fentetor.DatabaseLayer.SQLite.Tables.Leistung;
using Mitarbeiter = Fentetor.DatabaseLayer.SQLite.Tables.Mitarbeiter;
using Team = Fentetor.DatabaseLayer.SQLite.Tables.Team;
using Termin = Fentetor.DatabaseLayer.SQLite.Tables.Termin;
using Terminart = Fentetor.DatabaseLayer.SQLite.Tables.Terminart;
using Textbaustein = Fentetor.DatabaseLayer.SQLite.Tables.Textbaustein;


namespace Fentetor.DatabaseLayer.SQLite
{
   public partial class Database : IDatabaseService, IArbeitsplanRepository, IAuftragRepository, IFehlzeitRepository, ISaldolisteRepository, IAuftragsdatenRepository, IDatenabgleichRepository, IFormularRepository, IFormularzwischenstandRepository, IKonfigurationRepository, ILeistungRepository, IMediumRepository, IMitarbeiterRepository, IRessourcendateiRepository, IUrlaubsantragRepository, IZeitbuchungRepository, ITextbausteinRepository, IUebernachtungsRepository, IMaterialstammRepository, ITerminlisteRepository, IDisposable
   {
      /// <summary>
      /// EndeDatum is stored as day.month.year text and read back through this pattern in
      /// CreateBOImplTermin. The invariant culture keeps the device locale from changing how it
      /// parses.
      /// </summary>
      private static readonly LocalDatePattern DbDatePattern = LocalDatePattern.CreateWithInvariantCulture( "dd.MM.yyyy" ); //precalculated for better performance
      private static readonly LocalTimePattern DbTimePatternMinutes = LocalTimePattern.CreateWithInvariantCulture( "HH:mm" ); //precalculated for better performance

      /// <summary>
      /// Has a side effect: the tombstones are saved to the database here, before the Termin row is
      /// stored. Calling this method therefore persists them even if the returned row is never
      /// saved. Each tombstone pairs the Termin id with one excluded occurrence index.
      /// </summary>
      private Termin CreateDBTablesTermin( TerminlisteWebServiceItem t, IReadOnlyCollection<Mitarbeiter> maList )
      {
         var tombstones = t.Tombstones.Select( ts => new TerminTombstone() {TerminId = t.Id, Index = ts} ).ToList();
         SaveObjects( tombstones, true );

         var ma = new List<Mitarbeiter>();
         // A resource id with no matching employee in maList is dropped without notice, so
         // Ressources can be shorter than t.Ressources. A repeated id adds the same employee
         // twice.
         foreach( var id in t.Ressources )
         {
            Mitarbeiter mitarbeiter = maList.FirstOrDefault( m => m.Id == id );
            if( mitarbeiter != null )
               ma.Add( mitarbeiter );
         }

         return new Termin()
         {
            Id = t.Id,
            AuftragsId = t.AuftragsId,
            VonUtc = DateTime.Parse( t.VonUtc ).ToString( "s" ),
            BisUtc = DateTime.Parse( t.BisUtc ).ToString( "s" ),
            Betreff = t.Betreff,
            Beschreibung = t.Beschreibung,
            Ort = t.Ort,
            ErstellerNachname = t.ErstellerNachname,
            ErstellerVorname = t.ErstellerVorname,
            VerantwortlicherId = t.VerantwortlicherId,
            Tombstones = tombstones,
            WiederholungsintervallId = t.WiederholungsintervallId,
            Wiederholungsfrequenz = t.Wiederholungsfrequenz,
            EndeDatum = t.EndeDatum,
            Wiederholungsanzahl = t.Wiederholungsanzahl,
            WochentagMontag = t.WochentagMontag,
            WochentagDienstag = t.WochentagDienstag,
            WochentagMittwoch = t.WochentagMittwoch,
            WochentagDonnerstag = t.WochentagDonnerstag,
            WochentagFreitag = t.WochentagFreitag,
            WochentagSamstag = t.WochentagSamstag,
            WochentagSonntag = t.WochentagSonntag,
            TagDesMonats = t.TagDesMonats,
            TagDerWoche = t.TagDerWoche,
            UnterDerWoche = t.UnterDerWoche,
            GanzerTag = t.GanzerTag,
            TerminartId = t.TerminartId,
            Ressources = ma,
            LastUpdateUtc = DateTime.Parse( t.LastUpdateUtc ).ToString( "s" ),
            Abgleichszeitpunkt = DateTime.Parse( t.Abgleichszeitpunkt ).ToString( "s" )
         };
      }

      public IEnumerable<ITermin> GetAlleTermine()
      {
         // The always-true filter loads every Termin. Passing false loads only its direct
         // children, such as tombstones and resources, and not their children in turn.
         return _dbConn.GetAllWithChildren<Termin>( ta => true, false ).Select( CreateBOImplTermin );
      }

      public IEnumerable<ITermin> GetAlleTermineFuerMitarbeiter( IReadOnlyCollection<RessourceId> ids )
      {
         // Works in two steps: it first collects the Termin ids from the employee-to-Termin link
         // table, then loads those Termine. A Termin shared by several of the given employees is
         // still returned once. An empty id list gives an empty result.
         List<int> maIds = ids.Select( s => s.Value ).ToList();
         var maTermineId = GetObjects<MitarbeiterTermin>( mt => maIds.Contains( mt.MitarbeiterId ) ).Select( t => t.TerminId ).ToList();
         return _dbConn.GetAllWithChildren<Termin>( ta => maTermineId.Contains( ta.Id ), false ).Select( CreateBOImplTermin );
      }

      /// <summary>
      /// Nullable ids become Maybe values. Von and Bis keep the stored clock values unchanged,
      /// while LastUpdate is shifted into the device time zone by
      /// ConvertDateTimeUtcSortable2LocalDateTime.
      /// </summary>
      private static ITermin CreateBOImplTermin( Termin t )
      {
         return new BusinessLayer.Domainmodel.Implementation.Termin
         {
            Id = new TerminId( t.Id ),
            AuftragsId = t.AuftragsId != null ? Maybe.Some( new AuftragId( t.AuftragsId.Value ) ) : Maybe.None(),
            Von = DateTime.Parse( t.VonUtc ).ToLocalDateTime(),
            Bis = DateTime.Parse( t.BisUtc ).ToLocalDateTime(),
            Betreff = t.Betreff,
            Beschreibung = t.Beschreibung,
            Ort = t.Ort,
            ErstellerNachname = t.ErstellerNachname,
            ErstellerVorname = t.ErstellerVorname,
            VerantwortlicherId = t.VerantwortlicherId != null ? Maybe.Some( new RessourceId( t.VerantwortlicherId.Value ) ) : Maybe.None(),
            Tombstones = t.Tombstones.Select( ts => ts.Index ).ToList(),
            WiederholungsintervallId = t.WiederholungsintervallId,
            Wiederholungsfrequenz = t.Wiederholungsfrequenz,
            EndeDatum = !string.IsNullOrEmpty( t.EndeDatum ) ? Maybe.Some( DbDatePattern.Parse( t.EndeDatum ).Value ) : Maybe.None(),
            Wiederholungsanzahl = t.Wiederholungsanzahl,
            WochentagMontag = t.WochentagMontag,
            WochentagDienstag = t.WochentagDienstag,
            WochentagMittwoch = t.WochentagMittwoch,
            WochentagDonnerstag = t.WochentagDonnerstag,
            WochentagFreitag = t.WochentagFreitag,
            WochentagSamstag = t.WochentagSamstag,
            WochentagSonntag = t.WochentagSonntag,
            TagDesMonats = t.TagDesMonats,
            TagDerWoche = t.TagDerWoche,
            UnterDerWoche = t.UnterDerWoche,
            GanzerTag = t.GanzerTag,
            TerminartId = new TerminartId( t.TerminartId ),
            Ressources = t.Ressources.Select( r => new RessourceId( r.Id ) ).ToList(),
            LastUpdate = ConvertDateTimeUtcSortable2LocalDateTime( t.LastUpdateUtc ),
            Abgleichszeitpunkt = DateTime.SpecifyKind( DateTime.Parse( t.Abgleichszeitpunkt ), DateTimeKind.Utc ).ToInstant()
         };
      }

      /// <summary>
      /// Treats the stored text as UTC and converts it into the device's system time zone. For
      /// example, a stored 10:00 becomes 11:00 in a zone one hour ahead of UTC.
      /// </summary>
      private static LocalDateTime ConvertDateTimeUtcSortable2LocalDateTime( [JetBrains.Annotations.NotNull] string dateTimeUtc )
      {
         return DateTime.SpecifyKind( DateTime.Parse( dateTimeUtc ), DateTimeKind.Utc ).ToInstant().InZone( DateTimeZoneProviders.Tzdb.GetSystemDefault() ).LocalDateTime;
      }

      public int DeleteTerminliste( IReadOnlyCollection<int> idList )
      {
         // Passes through the result of DeleteObjects for the given ids.
         return DeleteObjects<Termin>( idList, true );
      }


      public void StoreTerminarten( IReadOnlyCollection<TerminartWebServiceItem> objList )
      {
         // A null list leaves the stored Terminarten untouched. An empty list clears them all.
         if( objList == null )
            return;

         // All rows are built before anything is deleted, so an exception while mapping leaves the
         // table as it was. The delete and the transactional insert that follow are separate
         // steps.
         var dbTables = objList.Select( ta => CreateDBTablesTerminart( ta ) ).ToList();
         DeleteAllObjects<Terminart>( false );
         _dbConn.InsertAll( dbTables, true );
      }

      private static Terminart CreateDBTablesTerminart( TerminartWebServiceItem ta )
      {
         return new Terminart
         {
            Id = ta.Id,
            Bezeichnung = ta.Bezeichnung,
            FarbeHex = ta.FarbeHex,
            Auslastungsrelevant = ta.Auslastungsrelevant,
            StatusId = ta.StatusId
         };
      }

      private static ITerminart CreateBOImplTerminart( Terminart ta )
      {
         var terminart = new BusinessLayer.Domainmodel.Implementation.Terminart();

         terminart.Id = new TerminartId( ta.Id );
         terminart.Bezeichnung = ta.Bezeichnung;
         // Parses the hex text with Xamarin.Forms and converts the result to System.Drawing.Color.
         terminart.Farbe = (System.Drawing.Color) global::Xamarin.Forms.Color.FromHex( ta.FarbeHex );
         terminart.Auslastungsrelevant = ta.Auslastungsrelevant;
         // The number is cast without a range check, so a value not defined in EStatus passes
         // through as is.
         terminart.StatusId = (EStatus) ta.StatusId;

         return terminart;
      }

      public IEnumerable<ITerminart> GetAlleTerminarten()
      {
         // The always-true filter returns every stored Terminart, each mapped to a domain object.
         return GetObjects<Terminart>( ta => true ).Select( CreateBOImplTerminart );
      }
   }
}
