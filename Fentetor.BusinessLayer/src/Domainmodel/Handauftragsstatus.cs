/*
 * States of a Handauftrag; the values skip 1, 3 and 4, and -1 marks a processing error.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public enum Handauftragsstatus
    {
        Verarbeitungsfehler = -1,
        Neu = 0,
        Uebernommen = 2,
        Zugeordnet = 5,
    }
}
