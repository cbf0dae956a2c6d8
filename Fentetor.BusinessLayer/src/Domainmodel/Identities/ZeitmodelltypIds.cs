/*
 * Wraps an int in a distinct identifier struct whose equality, hash and == all come from Value.
 * WrappedZeitmodelltypId is an IWrapped adapter that converts to and from int. An int converts
 * into the identifier implicitly, but the reverse needs Value or From. A default instance has
 * Value 0.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    using Fentetor.Utils.Containers;

    public readonly struct ZeitmodelltypId : System.IEquatable<ZeitmodelltypId>
    {
        public ZeitmodelltypId(System.Int32 value) => Value = value;

        public System.Int32 Value { get; }

        public System.Boolean Equals(ZeitmodelltypId other) => Value == other.Value;
        /// <summary>
        /// A boxed int does not match this pattern, so Equals((object)5) is false even when Value
        /// is 5.
        /// </summary>
        public override System.Boolean Equals(System.Object obj)
            => obj switch
            {
                null => false,
                ZeitmodelltypId c => Equals(c),
                _ => false
            };
        public override System.Int32 GetHashCode() => Value;

        /// <summary>
        /// Example: Value 5 prints "ZeitmodelltypId #5".
        /// </summary>
        public override System.String ToString() => $"ZeitmodelltypId #{Value}";

        public static System.Boolean operator ==(ZeitmodelltypId left, ZeitmodelltypId right) => left.Equals(right);
        public static System.Boolean operator !=(ZeitmodelltypId left, ZeitmodelltypId right) => !left.Equals(right);
        public static implicit operator ZeitmodelltypId (System.Int32 id) => new ZeitmodelltypId(id);
    }

    public readonly struct WrappedZeitmodelltypId : IWrapped<ZeitmodelltypId, System.Int32>
    {
        public System.Int32 From(ZeitmodelltypId wrap) => wrap.Value;
        /// <summary>
        /// The cast runs the implicit int conversion declared on ZeitmodelltypId.
        /// </summary>
        public ZeitmodelltypId Into(System.Int32 wrapped) => (ZeitmodelltypId)wrapped;
    }
}
