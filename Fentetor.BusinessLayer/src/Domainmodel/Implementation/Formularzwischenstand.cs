/*
 * Holds a saved intermediate state of a form: the order it belongs to, the order label, the form
 * name and title, a zoned timestamp and the entered data as one string.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	using System;
	using NodaTime;

	public class Formularzwischenstand : IFormularzwischenstand
	{
		public int Id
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

	    public string Auftragsbezeichnung
	    {
		    get;
		    set;
	    }

	    public string Formularname
	    {
		    get;
		    set;
	    }

	    public string Formulartitel
	    {
		    get;
		    set;
	    }

	    public ZonedDateTime Zeitstempel
	    {
		    get;
		    set;
	    }

	    public string Eingabedaten
	    {
		    get;
		    set;
	    }

		/// <summary>
		/// Copies each argument as given. Unlike Formular, it does not check whether AuftragsId or
		/// HandauftragsId is set.
		/// </summary>
		public Formularzwischenstand(int id, int? auftragsId, Guid? handauftragsId, string auftragsbezeichnung, string formularname, string formulartitel, ZonedDateTime zeitstempel, string eingabedaten)
	    {
		    this.Id = id;
		    this.AuftragsId = auftragsId;
		    this.HandauftragsId = handauftragsId;
		    this.Auftragsbezeichnung = auftragsbezeichnung;
		    this.Formularname = formularname;
		    this.Formulartitel = formulartitel;
		    this.Zeitstempel = zeitstempel;
		    this.Eingabedaten = eingabedaten;
	    }
    }
}
