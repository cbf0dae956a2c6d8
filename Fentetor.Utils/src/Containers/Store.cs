/*
 * Pairs a getter for a field with a function that builds a TType from a field value, exposed as
 * two delegates. Store.Create takes put before get.
 */
namespace Fentetor.Utils.Containers {
    public sealed class Store<TField, TType> {
        public readonly System.Func<TField> Get;

        public readonly System.Func<TField, TType> Put;

        internal Store(System.Func<TField, TType> put, System.Func<TField> get) {
            Put = put;
            Get = get;
        }
    }

    public static class Store {
        public static Store<TField, TType> Create<TField, TType>(System.Func<TField, TType> put, System.Func<TField> get) => new Store<TField, TType>(put, get);
    }
}
