/*
 * Records an overnight stay of a resource on a date for an order or manual order, with kind,
 * remark, status and a transfer flag.
 */
using System;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Uebernachtungsbuchung : IUebernachtungsbuchung
    {
		public Guid Uuid { get; set; }

		LocalDate _datum;
		/// <summary>
		/// Each set also refreshes DatumText with the short pattern "d" and a null provider, which
		/// NodaTime resolves to the current culture. DatumText stays null until Datum is first set.
		/// </summary>
		public LocalDate Datum 
		{ 
			get
            {
				return _datum;
            }
			set
            {
				_datum = value;

				DatumText = _datum.ToString("d", null);
			}
		}
		public string DatumText { get; set; }

		public RessourceId RessourceId { get; set; }

		public AuftragId? AuftragsId { get; set; }

		public Guid? HandauftragsId { get; set; }

		public DateTime ZeitstempelUtc { get; set; }

		public string ZeitstempelZone { get; set; }

		public int UebernachtungsartId { get; set; }

		public string Bemerkung { get; set; }

		public EStatus Status { get; set; }
        
		public bool Uebertragen { get; set; }
    }
}
