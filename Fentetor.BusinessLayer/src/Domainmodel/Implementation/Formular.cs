/*
 * Holds a submitted form: its id, optional template id, type number, zoned timestamp, the order it
 * belongs to, the capturing resource, text details, and its material and time bookings. The
 * constructor requires exactly one order reference: either the numeric AuftragsId or the Guid
 * HandauftragsId. Every property has a public setter, and those setters do not repeat that check.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	using System;
	using System.Collections.Generic;
	using NodaTime;
	using NodaTime.Extensions;
	using Fentetor.BusinessLayer.Domainmodel.Identities;
	using Fentetor.Utils;
	using Fentetor.BusinessLayer.Domainmodel.Writable;
	using Fentetor.Utils.Containers;

	public class Formular : IFormular
    {    
	    public Guid Id
	    {
		    get;
		    set;
	    }

	    public Guid? FormularvorlageId
	    {
		    get;
		    set;
	    }

	    public int Formulartyp
	    {
		    get;
		    set;
	    }

	    public ZonedDateTime Zeitstempel
	    {
		    get;
		    set;
	    }

	    public int? AuftragsId
	    {
		    get;
		    set;
	    }

	    public Guid? HandauftragsId
	    {
		    get;
		    set;
	    }

	    public RessourceId ErfasserId
	    {
		    get;
		    set;
	    }

	    public string Adresse
	    {
		    get;
		    set;
	    }

	    public string Projekt
	    {
		    get;
		    set;
	    }

	    public LocalDate? Leistungsdatum
	    {
		    get;
		    set;
	    }

	    public string Leistungsinfo
	    {
		    get;
		    set;
	    }

	    public string Belegnummer
	    {
		    get;
		    set;
	    }

	    public string Dateiname
	    {
		    get;
		    set;
	    }

	    public IEnumerable<IMaterialbuchung> Materialbuchungen
	    {
		    get;
		    set;
	    }

	    public IEnumerable<IFormularZeitbuchung> Zeitbuchungen
	    {
		    get;
		    set;
	    }

	    /// <summary>
	    /// The two booking sequences are stored as the references passed in and are not copied
	    /// here.
	    /// </summary>
	    public Formular(Guid id, Guid? formularvorlageId, int formulartyp, ZonedDateTime zeitstempel, int? auftragsId, Guid? handauftragsId, int erfasserId, string adresse, string projekt, LocalDate? leistungsdatum, string leistungsinfo, string belegnummer, string dateiname, IEnumerable<IMaterialbuchung> materialbuchungen, IEnumerable<IFormularZeitbuchung> zeitbuchungen)
	    {
		    // These two checks enforce that exactly one reference is set. For example, (5, null)
		    // passes, while (null, null) and (5, some Guid) both throw InvalidOperationException
		    // before any property is assigned.
		    if (!auftragsId.HasValue && !handauftragsId.HasValue)
				throw new InvalidOperationException("Entweder auftragsId oder handauftragsId müssen gesetzt sein!");
			if (auftragsId.HasValue && handauftragsId.HasValue)
				throw new InvalidOperationException("auftragsId und handauftragsId dürfen nicht beide gesetzt sein!");
		    this.Id = id;
		    this.FormularvorlageId = formularvorlageId;
		    this.Formulartyp = formulartyp;
		    this.Zeitstempel = zeitstempel;
		    this.AuftragsId = auftragsId;
		    this.HandauftragsId = handauftragsId;
            // The caller passes a plain int, and it is converted to the typed RessourceId here.
            this.ErfasserId = (RessourceId)erfasserId;
		    this.Adresse = adresse;
		    this.Projekt = projekt;
		    this.Leistungsdatum = leistungsdatum;
		    this.Leistungsinfo = leistungsinfo;
		    this.Belegnummer = belegnummer;
		    this.Dateiname = dateiname;
		    this.Materialbuchungen = materialbuchungen;
		    this.Zeitbuchungen = zeitbuchungen;
	    }
    }
}
