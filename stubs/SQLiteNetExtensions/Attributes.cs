// Stand-in for the SQLiteNetExtensions package, which NuGet here does not serve: relationship attributes that sqlite-net indexes (ForeignKey) or ignores (OneToMany, ManyToMany).
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        CascadeRead = 1,
        CascadeInsert = 2,
        All = CascadeRead | CascadeInsert
    }

    /// <summary>Marks the column that holds the primary key of a row of ForeignType.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
        public bool ReadOnly { get; set; }
    }

    /// <summary>List of the rows whose ForeignKey to this type holds this row's primary key.</summary>
    public class OneToManyAttribute : RelationshipAttribute
    {
    }

    /// <summary>List of the rows linked through IntermediateType, which has a ForeignKey to either side.</summary>
    public class ManyToManyAttribute : RelationshipAttribute
    {
        public ManyToManyAttribute(Type intermediateType)
        {
            IntermediateType = intermediateType;
        }

        public Type IntermediateType { get; }
    }
}
