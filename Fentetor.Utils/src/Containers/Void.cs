/*
 * Unit type: every Void equals every other, each hashes to 0, and Void.Value is the default
 * instance.
 */
namespace Fentetor.Utils.Containers {
    public readonly struct Void : System.IEquatable<Void> {
        public bool Equals(Void other) => true;

        public override bool Equals(object obj) => obj is Void;

        public override int GetHashCode() => 0;

        public override string ToString() => "Void";

        public static bool operator ==(Void a, Void _) => true;
        public static bool operator !=(Void a, Void _) => false;

        public static Void Value => default;
    }
}
