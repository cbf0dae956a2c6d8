namespace Fentetor.Utils.Extensions
{
    /// <summary>
    /// A value together with its position within a sequence.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    public sealed class Indexed<T>
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        public T Value { get; }

        /// <summary>
        /// Gets the position of the value within the sequence.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets a value indicating whether the value is the first one of the sequence.
        /// </summary>
        public bool IsFirst { get; }

        /// <summary>
        /// Gets a value indicating whether the value is the last one of the sequence.
        /// </summary>
        public bool IsLast { get; }

        /// <summary>
        /// No check ties isFirst and isLast to index; the caller supplies all three consistently.
        /// </summary>
        public Indexed(T value, int index, bool isFirst, bool isLast) {
            Index = index;
            IsFirst = isFirst;
            IsLast = isLast;
            Value = value;
        }

        /// <summary>
        /// Formats as "#index: value", e.g. "#2: abc"; a null value prints as empty text.
        /// </summary>
        public override string ToString() {
            return string.Format("#{0}: {1}", Index, Value);
        }
    }
}
