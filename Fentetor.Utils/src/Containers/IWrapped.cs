/*
 * Converts both ways between a wrapper value and the value it wraps.
 */
namespace Fentetor.Utils.Containers {
    public interface IWrapped<TWrap, TWrapped> {
        TWrapped From(TWrap wrap);
        TWrap Into(TWrapped wrapped);
    }
}
