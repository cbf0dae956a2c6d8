/*
 * Describes a kind of absence with an id, a name and a System.Drawing colour, all of them
 * settable.
 */
using System.Drawing;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Writable;
using Fentetor.BusinessLayer.Domainmodel.Types;
using Fentetor.Utils.Containers;
using Fentetor.Utils;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    internal class Fehlzeit : IFehlzeit
    {
        public int Id { get; set; }
        public string Bezeichnung { get; set; }
        public Color Farbe { get; set; }
    }
}
