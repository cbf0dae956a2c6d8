/*
 * Exposes one read-only attribute value of type T, covariant in T.
 */
namespace Fentetor.Utils.Containers {
    public interface IAttributed<out T> {
        T Attr { get; }
    }
}
