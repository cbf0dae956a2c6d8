using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Writable;
using Fentetor.BusinessLayer.Domainmodel.Relations;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    /// <summary>
    /// Kolonne ist einfach nur ein anderer Name für eine Ressourcengruppe
    /// </summary>
    internal class Kolonne : IKolonne
    {
        public int Id
        {
            get;
            set;
        }

        public string Bezeichnung
        {
            get;
            set;
        }
    }
}
