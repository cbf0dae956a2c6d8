/*
 * Distinguishes a captured medium as a form (0) or a photo (1).
 */
namespace Fentetor.BusinessLayer.Domainmodel.Enums
{
    public enum EMedientyp
    {
        Formular = 0,
        Foto = 1
    }
}
