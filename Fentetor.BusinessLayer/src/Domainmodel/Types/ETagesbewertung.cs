/*
 * Two day ratings: GanzerTag is 0 and thus the default, HalberTag is 1.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Types
{
    public enum ETagesbewertung
    {
        GanzerTag,
        HalberTag,
    }
}
