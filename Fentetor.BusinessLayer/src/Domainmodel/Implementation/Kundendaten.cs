/*
 * Holds customer contact data: an address, name, contact person, phone, fax and email, all
 * settable with no constructor.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	using Fentetor.BusinessLayer.Domainmodel.Writable;

	internal class Kundendaten : IKundendaten
	{
		public IAdresse Adresse
		{
			get;
			set;
		}

		public string Kundenname
		{
			get;
			set;
		}

		public string Ansprechpartner
		{
			get;
			set;
		}

		public string Telefonnummer
		{
			get;
			set;
		}

		public string Faxnummer
		{
			get;
			set;
		}

		public string Emailadresse
		{
			get;
			set;
		}
	}
}
