/*
 * Describes a kind of overnight stay by id, name, status and last change time in UTC.
 */
using System;
using Fentetor.BusinessLayer.Domainmodel.Types;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Uebernachtungsart : IUebernachtungsart
    {
        public int Id { get; set; }

        public string Bezeichnung { get; set; }

        public DateTime AenderungszeitpunktUtc { get; set; }

        public EStatus Status { get; set; }
    }
}
