/*
 * A mutable reference cell: Value is set at construction and can be replaced through Set, and the
 * Box helper lets the type argument be inferred.
 */
namespace Fentetor.Utils.Containers
{
    public sealed class Box<T>
    {
        public Box(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }

        public void Set(T value)
        {
            Value = value;
        }
    }

    public static class Box
    {
        public static Box<T> Create<T>(T value)
        {
            return new Box<T>(value);
        }
    }
}
