/*
 * Holds a name, passed to Check.NotNull on construction, under a type parameter T that the class
 * body does not use.
 */
namespace Fentetor.BusinessLayer.Data
{
    using System;
    using Fentetor.Utils;

    public class TypedKey<T>
    {
        public string Name { get; }

        public TypedKey(String name)
        {
            Check.NotNull(name, nameof(name));
            Name = name;
        }
    }
}
