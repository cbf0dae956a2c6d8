/*
 * QualifikationRessourceId is a typed int key kept distinct from QualifikationId and RessourceId,
 * so none can be passed for another. A converter maps it to and from int. Equality, hash and text
 * read only Value.
 */
using Fentetor.Utils.Containers;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct QualifikationRessourceId : IEquatable<QualifikationRessourceId>
    {
        public QualifikationRessourceId(int value) => Value = value;
        public int Value { get; }

        public bool Equals(QualifikationRessourceId other) => Value == other.Value;
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (obj is QualifikationRessourceId c) return Equals(c);
            // A QualifikationId or RessourceId with the same number, once boxed, compares false.
            return false;
        }
        public override int GetHashCode() => Value;
        public override string ToString() => $"QualifikationRessourceId #{Value}";

        public static bool operator ==(QualifikationRessourceId left, QualifikationRessourceId right) => left.Equals(right);
        public static bool operator !=(QualifikationRessourceId left, QualifikationRessourceId right) => !left.Equals(right);

        public static implicit operator QualifikationRessourceId(int id) => new QualifikationRessourceId(id);
    }

    public readonly struct WrappedQualifikationRessourceId : IWrapped<QualifikationRessourceId, int>
    {
        public int From(QualifikationRessourceId wrap) => wrap.Value;
        /// <summary>
        /// The round trip holds both ways: Into(From(x)) equals x, and From(Into(n)) is n.
        /// </summary>
        public QualifikationRessourceId Into(int wrapped) => (QualifikationRessourceId)wrapped;
    }

}
