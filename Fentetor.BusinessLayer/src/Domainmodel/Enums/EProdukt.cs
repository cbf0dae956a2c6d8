/*
 * Lists the products a user or employee can be assigned, each with a Beschreibung label equal to
 * its own name.
 */
using Fentetor.BusinessLayer.Domainmodel.SystemExtensions;

namespace Fentetor.BusinessLayer.Domainmodel.Enums
{
    public enum EProdukt
    {
        [Beschreibung("DSO")]
        DSO = 0,
        
        [Beschreibung("CAPAX")]
        CAPAX = 1,

        [Beschreibung("VisualFENTETOR")]
        VisualFENTETOR = 2,
    }
}
