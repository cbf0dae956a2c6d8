/*
 * Gives an int its own identifier type, so a ZuschlagsdefinitionId compares only with another
 * ZuschlagsdefinitionId, by Value, and hashes to that Value. An implicit conversion accepts an
 * int; getting the int back goes through Value or through WrappedZuschlagsdefinitionId.From. That
 * adapter implements IWrapped in both directions.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    using Fentetor.Utils.Containers;

    public readonly struct ZuschlagsdefinitionId : System.IEquatable<ZuschlagsdefinitionId>
    {
        public ZuschlagsdefinitionId(System.Int32 value) => Value = value;

        public System.Int32 Value { get; }

        public System.Boolean Equals(ZuschlagsdefinitionId other) => Value == other.Value;
        /// <summary>
        /// Only a boxed ZuschlagsdefinitionId can be equal; a boxed int with the same number
        /// returns false.
        /// </summary>
        public override System.Boolean Equals(System.Object obj)
            => obj switch
            {
                null => false,
                ZuschlagsdefinitionId c => Equals(c),
                _ => false
            };
        public override System.Int32 GetHashCode() => Value;

        /// <summary>
        /// Example: Value 12 prints "ZuschlagsdefinitionId #12".
        /// </summary>
        public override System.String ToString() => $"ZuschlagsdefinitionId #{Value}";

        public static System.Boolean operator ==(ZuschlagsdefinitionId left, ZuschlagsdefinitionId right) => left.Equals(right);
        public static System.Boolean operator !=(ZuschlagsdefinitionId left, ZuschlagsdefinitionId right) => !left.Equals(right);
        public static implicit operator ZuschlagsdefinitionId (System.Int32 id) => new ZuschlagsdefinitionId(id);
    }

    public readonly struct WrappedZuschlagsdefinitionId : IWrapped<ZuschlagsdefinitionId, System.Int32>
    {
        public System.Int32 From(ZuschlagsdefinitionId wrap) => wrap.Value;
        /// <summary>
        /// The cast goes through the implicit int operator, so Into(From(x)) yields a value equal
        /// to x.
        /// </summary>
        public ZuschlagsdefinitionId Into(System.Int32 wrapped) => (ZuschlagsdefinitionId)wrapped;
    }
}
