/*
 * Describes an appointment kind by name, a System.Drawing colour, a utilisation relevance flag and
 * a status held in a member named StatusId.
 */
using System.Drawing;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Terminart : ITerminart
    {
        public TerminartId Id { get; set; }

        public string Bezeichnung { get; set; }

        public Color Farbe { get; set; }

        public bool Auslastungsrelevant { get; set; }

        public EStatus StatusId { get; set; }
    }
}
