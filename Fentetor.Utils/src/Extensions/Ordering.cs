/*
 * Three-way comparison result used by interval lookups: lower, equal or greater.
 */
using Fentetor.Utils.Containers;

namespace Fentetor.Utils.Extensions {
    public enum Ordering {
        LowerThan,
        Equal,
        GreaterThan
    }
}
