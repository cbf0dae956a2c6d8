/*
 * Customer contact data: an address plus name, contact person, phone, fax and email as strings.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IKundendaten
    {
        IAdresse Adresse { get; set; }

        string Kundenname { get; set; }

        string Ansprechpartner { get; set; }

        string Telefonnummer { get; set; }

        string Faxnummer { get; set; }

        string Emailadresse { get; set; }
    }
}
