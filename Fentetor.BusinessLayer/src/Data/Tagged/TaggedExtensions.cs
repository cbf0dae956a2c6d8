/*
 * Lets a plain decimal, double or int be tagged with an explicitly named unit, e.g. 5.Tagged<X>().
 */
namespace Fentetor.BusinessLayer.Data.Tagged
{
    public static class TaggedExtensions
    {
        public static TaggedDec<TUnit> Tagged<TUnit>(this decimal val) => val;
        public static TaggedDouble<TUnit> Tagged<TUnit>(this double val) => val;
        public static TaggedInt<TUnit> Tagged<TUnit>(this int val) => val;
    }
}
