/*
 * An appointment type with a typed id, name, colour, status and an Auslastungsrelevant flag.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using System.Drawing;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface ITerminart
    {
        TerminartId Id { get; set; }

        string Bezeichnung { get; set; }

        Color Farbe { get; set; }

        bool Auslastungsrelevant { get; set; }

        /// <summary>
        /// StatusId holds an EStatus value, not an id.
        /// </summary>
        EStatus StatusId { get; set; }
    }
}
