/*
 * Records one data synchronisation: an id, which kind of sync it was, and when it happened. The
 * time is a NodaTime Instant, a global point in time with no zone attached. All three properties
 * are freely settable.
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
	using Fentetor.BusinessLayer.Domainmodel.Types;
	using Fentetor.Utils.Extensions;

	public class Datenabgleich : IDatenabgleich
	{
		public int Id
		{
			get;
			set;
		}

		public Abgleichtyp Abgleichtyp
		{
			get;
			set;
		}

		public Instant Zeitstempel
		{
			get;
			set;
		}
	}
}
