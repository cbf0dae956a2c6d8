using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Writable;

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
