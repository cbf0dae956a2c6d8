/*
 * Holds a user account: login, password, names, products, status, type, electronic signature and
 * short code, all as settable properties. VollerName builds a display name from the two name
 * parts. ToString gives a short identifying text.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	using System.Collections.Generic;
	using System.Linq;
	using NodaTime;
	using Fentetor.BusinessLayer.Data.Tagged;
	using Fentetor.BusinessLayer.Domainmodel;
	using Fentetor.BusinessLayer.Domainmodel.Enums;
	using Fentetor.BusinessLayer.Domainmodel.Identities;
	using Fentetor.BusinessLayer.Domainmodel.Writable;
	using Fentetor.BusinessLayer.Domainmodel.ReadOnly;
	using Fentetor.BusinessLayer.Domainmodel.Units;
	using Fentetor.Utils;
	using Fentetor.Utils.Containers;
	using Fentetor.BusinessLayer.Domainmodel.Types;
	using Fentetor.Utils.Extensions;
	
	internal class Benutzer : IBenutzer
	{
		public Benutzer(int id, string login, string passwort, string vorname, string nachname, IEnumerable<EProdukt> produkte, Benutzerstatus status, Benutzertyp typ, string elektronischeSignatur, string kuerzel)
		{
			this.Id = id;
			this.Login = login;
			this.Passwort = passwort;
			this.Vorname = vorname;
			this.Nachname = nachname;
			this.Produkte = produkte;
			this.Status = status;
			this.Typ = typ;
			this.ElektronischeSignatur = elektronischeSignatur;
			this.Kuerzel = kuerzel;
		}
		
		/// <summary>
		/// Leaves every property at its default. The strings and Produkte stay null and Id stays 0
		/// until they are set.
		/// </summary>
		public Benutzer()
		{
		}
	
		public int Id
		{
			get;
			set;
		}
		public string Login
		{
			get;
			set;
		}
		public string Passwort
		{
			get;
			set;
		}

		public string Vorname
		{
			get;
			set;
		}
		public string Nachname
		{
			get;
			set;
		}
		public IEnumerable<EProdukt> Produkte
		{
			get;
			set;
		}
		public Benutzerstatus Status
		{
			get;
			set;
		}

		public Benutzertyp Typ
		{
			get;
			set;
		}

		/// <summary>
		/// With a non-blank Vorname, the result is "Nachname, Vorname". For example, Nachname "A"
		/// and Vorname "B" give "A, B". A null, empty or whitespace Vorname returns Nachname
		/// unchanged. string.Join treats a null Nachname as empty, so Vorname "B" alone gives ",
		/// B".
		/// </summary>
		public string VollerName
		{
			get
			{
				return !string.IsNullOrWhiteSpace(this.Vorname) ? string.Join(", ", this.Nachname, this.Vorname) : this.Nachname;
			}
		}	

		public string ElektronischeSignatur
		{
			get;
			set;
		}

		public string Kuerzel
		{
			get;
			set;
		}

		/// <summary>
		/// Only Id and the two name parts appear in the output. Login, Passwort and
		/// ElektronischeSignatur are never written into this text.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Id={0}, Nachname={1}, Vorname={2}", this.Id, this.Nachname, this.Vorname);
		}
	}	
}
