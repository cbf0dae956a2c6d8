/*
 * Holds one deputy assignment for notifications: a date range from Von to Bis, the address being
 * covered and the deputy's address, each kept both as an object and as a typed id. All values come
 * in through the one constructor and stay settable afterwards.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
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
	
	internal class Benachrichtigungsstellvertretung : IBenachrichtigungsstellvertretung
	{
		public int Id
		{
			get;
			set;
		}
		public LocalDate Von
		{
			get;
			set;
		}
		public LocalDate Bis
		{
			get;
			set;
		}
		public IBenachrichtigungsadresse Adresse
		{
			get;
			set;
		}
		public Id<IBenachrichtigungsadresse> AdresseId
		{
			get;
			set;
		}
		public IBenachrichtigungsadresse Stellvertreter
		{
			get;
			set;
		}
		public Id<IBenachrichtigungsadresse> StellvertreterId
		{
			get;
			set;
		}
		
		/// <summary>
		/// Each argument is stored exactly as given. Von is not compared with Bis, and the address
		/// objects are not matched against their id values.
		/// </summary>
		public Benachrichtigungsstellvertretung(int id, LocalDate von, LocalDate bis, IBenachrichtigungsadresse adresse, Id<IBenachrichtigungsadresse> adresseId, IBenachrichtigungsadresse stellvertreter, Id<IBenachrichtigungsadresse> stellvertreterId)
		{
			this.Id = id;
			this.Von = von;
			this.Bis = bis;
			this.AdresseId = adresseId;
			this.StellvertreterId = stellvertreterId;
			
			this.Adresse = adresse;
			this.Stellvertreter = stellvertreter;
		}
	}
}
