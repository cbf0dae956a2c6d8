/*
 * Fixed integer ids for contact kinds: five telephone kinds (1 to 5), fax (6) and three e-mail
 * kinds (7 to 9), usable as compile-time constants.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Types
{
	public class Kontaktinfoart
	{
		public const int TelefonGeschaeftlichId = 1;
		public const int TelefonMobilId = 2;
		public const int TelefonPrivatId = 3;
		public const int TelefonZentraleId = 4;
		public const int TelefonAndereId = 5;
		public const int FaxId = 6;
		public const int EmailGeschaeftlichId = 7;
		public const int EmailPrivatId = 8;
		public const int EmailAndereId = 9;
	}
}
