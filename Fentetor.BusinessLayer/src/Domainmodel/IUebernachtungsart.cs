/*
 * A kind of overnight stay with id, name, status and a UTC change time as System.DateTime.
 */
using Fentetor.BusinessLayer.Domainmodel.Types;
using System;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IUebernachtungsart
    {
        int Id { get; set; }

        string Bezeichnung { get; set; }

        DateTime AenderungszeitpunktUtc { get; set; }

        EStatus Status { get; set; }
    }
}
