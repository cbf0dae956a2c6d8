/*
 * Holds a manual order with both an int Id and a Guid Uuid, a parent id, a label, a status and a
 * transferred flag.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	using System;

	internal class Handauftrag : IHandauftrag
	{
		public int Id
	    {
		    get;
		    set;
	    }

		public Guid Uuid
		{
		    get;
		    set;
	    }

		public int VaterId
		{
			get;
			set;
		}

		public string Bezeichnung
		{
			get;
			set;
		}

		public Handauftragsstatus Handauftragsstatus
		{
			get;
			set;
		}

		public bool IstUebertragen
		{
			get;
			set;
		}
	}
}
