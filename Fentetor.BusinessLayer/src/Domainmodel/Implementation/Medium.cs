/*
 * Describes a stored media file by path, MIME type and zoned timestamp. It is linked to an order
 * or manual order, a form, a Leistung id and its recorder, and carries a transfer flag.
 */
using System;
using NodaTime;
using Fentetor.BusinessLayer.Domainmodel.Identities;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	public class Medium : IMedium
	{

		public int Id { get; set; }

		public string Dateipfad { get; set; }

		public string Mimetype { get; set; }

		public string Typ { get; set; }

		public ZonedDateTime Zeitstempel { get; set; }

		public int? AuftragsId { get; set; }

		public Guid? HandauftragsId { get; set; }

		public RessourceId ErfasserId { get; set; }

        public Guid? FormularId { get; set; }

        public int LeistungsId { get; set; }

		public string Bemerkung { get; set; }

		public bool IstUebertragen { get; set; }

    }
}
