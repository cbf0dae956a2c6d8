/*
 * Read-only view of a resource keyed by int: address, colour, departments, status and daily
 * capacity.
 */
using Fentetor.BusinessLayer.Domainmodel.Enums;
using System.Collections.Generic;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IRessource : IEntity<int>
    {
        IAdresse Adresse { get; }

        string Farbe { get; }

        IEnumerable<IAbteilung> Abteilungen { get; }

        ERessourcenstatus Ressourcenstatus { get; }

        int Tageskapazitaet { get; }
    }
}
