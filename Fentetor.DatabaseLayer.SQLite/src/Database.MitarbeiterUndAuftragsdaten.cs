/*
 * Stores and reads the SQLite rows for employees, group-leader links, each recorder's last
 * employee selection, balance lists (Saldoliste) and absence types (Fehlzeit) as one part of the
 * partial Database class. Server items are mapped to table rows by the Create… helpers, and each
 * target table is then emptied and refilled, mostly inside one transaction on the shared _dbConn
 * connection. Reads go the other way: rows are queried through GetObject/GetObjects and mapped to
 * domain implementation objects. Ids cross the boundary as RessourceId or FehlzeitId and are
 * unwrapped to their int Value for the queries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Implementation;
using Fentetor.BusinessLayer.WebServiceAccess.Items;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.DatabaseLayer.SQLite.Tables;
using NodaTime;
using NodaTime.Text;
using SQLite;
using SQLiteNetExtensions.Extensions;
using Implementation = Fentetor.BusinessLayer.Domainmodel.Implementation;

namespace Fentetor.DatabaseLayer.SQLite
{
  public partial class Database : IDatabaseService,
      IArbeitsplanRepository,
      IAuftragRepository,
      IFehlzeitRepository,
      ISaldolisteRepository,
      IAuftragsdatenRepository,
      IDatenabgleichRepository,
      IFormularRepository,
      IFormularzwischenstandRepository,
      IKonfigurationRepository,
      ILeistungRepository,
      IMediumRepository,
      IMitarbeiterRepository,
      IRessourcendateiRepository,
      IUrlaubsantragRepository,
      IZeitbuchungRepository,
      ITextbausteinRepository,
      IUebernachtungsRepository,
      IMaterialstammRepository,
      ITerminlisteRepository,
      IDisposable
  {
    public void StoreMitarbeiterMitGruppenfuehrern(IEnumerable<MitarbeiterWebServiceItem> mitarbeiter, IEnumerable<GruppenfuehrerMitarbeiterWebServiceItem> gruppenfuehrer)
    {
      // A failure rolls the whole transaction back, so the old rows stay.
      _dbConn.RunInTransaction(() => {
      // Without employees (the developer function) only the group-leader links are replaced.
      if (mitarbeiter != null)
      {
        var mitarbeiterList = new List<Tables.Mitarbeiter>();
        foreach (var ma in mitarbeiter)
        {
          mitarbeiterList.Add(CreateDBTablesMitarbeiter(ma));
        }
        // Mitarbeiter rows are replaced before the group-leader links, all inside the one
        // transaction, so nothing is written before its end and readers never see the old links next
        // to the new employee rows.
        DeleteAllObjects<Tables.Mitarbeiter>(false); //hier muss das Delete einzeln gemacht werden, wegen der Abh?ngigkeiten der Tabellen!!
        // The false argument keeps InsertAll from opening its own transaction inside the
        // RunInTransaction block that already wraps it.
        _dbConn.InsertAll(mitarbeiterList, false);
      }

      var gruppenfuehrerList = new List<GruppenfuehrerMitarbeiter>();
      // gruppenfuehrer is enumerated with no null check, so even a call that only refreshes the
      // links must pass a collection; an empty one just clears the link table.
      foreach (var gruppenfuehrerMitarbeiter in gruppenfuehrer)
      {
        // Flattens one leader entry into one row per employee: GruppenfuehrerId 7 with
        // MitarbeiterIds [3, 4] yields rows (7, 3) and (7, 4). Repeated ids are kept as separate
        // rows.
        var gfListe = gruppenfuehrerMitarbeiter.MitarbeiterIds.Select(ma => new GruppenfuehrerMitarbeiter { GruppenfuehrerId = gruppenfuehrerMitarbeiter.GruppenfuehrerId, MitarbeiterId = ma }).ToList();
        gruppenfuehrerList.AddRange(gfListe);
      }
      DeleteAllObjects<GruppenfuehrerMitarbeiter>(false); //hier muss das Delete einzeln gemacht werden, wegen der Abh?ngigkeiten der Tabellen!!
      _dbConn.InsertAll(gruppenfuehrerList, false);
      });
    }

    #region Mitarbeiter

    /// <summary>
    /// Keeps whichever employee row the query returns first and deletes all others: rows with ids
    /// [5, 8, 9] lead to deleting [8, 9]. With zero or one row it returns without touching the
    /// table.
    /// </summary>
    public void EntwicklungsfunktionMitarbeiterTabelleLeeren()
    {
      //alle Ids der ma's holen. Wenn es mehr als 1 gibt, dann alle l?schen bis auf den ersten
      var list = GetObjects<Tables.Mitarbeiter>(m => true).ToList();
      var loeschIds = new List<int>();
      if (list.Count > 1)
      {
        loeschIds.AddRange(list.Select(m => m.Id));
        loeschIds.RemoveAt(0);
      }
      else
      {
        return;
      }
      DeleteObjects<Tables.Mitarbeiter>(loeschIds, true);
    }

    public IReadOnlyCollection<IMitarbeiter> GetAlleMitarbeiter()
    {
      // Every row is mapped; ToList makes the query and mapping run before the method returns.
      var allMitarbeiter = GetObjects<Tables.Mitarbeiter>(m => true).Select(dbobj => CreateBOImplMitarbeiter(dbobj));
      return allMitarbeiter.ToList();
    }

    public IMitarbeiter GetMitarbeiter(RessourceId id)
    {
      var maDb = GetObject<Tables.Mitarbeiter>(ma => ma.Id == id.Value);

      return maDb == null ? null : CreateBOImplMitarbeiter(maDb);
    }

    public IReadOnlyCollection<IMitarbeiter> GetMitarbeiterList(IReadOnlyCollection<RessourceId> ids)
    {
      // An empty id collection yields null rather than an empty list, so callers must handle null.
      if (!ids.Any())
      {
        return null;
      }
      var idList = ids.Select(id => id.Value);
      var maDb = GetObjects<Tables.Mitarbeiter>(ma => idList.Contains(ma.Id));

      // Each id that has no row is simply absent from the result, so it can be shorter than ids.
      return maDb?.Select(ma => CreateBOImplMitarbeiter(ma)).ToList();
    }

    public IMitarbeiter GetMitarbeiterMitApp2Id(int app2Id)
    {
      // Stored App2Id values come from GetValueOrDefault, so employees without an App2Id hold the
      // default value and match a query for it.
      var maDb = GetObject<Tables.Mitarbeiter>(ma => ma.App2Id == app2Id);

      return maDb == null ? null : CreateBOImplMitarbeiter(maDb);
    }

    /// <summary>
    /// Unlike GetMitarbeiterList, an empty input here gives an empty list, not null.
    /// </summary>
    public IEnumerable<IMitarbeiter> GetMitarbeiter(IEnumerable<RessourceId> mitarbeiterIds)
    {
      var intIds = mitarbeiterIds.Select(m => m.Value).ToList();
      var allMitarbeiter = GetObjects<Tables.Mitarbeiter>(m => intIds.Contains(m.Id)).Select(dbobj => CreateBOImplMitarbeiter(dbobj));
      return allMitarbeiter.ToList();
    }

    private static Implementation.Mitarbeiter CreateBOImplMitarbeiter(Tables.Mitarbeiter dbobj)
    {
      // The arguments are positional and must stay in this constructor's order; WebAppId, App2Id
      // and FormId are passed as stored, defaults included.
      return new Implementation.Mitarbeiter(dbobj.Id, dbobj.Personalnummer, dbobj.Anrede, dbobj.Vorname, dbobj.Nachname, dbobj.Qualifikation, dbobj.WebAppId, dbobj.App2Id, dbobj.FormId, dbobj.Kuerzel);
    }

    private static Tables.Mitarbeiter CreateDBTablesMitarbeiter(MitarbeiterWebServiceItem ma)
    {
      // The server mapping sets neither WebAppId nor FormId, so rows written from server data keep
      // the table type's defaults for both.
      return new Tables.Mitarbeiter
      {
        Id = ma.Id,
        Personalnummer = ma.Personalnummer,
        Anrede = ma.Anrede,
        Vorname = ma.Vorname,
        Nachname = ma.Nachname,
        Qualifikation = ma.Qualifikation,
        App2Id = ma.App2Id.GetValueOrDefault(),
        Kuerzel = ma.Kuerzel
      };
    }

    private static Tables.Mitarbeiter CreateDBTablesMitarbeiter(IMitarbeiter ma)
    {
      // Used for domain objects; missing WebAppId, App2Id or FormId become their default values,
      // which reads later return instead of null.
      return new Tables.Mitarbeiter
      {
        Id = ma.Id,
        Personalnummer = ma.Personalnummer,
        Anrede = ma.Anrede,
        Vorname = ma.Vorname,
        Nachname = ma.Nachname,
        Qualifikation = ma.Qualifikation,
        WebAppId = ma.WebAppId.GetValueOrDefault(),
        App2Id = ma.App2Id.GetValueOrDefault(),
        FormId = ma.FormId.GetValueOrDefault(),
        Kuerzel = ma.Kuerzel
      };
    }

    public IGruppenfuehrer GetGruppenfuehrer(RessourceId mitarbeiterId)
    {
      // Finds the link rows where the given id is the leader; an employee who leads nobody gets
      // null, not a leader with an empty list.
      var gruppenfuehrer = GetObjects<GruppenfuehrerMitarbeiter>(g => g.GruppenfuehrerId == mitarbeiterId.Value).ToList();
      if (!gruppenfuehrer.Any())
      {
        return null;
      }
      var maNeu = new List<IMitarbeiter>();
      var mitarbeiterIds = gruppenfuehrer.Select(m => new RessourceId(m.MitarbeiterId)).ToList();
      // Linked ids without an employee row do not appear, so the team list can be shorter than the
      // number of links.
      maNeu.AddRange(GetMitarbeiter(mitarbeiterIds).Where(m => m != null).ToList());

      // The leader's own data comes from the employee table, joined with the team loaded above
      // into a Gruppenfuehrer.
      var gruppenfuehrerObj = GetObject<Tables.Mitarbeiter>(ma => ma.Id == mitarbeiterId.Value);

      return new Gruppenfuehrer(gruppenfuehrerObj.Id, gruppenfuehrerObj.Personalnummer, gruppenfuehrerObj.Anrede, gruppenfuehrerObj.Vorname, gruppenfuehrerObj.Nachname, gruppenfuehrerObj.Qualifikation, gruppenfuehrerObj.WebAppId, gruppenfuehrerObj.App2Id, gruppenfuehrerObj.FormId, maNeu, gruppenfuehrerObj.Kuerzel);
    }

    public bool CheckMitarbeiter()
    {
      return _dbConn.Table<Tables.Mitarbeiter>().Any();
    }

    #endregion Mitarbeiter

    #region Letzte Mitarbeiterauswahl

    public IReadOnlyCollection<RessourceId> GetLetzteMitarbeiterauswahl(RessourceId erfasserId)
    {
      // The Where filter runs against the table; AsEnumerable moves the RessourceId projection
      // into memory, where the constructor can run.
      return new ReadOnlyCollection<RessourceId>(_dbConn.Table<Tables.LetzteMitarbeiterauswahl>().Where(lma => lma.ErfasserId == erfasserId.Value).AsEnumerable().Select((Tables.LetzteMitarbeiterauswahl lma) => new RessourceId(lma.MitarbeiterId)).ToList());
    }

    public void StoreLetzteMitarbeiterauswahl(RessourceId erfasserId, IEnumerable<RessourceId> mitarbeiterIds)
    {
      // Replaces only this recorder's saved selection; rows of other ErfasserIds stay. Deletion
      // and insertion sit between BeginTransaction and Commit so they are written together.
      _dbConn.BeginTransaction();
      var loescheIds = _dbConn.Table<Tables.LetzteMitarbeiterauswahl>().Where(lma => lma.ErfasserId == erfasserId.Value).AsEnumerable().Select(lma => lma.Id).ToList();
      DeleteObjects<Tables.LetzteMitarbeiterauswahl>(loescheIds, false);
      // Each id becomes one row, inserted in the order given, so a read returns the selection with
      // the same ids.
      var objektListe = mitarbeiterIds.Select(maid => maid.Value).ToList().Select(intId => new Tables.LetzteMitarbeiterauswahl { ErfasserId = erfasserId.Value, MitarbeiterId = intId });
      SaveObjects(objektListe, false);
      _dbConn.Commit();
    }

    #endregion Letzte Mitarbeiterauswahl

    #region Auftrag-Arbeitsplan-Leistung-Fehlzeiten-Saldoliste-Ansprechpartner

    /// <summary>
    /// Each argument that is null leaves its table unchanged; an empty collection clears that
    /// table. All replacements share one transaction and land together, or on a failure none.
    /// </summary>
    public void StoreAuftragsdaten(IReadOnlyCollection<AuftragsordnerWebServiceItem> auftragsordner, IReadOnlyCollection<AuftraegeWebServiceItem> auftraege, IReadOnlyCollection<ArbeitsplanWebServiceItem> arbeitsplaene, IReadOnlyCollection<LeistungWebServiceItem> leistungen, IReadOnlyCollection<FehlzeitWebServiceItem> fehlzeiten, IReadOnlyCollection<SaldolisteWebServiceItem> saldolisten)
    {
      _dbConn.RunInTransaction(() => {
      if (auftragsordner != null)
      {
        StoreAuftragsordner(auftragsordner);
      }
      if (auftraege != null)
      {
        StoreAuftraege(auftraege);
      }
      if (arbeitsplaene != null)
      {
        StoreArbeitsplaene(arbeitsplaene);
      }
      if (leistungen != null)
      {
        StoreLeistungen(leistungen);
      }
      if (fehlzeiten != null)
      {
        StoreFehlzeiten(fehlzeiten);
      }
      if (saldolisten != null)
      {
        StoreSaldolisten(saldolisten);
      }
      });
    }

    private void StoreSaldolisten(IEnumerable<SaldolisteWebServiceItem> objectlist)
    {
      // ToList maps, and so parses, every item before the delete below, so a bad timestamp throws
      // while the old balance rows are still in place.
      var dbObjectlist = objectlist.Select(CreateDbSaldoliste).ToList();

      //erstmal alle Daten l?schen (ich gehe davon aus, dass man die saldoliste des ma immer ?ndert)
      DeleteAllObjects<Tables.Saldoliste>(false);
      _dbConn.InsertAll(dbObjectlist);
    }

    private static Tables.Saldoliste CreateDbSaldoliste(SaldolisteWebServiceItem sl)
    {
      // The server value must be extended ISO; Parse(...).Value throws on any other format, which
      // rolls the enclosing transaction back.
      var instantGes = InstantPattern.ExtendedIso.Parse(sl.ZeitstempelUtc).Value;
      // The parsed instant is written in NodaTime's own text form, which CreateBOImplSaldoliste
      // parses back with the same extended ISO pattern.
      var instant = instantGes.ToString();
      var newObject = new Tables.Saldoliste
      {
        Id = sl.Id,
        RessourceId = sl.RessourceId,
        Zeitstempel = instant,
        Ueberstundenkontostand = sl.Ueberstundenkontostand,
        ArbeitszeitAktuellerMonat = sl.ArbeitszeitAktuellerMonat,
        ArbeitszeitVormonat = sl.ArbeitszeitVormonat,
        Monatssollzeit = sl.Monatssollzeit,
        UrlaubskontoBerechnungInStunden = sl.UrlaubskontoBerechnungInStunden,
        Urlaubskontostand = sl.Urlaubskontostand,
        Jahresurlaub = sl.Jahresurlaub,
        ResturlaubVorjahr = sl.ResturlaubVorjahr,
        UrlaubGebucht = sl.UrlaubGebucht,
        UrlaubGeplant = sl.UrlaubGeplant
      };
      return newObject;
    }

    public ISaldoliste GetSaldolisteFuerMitarbeiter(RessourceId maId)
    {
      // Returns the row the query finds first for this employee, or null when the employee has no
      // balance list.
      var saldoliste = GetObject<Tables.Saldoliste>(sl => sl.RessourceId == maId.Value);
      return saldoliste == null ? null : CreateBOImplSaldoliste(saldoliste);
    }

    private static ISaldoliste CreateBOImplSaldoliste(Tables.Saldoliste sl)
    {
      var instant = InstantPattern.ExtendedIso.Parse(sl.Zeitstempel).Value;
      // The stored UTC instant is shown in the device's default time zone: 12:00Z read in a zone
      // at UTC+1 becomes local 13:00.
      var zDateTime = instant.InZone(DateTimeZoneProviders.Tzdb.GetSystemDefault());
      var ldt = zDateTime.LocalDateTime;
      var sli = new Implementation.Saldoliste
      {
        Id = sl.Id,
        RessourceId = sl.RessourceId,
        Zeitstempel = ldt,
        Ueberstundenkontostand = sl.Ueberstundenkontostand,
        ArbeitszeitAktuellerMonat = sl.ArbeitszeitAktuellerMonat,
        ArbeitszeitVormonat = sl.ArbeitszeitVormonat,
        Monatssollzeit = sl.Monatssollzeit,
        UrlaubskontoBerechnungInStunden = sl.UrlaubskontoBerechnungInStunden,
        Urlaubskontostand = sl.Urlaubskontostand,
        Jahresurlaub = sl.Jahresurlaub,
        ResturlaubVorjahr = sl.ResturlaubVorjahr,
        UrlaubGebucht = sl.UrlaubGebucht,
        UrlaubGeplant = sl.UrlaubGeplant
      };
      return sli;
    }

    private void StoreFehlzeiten(IEnumerable<FehlzeitWebServiceItem> objectlist)
    {
      // Only Id, Bezeichnung and Farbe come from the server item into the row.
      var dbObjectlist = objectlist.Select(fz => new Tables.Fehlzeit { Id = fz.Id, Bezeichnung = fz.Bezeichnung, Farbe = fz.Farbe }).ToList();

      DeleteAllObjects<Tables.Fehlzeit>(false);
      // The table is emptied and refilled, so absence types the server no longer sends disappear.
      _dbConn.InsertAll(dbObjectlist, true);
    }

    public IReadOnlyCollection<IFehlzeit> GetAlleFehlzeiten()
    {
      return GetObjects<Tables.Fehlzeit>(f => true).Select(dbobj => CreateBOImplFehlzeit(dbobj)).ToList();
    }

    public IFehlzeit GetFehlzeit(FehlzeitId? id)
    {
      // A missing id short-circuits to null without a query.
      if (id == null)
      {
        return null;
      }
      // id.Value unwraps the nullable, and its Value property gives the int key that is compared
      // with the column.
      var fzDb = GetObject<Tables.Fehlzeit>(l => l.Id == id.Value.Value);
      return fzDb == null ? null : CreateBOImplFehlzeit(fzDb);
    }

    #endregion Auftrag-Arbeitsplan-Leistung-Fehlzeiten-Saldoliste-Ansprechpartner
  }
}
