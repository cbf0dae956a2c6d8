namespace Fentetor.Utils.Containers
{
    public static partial class AtLeast1Of2
    {
        /// <summary>Marks a builder that carries the first value.</summary>
        public interface IFirst { }

        /// <summary>Marks a builder that carries the second value.</summary>
        public interface ISecond { }
    }
}
