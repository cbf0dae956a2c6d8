/*
 * Gives each kind of domain record its own integer identifier type, so an id of one kind cannot be
 * used where another kind is expected, and moving between kinds means going through Value. Every
 * identifier struct holds one int in Value, compares and hashes by that int alone, prints as a
 * label followed by " #" and the number, and can be created implicitly from an int but has no
 * conversion back. Next to each identifier sits a field-less Wrapped struct implementing
 * IWrapped<TId, int>, whose From unwraps an id to its int and whose Into builds an id from an int.
 * The types share no state and need no call order.
 */
using System;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
	/// <summary>
	/// Identifier wrapping one int. Because it is a struct, default(SoftwareupdateId) exists with
	/// Value 0 and equals new SoftwareupdateId(0), so this type alone cannot tell an unset id from
	/// id 0.
	/// </summary>
	public readonly struct SoftwareupdateId : IEquatable<SoftwareupdateId>
	{
		/// <summary>
		/// Accepts any int, including zero and negative numbers; neither this constructor nor the
		/// implicit conversion below checks the range.
		/// </summary>
		public SoftwareupdateId(int value) => Value = value;

		/// <summary>
		/// Get-only auto-property in a readonly struct, so Value is assigned only in the
		/// constructor and an instance cannot change after creation.
		/// </summary>
		public int Value { get; }

		/// <summary>
		/// Typed equality, also used by Equals(object) and by the == and != operators; two ids are
		/// equal exactly when their Values match, e.g. new SoftwareupdateId(12) equals an id
		/// converted from the int 12.
		/// </summary>
		public bool Equals(SoftwareupdateId other) => Value == other.Value;

		/// <summary>
		/// Boxed comparison for object-typed callers and non-generic collections. Null gives false,
		/// and a boxed SoftwareupdateId is compared by Value. Anything else gives false, including
		/// a boxed int 12 or another id type holding 12, because the type pattern does not apply
		/// the implicit int conversion.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is SoftwareupdateId oid) return Equals(oid);
			return false;
		}

		/// <summary>
		/// Returns Value unchanged, so ids that are equal also hash equally, as Equals requires;
		/// two ids with Value 3 both hash to 3.
		/// </summary>
		public override int GetHashCode() => Value;

		/// <summary>
		/// For Value 42 this produces "SoftwareupdateId #42".
		/// </summary>
		public override string ToString() => $"SoftwareupdateId #{Value}";

		/// <summary>
		/// Because int converts implicitly, id == 42 also compiles: 42 first becomes new
		/// SoftwareupdateId(42), and then the two Values are compared.
		/// </summary>
		public static bool operator ==(SoftwareupdateId left, SoftwareupdateId right) => left.Equals(right);

		/// <summary>
		/// Defined as the negation of Equals, so for any pair of ids exactly one of == and != is
		/// true.
		/// </summary>
		public static bool operator !=(SoftwareupdateId left, SoftwareupdateId right) => !left.Equals(right);

		/// <summary>
		/// One-way conversion: any int becomes an id without a cast, but there is no operator back
		/// to int, so callers read Value or use WrappedSoftwareupdateId.From.
		/// </summary>
		public static implicit operator SoftwareupdateId(int id) => new SoftwareupdateId(id);
	}

	/// <summary>
	/// Stateless adapter with no fields, so default(WrappedSoftwareupdateId) is a working instance.
	/// From and Into are inverses: Into(From(id)) equals id, and From(Into(7)) returns 7.
	/// </summary>
	public readonly struct WrappedSoftwareupdateId : IWrapped<SoftwareupdateId, int>
	{
		public int From(SoftwareupdateId wrap) => wrap.Value;

		/// <summary>
		/// The cast runs the implicit int conversion declared on SoftwareupdateId, which calls its
		/// constructor.
		/// </summary>
		public SoftwareupdateId Into(int wrapped) => (SoftwareupdateId) wrapped;
	}

	/// <summary>
	/// Same shape as SoftwareupdateId, but a separate type. No == is defined between the two, so
	/// comparing a SonderbuchungId with a SoftwareupdateId does not compile, even when both hold
	/// the same number.
	/// </summary>
	public readonly struct SonderbuchungId : IEquatable<SonderbuchungId>
	{
		public SonderbuchungId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(SonderbuchungId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is SonderbuchungId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		/// <summary>
		/// For Value 5 this prints "SonderbuchungId #5".
		/// </summary>
		public override string ToString() => $"SonderbuchungId #{Value}";

		public static bool operator ==(SonderbuchungId left, SonderbuchungId right) => left.Equals(right);

		public static bool operator !=(SonderbuchungId left, SonderbuchungId right) => !left.Equals(right);

		public static implicit operator SonderbuchungId(int id) => new SonderbuchungId(id);
	}

	/// <summary>
	/// Round trip through this adapter keeps the number: Into(5) gives an id with Value 5, and From
	/// of that id returns 5. Zero and negative ints pass through unchecked.
	/// </summary>
	public readonly struct WrappedSonderbuchungId : IWrapped<SonderbuchungId, int>
	{
		public int From(SonderbuchungId wrap) => wrap.Value;

		public SonderbuchungId Into(int wrapped) => (SonderbuchungId) wrapped;
	}

	/// <summary>
	/// Equal numbers in different id types stay unequal through Equals(object): new
	/// SonderbuchungseigenschaftId(4).Equals((object)new SonderbuchungId(4)) is false, because the
	/// type pattern below fails.
	/// </summary>
	public readonly struct SonderbuchungseigenschaftId : IEquatable<SonderbuchungseigenschaftId>
	{
		public SonderbuchungseigenschaftId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(SonderbuchungseigenschaftId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			// Only a boxed SonderbuchungseigenschaftId reaches the typed Equals; every other
			// object, null included, returns false.
			if(obj is SonderbuchungseigenschaftId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"SonderbuchungseigenschaftId #{Value}";

		public static bool operator ==(SonderbuchungseigenschaftId left, SonderbuchungseigenschaftId right) => left.Equals(right);

		public static bool operator !=(SonderbuchungseigenschaftId left, SonderbuchungseigenschaftId right) => !left.Equals(right);

		public static implicit operator SonderbuchungseigenschaftId(int id) => new SonderbuchungseigenschaftId(id);
	}

	/// <summary>
	/// From reads Value and Into casts through the implicit conversion, so Into(From(x)) == x holds
	/// for every id x.
	/// </summary>
	public readonly struct WrappedSonderbuchungseigenschaftId : IWrapped<SonderbuchungseigenschaftId, int>
	{
		public int From(SonderbuchungseigenschaftId wrap) => wrap.Value;

		public SonderbuchungseigenschaftId Into(int wrapped) => (SonderbuchungseigenschaftId) wrapped;
	}

	/// <summary>
	/// The hash is Value itself, so a HashSet of these ids built from Values 1, 2 and 1 holds two
	/// entries.
	/// </summary>
	public readonly struct SonderbuchungseigenschaftVorgabeId : IEquatable<SonderbuchungseigenschaftVorgabeId>
	{
		public SonderbuchungseigenschaftVorgabeId(int value) => Value = value;

		public int Value { get; }

		/// <summary>
		/// Equality looks at Value only; the struct carries nothing else.
		/// </summary>
		public bool Equals(SonderbuchungseigenschaftVorgabeId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is SonderbuchungseigenschaftVorgabeId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"SonderbuchungseigenschaftVorgabeId #{Value}";

		public static bool operator ==(SonderbuchungseigenschaftVorgabeId left, SonderbuchungseigenschaftVorgabeId right) => left.Equals(right);

		public static bool operator !=(SonderbuchungseigenschaftVorgabeId left, SonderbuchungseigenschaftVorgabeId right) => !left.Equals(right);

		public static implicit operator SonderbuchungseigenschaftVorgabeId(int id) => new SonderbuchungseigenschaftVorgabeId(id);
	}

	/// <summary>
	/// Adapter between SonderbuchungseigenschaftVorgabeId and int; it holds no state, so any
	/// instance, including default, converts the same way.
	/// </summary>
	public readonly struct WrappedSonderbuchungseigenschaftVorgabeId : IWrapped<SonderbuchungseigenschaftVorgabeId, int>
	{
		public int From(SonderbuchungseigenschaftVorgabeId wrap) => wrap.Value;

		public SonderbuchungseigenschaftVorgabeId Into(int wrapped) => (SonderbuchungseigenschaftVorgabeId) wrapped;
	}

	/// <summary>
	/// A different type from SonderbuchungseigenschaftVorgabeId despite the similar name. Ids of
	/// the two types never compare equal, even with the same Value.
	/// </summary>
	public readonly struct SonderbuchungVorgabeId : IEquatable<SonderbuchungVorgabeId>
	{
		public SonderbuchungVorgabeId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(SonderbuchungVorgabeId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is SonderbuchungVorgabeId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"SonderbuchungVorgabeId #{Value}";

		public static bool operator ==(SonderbuchungVorgabeId left, SonderbuchungVorgabeId right) => left.Equals(right);

		public static bool operator !=(SonderbuchungVorgabeId left, SonderbuchungVorgabeId right) => !left.Equals(right);

		/// <summary>
		/// Negative numbers convert too: assigning -1 gives an id with Value -1 that prints as
		/// "SonderbuchungVorgabeId #-1".
		/// </summary>
		public static implicit operator SonderbuchungVorgabeId(int id) => new SonderbuchungVorgabeId(id);
	}

	public readonly struct WrappedSonderbuchungVorgabeId : IWrapped<SonderbuchungVorgabeId, int>
	{
		public int From(SonderbuchungVorgabeId wrap) => wrap.Value;

		public SonderbuchungVorgabeId Into(int wrapped) => (SonderbuchungVorgabeId) wrapped;
	}

	/// <summary>
	/// Int-backed id compared by number alone. A StatusId is unrelated to UrlaubsantragstatusId
	/// further down, and the two cannot be compared with ==.
	/// </summary>
	public readonly struct StatusId : IEquatable<StatusId>
	{
		public StatusId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(StatusId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is StatusId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		/// <summary>
		/// For Value 2 this prints "StatusId #2".
		/// </summary>
		public override string ToString() => $"StatusId #{Value}";

		public static bool operator ==(StatusId left, StatusId right) => left.Equals(right);

		public static bool operator !=(StatusId left, StatusId right) => !left.Equals(right);

		public static implicit operator StatusId(int id) => new StatusId(id);
	}

	/// <summary>
	/// Both directions pass the int unchanged: From(new StatusId(8)) returns 8.
	/// </summary>
	public readonly struct WrappedStatusId : IWrapped<StatusId, int>
	{
		public int From(StatusId wrap) => wrap.Value;

		public StatusId Into(int wrapped) => (StatusId) wrapped;
	}

	/// <summary>
	/// Equality and hashing both depend only on Value, so a dictionary keyed by StundenkontoId
	/// finds an entry with any instance that holds the same number.
	/// </summary>
	public readonly struct StundenkontoId : IEquatable<StundenkontoId>
	{
		public StundenkontoId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(StundenkontoId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is StundenkontoId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"StundenkontoId #{Value}";

		public static bool operator ==(StundenkontoId left, StundenkontoId right) => left.Equals(right);

		public static bool operator !=(StundenkontoId left, StundenkontoId right) => !left.Equals(right);

		/// <summary>
		/// Lets an int be passed wherever a StundenkontoId parameter is expected, e.g. a call with
		/// 15 receives new StundenkontoId(15).
		/// </summary>
		public static implicit operator StundenkontoId(int id) => new StundenkontoId(id);
	}

	public readonly struct WrappedStundenkontoId : IWrapped<StundenkontoId, int>
	{
		public int From(StundenkontoId wrap) => wrap.Value;

		public StundenkontoId Into(int wrapped) => (StundenkontoId) wrapped;
	}

	/// <summary>
	/// default(TagesbewertungId) has Value 0 and prints "TagesbewertungId #0".
	/// </summary>
	public readonly struct TagesbewertungId : IEquatable<TagesbewertungId>
	{
		public TagesbewertungId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(TagesbewertungId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is TagesbewertungId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"TagesbewertungId #{Value}";

		public static bool operator ==(TagesbewertungId left, TagesbewertungId right) => left.Equals(right);

		public static bool operator !=(TagesbewertungId left, TagesbewertungId right) => !left.Equals(right);

		public static implicit operator TagesbewertungId(int id) => new TagesbewertungId(id);
	}

	/// <summary>
	/// Converts between TagesbewertungId and int without checks in either direction.
	/// </summary>
	public readonly struct WrappedTagesbewertungId : IWrapped<TagesbewertungId, int>
	{
		public int From(TagesbewertungId wrap) => wrap.Value;

		public TagesbewertungId Into(int wrapped) => (TagesbewertungId) wrapped;
	}

	/// <summary>
	/// Equal to another TagesdefinitionId exactly when the two ints match; there is no ordering, so
	/// sorting needs a comparer over Value.
	/// </summary>
	public readonly struct TagesdefinitionId : IEquatable<TagesdefinitionId>
	{
		public TagesdefinitionId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(TagesdefinitionId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is TagesdefinitionId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"TagesdefinitionId #{Value}";

		public static bool operator ==(TagesdefinitionId left, TagesdefinitionId right) => left.Equals(right);

		public static bool operator !=(TagesdefinitionId left, TagesdefinitionId right) => !left.Equals(right);

		public static implicit operator TagesdefinitionId(int id) => new TagesdefinitionId(id);
	}

	/// <summary>
	/// Into(0) returns an id equal to default(TagesdefinitionId).
	/// </summary>
	public readonly struct WrappedTagesdefinitionId : IWrapped<TagesdefinitionId, int>
	{
		public int From(TagesdefinitionId wrap) => wrap.Value;

		public TagesdefinitionId Into(int wrapped) => (TagesdefinitionId) wrapped;
	}

	/// <summary>
	/// Keeps booking ids apart from TeamId: the same int stored in a TeambuchungId and in a TeamId
	/// gives two values that cannot be compared with ==.
	/// </summary>
	public readonly struct TeambuchungId : IEquatable<TeambuchungId>
	{
		public TeambuchungId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(TeambuchungId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is TeambuchungId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		/// <summary>
		/// For Value 100 this prints "TeambuchungId #100".
		/// </summary>
		public override string ToString() => $"TeambuchungId #{Value}";

		public static bool operator ==(TeambuchungId left, TeambuchungId right) => left.Equals(right);

		public static bool operator !=(TeambuchungId left, TeambuchungId right) => !left.Equals(right);

		public static implicit operator TeambuchungId(int id) => new TeambuchungId(id);
	}

	public readonly struct WrappedTeambuchungId : IWrapped<TeambuchungId, int>
	{
		public int From(TeambuchungId wrap) => wrap.Value;

		public TeambuchungId Into(int wrapped) => (TeambuchungId) wrapped;
	}

	/// <summary>
	/// Int-backed id with value equality; two TeamId values holding 6 are equal and hash to 6.
	/// </summary>
	public readonly struct TeamId : IEquatable<TeamId>
	{
		public TeamId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(TeamId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is TeamId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"TeamId #{Value}";

		public static bool operator ==(TeamId left, TeamId right) => left.Equals(right);

		public static bool operator !=(TeamId left, TeamId right) => !left.Equals(right);

		public static implicit operator TeamId(int id) => new TeamId(id);
	}

	/// <summary>
	/// From returns Value directly, so From(default(TeamId)) returns 0.
	/// </summary>
	public readonly struct WrappedTeamId : IWrapped<TeamId, int>
	{
		public int From(TeamId wrap) => wrap.Value;

		public TeamId Into(int wrapped) => (TeamId) wrapped;
	}

	/// <summary>
	/// Same equality, hashing and conversion rules as the other ids; only the type and the printed
	/// label differ.
	/// </summary>
	public readonly struct TerminartId : IEquatable<TerminartId>
	{
		public TerminartId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(TerminartId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is TerminartId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"TerminartId #{Value}";

		public static bool operator ==(TerminartId left, TerminartId right) => left.Equals(right);

		public static bool operator !=(TerminartId left, TerminartId right) => !left.Equals(right);

		public static implicit operator TerminartId(int id) => new TerminartId(id);
	}

	/// <summary>
	/// Stateless two-way conversion between TerminartId and int.
	/// </summary>
	public readonly struct WrappedTerminartId : IWrapped<TerminartId, int>
	{
		public int From(TerminartId wrap) => wrap.Value;

		public TerminartId Into(int wrapped) => (TerminartId) wrapped;
	}

	/// <summary>
	/// Declared without readonly, unlike most ids here. Value is still a get-only auto-property set
	/// only in the constructor, but the compiler does not enforce that instance members leave the
	/// struct unchanged.
	/// </summary>
	public struct TerminerinnerungId : IEquatable<TerminerinnerungId>
	{
		public TerminerinnerungId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(TerminerinnerungId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is TerminerinnerungId oid) return Equals(oid);
			return false;
		}

		/// <summary>
		/// Hash equals Value, consistent with Equals, so equal reminder ids land in the same hash
		/// bucket.
		/// </summary>
		public override int GetHashCode() => Value;

		public override string ToString() => $"TerminerinnerungId #{Value}";

		public static bool operator ==(TerminerinnerungId left, TerminerinnerungId right) => left.Equals(right);

		public static bool operator !=(TerminerinnerungId left, TerminerinnerungId right) => !left.Equals(right);

		public static implicit operator TerminerinnerungId(int id) => new TerminerinnerungId(id);
	}

	/// <summary>
	/// Also declared without readonly; it has no fields, so it carries no state either way.
	/// </summary>
	public struct WrappedTerminerinnerungId : IWrapped<TerminerinnerungId, int>
	{
		public int From(TerminerinnerungId wrap) => wrap.Value;

		public TerminerinnerungId Into(int wrapped) => (TerminerinnerungId) wrapped;
	}

	/// <summary>
	/// Int-backed id distinct from TerminartId, TerminerinnerungId, TerminRessourceId and
	/// TerminTombstoneId, none of which compare with it.
	/// </summary>
	public readonly struct TerminId : IEquatable<TerminId>
	{
		public TerminId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(TerminId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is TerminId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"TerminId #{Value}";

		public static bool operator ==(TerminId left, TerminId right) => left.Equals(right);

		public static bool operator !=(TerminId left, TerminId right) => !left.Equals(right);

		/// <summary>
		/// For example, TerminId t = 21 creates an id with Value 21 that prints "TerminId #21".
		/// </summary>
		public static implicit operator TerminId(int id) => new TerminId(id);
	}

	public readonly struct WrappedTerminId : IWrapped<TerminId, int>
	{
		public int From(TerminId wrap) => wrap.Value;

		public TerminId Into(int wrapped) => (TerminId) wrapped;
	}

	/// <summary>
	/// Declared without readonly, like TerminerinnerungId; Value has only a getter and is assigned
	/// in the constructor.
	/// </summary>
	public struct TerminRessourceId : IEquatable<TerminRessourceId>
	{
		public TerminRessourceId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(TerminRessourceId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			// Boxed values of other types, even other id structs holding the same number, make
			// this return false.
			if(obj is TerminRessourceId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"TerminRessourceId #{Value}";

		public static bool operator ==(TerminRessourceId left, TerminRessourceId right) => left.Equals(right);

		public static bool operator !=(TerminRessourceId left, TerminRessourceId right) => !left.Equals(right);

		public static implicit operator TerminRessourceId(int id) => new TerminRessourceId(id);
	}

	/// <summary>
	/// Readonly, field-less adapter between TerminRessourceId and int.
	/// </summary>
	public readonly struct WrappedTerminRessourceId : IWrapped<TerminRessourceId, int>
	{
		public int From(TerminRessourceId wrap) => wrap.Value;

		public TerminRessourceId Into(int wrapped) => (TerminRessourceId) wrapped;
	}

	/// <summary>
	/// Int-backed id whose printed label is shorter than its type name; equality and hashing still
	/// use only Value.
	/// </summary>
	public readonly struct TerminTombstoneId : IEquatable<TerminTombstoneId>
	{
		public TerminTombstoneId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(TerminTombstoneId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is TerminTombstoneId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		/// <summary>
		/// Prints the label "TombstoneId #" rather than the full type name, e.g. "TombstoneId #9"
		/// for Value 9, so code that matches on this text must expect that label.
		/// </summary>
		public override string ToString() => $"TombstoneId #{Value}";

		public static bool operator ==(TerminTombstoneId left, TerminTombstoneId right) => left.Equals(right);

		public static bool operator !=(TerminTombstoneId left, TerminTombstoneId right) => !left.Equals(right);


		/// <summary>
		/// Any int becomes a TerminTombstoneId implicitly, with no range check.
		/// </summary>
		public static implicit operator TerminTombstoneId(int id) => new TerminTombstoneId(id);
	}

	/// <summary>
	/// Converts between TerminTombstoneId and int; the adapter's name carries only the word
	/// Tombstone.
	/// </summary>
	public readonly struct WrappedTombstoneId : IWrapped<TerminTombstoneId, int>
	{
		public int From(TerminTombstoneId wrap) => wrap.Value;
		public TerminTombstoneId Into(int wrapped) => (TerminTombstoneId) wrapped;
	}

	/// <summary>
	/// Int-backed id for which equality, hashing and conversion follow the same rules as
	/// SoftwareupdateId.
	/// </summary>
	public readonly struct UebernachtungsartId : IEquatable<UebernachtungsartId>
	{
		public UebernachtungsartId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(UebernachtungsartId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is UebernachtungsartId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"UebernachtungsartId #{Value}";

		public static bool operator ==(UebernachtungsartId left, UebernachtungsartId right) => left.Equals(right);

		public static bool operator !=(UebernachtungsartId left, UebernachtungsartId right) => !left.Equals(right);

		public static implicit operator UebernachtungsartId(int id) => new UebernachtungsartId(id);
	}

	public readonly struct WrappedUebernachtungsartId : IWrapped<UebernachtungsartId, int>
	{
		public int From(UebernachtungsartId wrap) => wrap.Value;

		/// <summary>
		/// Calls the constructor directly instead of casting through the implicit conversion. The
		/// result is the same, an id whose Value equals wrapped.
		/// </summary>
		public UebernachtungsartId Into(int wrapped) => new UebernachtungsartId(wrapped);
	}

	/// <summary>
	/// Separate from UebernachtungsartId, so the two cannot be compared with == even when both hold
	/// the same number.
	/// </summary>
	public readonly struct UebernachtungsbuchungId : IEquatable<UebernachtungsbuchungId>
	{
		public UebernachtungsbuchungId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(UebernachtungsbuchungId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is UebernachtungsbuchungId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"UebernachtungsbuchungId #{Value}";

		public static bool operator ==(UebernachtungsbuchungId left, UebernachtungsbuchungId right) => left.Equals(right);

		public static bool operator !=(UebernachtungsbuchungId left, UebernachtungsbuchungId right) => !left.Equals(right);

		public static implicit operator UebernachtungsbuchungId(int id) => new UebernachtungsbuchungId(id);
	}

	public readonly struct WrappedUebernachtungsbuchungId : IWrapped<UebernachtungsbuchungId, int>
	{
		public int From(UebernachtungsbuchungId wrap) => wrap.Value;

		/// <summary>
		/// Builds the id with the constructor, like WrappedUebernachtungsartId; From(Into(n))
		/// returns n for any int n.
		/// </summary>
		public UebernachtungsbuchungId Into(int wrapped) => new UebernachtungsbuchungId(wrapped);
	}

	/// <summary>
	/// For Value 3 this prints "UrlaubsantragstatusId #3"; a StatusId with Value 3 is a different
	/// value and compares unequal through Equals(object).
	/// </summary>
	public readonly struct UrlaubsantragstatusId : IEquatable<UrlaubsantragstatusId>
	{
		public UrlaubsantragstatusId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(UrlaubsantragstatusId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is UrlaubsantragstatusId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"UrlaubsantragstatusId #{Value}";

		public static bool operator ==(UrlaubsantragstatusId left, UrlaubsantragstatusId right) => left.Equals(right);

		public static bool operator !=(UrlaubsantragstatusId left, UrlaubsantragstatusId right) => !left.Equals(right);

		public static implicit operator UrlaubsantragstatusId(int id) => new UrlaubsantragstatusId(id);
	}

	/// <summary>
	/// Into casts via the implicit conversion, so Into(-2) yields an id with Value -2.
	/// </summary>
	public readonly struct WrappedUrlaubsantragstatusId : IWrapped<UrlaubsantragstatusId, int>
	{
		public int From(UrlaubsantragstatusId wrap) => wrap.Value;

		public UrlaubsantragstatusId Into(int wrapped) => (UrlaubsantragstatusId) wrapped;
	}

	/// <summary>
	/// Value identity only: two UrlaubskontoId values holding 11 are interchangeable in sets and
	/// dictionaries.
	/// </summary>
	public readonly struct UrlaubskontoId : IEquatable<UrlaubskontoId>
	{
		public UrlaubskontoId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(UrlaubskontoId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is UrlaubskontoId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"UrlaubskontoId #{Value}";

		public static bool operator ==(UrlaubskontoId left, UrlaubskontoId right) => left.Equals(right);

		public static bool operator !=(UrlaubskontoId left, UrlaubskontoId right) => !left.Equals(right);

		public static implicit operator UrlaubskontoId(int id) => new UrlaubskontoId(id);
	}

	/// <summary>
	/// Stateless conversion between UrlaubskontoId and int in both directions.
	/// </summary>
	public readonly struct WrappedUrlaubskontoId : IWrapped<UrlaubskontoId, int>
	{
		public int From(UrlaubskontoId wrap) => wrap.Value;

		public UrlaubskontoId Into(int wrapped) => (UrlaubskontoId) wrapped;
	}

	/// <summary>
	/// Int-backed id. Because of the implicit conversion, id != 0 compiles and tests Value against
	/// 0.
	/// </summary>
	public readonly struct WiederholungsintervallId : IEquatable<WiederholungsintervallId>
	{
		public WiederholungsintervallId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(WiederholungsintervallId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is WiederholungsintervallId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"WiederholungsintervallId #{Value}";

		public static bool operator ==(WiederholungsintervallId left, WiederholungsintervallId right) => left.Equals(right);

		public static bool operator !=(WiederholungsintervallId left, WiederholungsintervallId right) => !left.Equals(right);

		public static implicit operator WiederholungsintervallId(int id) => new WiederholungsintervallId(id);
	}

	/// <summary>
	/// Round trip through the adapter preserves the int exactly.
	/// </summary>
	public readonly struct WrappedWiederholungsintervallId : IWrapped<WiederholungsintervallId, int>
	{
		public int From(WiederholungsintervallId wrap) => wrap.Value;

		public WiederholungsintervallId Into(int wrapped) => (WiederholungsintervallId) wrapped;
	}

	/// <summary>
	/// Kept apart from ZeitbuchungsgruppeId by type, even though both hold a plain int.
	/// </summary>
	public readonly struct ZeitbuchungId : IEquatable<ZeitbuchungId>
	{
		public ZeitbuchungId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(ZeitbuchungId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is ZeitbuchungId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		/// <summary>
		/// For Value 77 this prints "ZeitbuchungId #77".
		/// </summary>
		public override string ToString() => $"ZeitbuchungId #{Value}";

		public static bool operator ==(ZeitbuchungId left, ZeitbuchungId right) => left.Equals(right);

		public static bool operator !=(ZeitbuchungId left, ZeitbuchungId right) => !left.Equals(right);

		public static implicit operator ZeitbuchungId(int id) => new ZeitbuchungId(id);
	}

	public readonly struct WrappedZeitbuchungId : IWrapped<ZeitbuchungId, int>
	{
		public int From(ZeitbuchungId wrap) => wrap.Value;

		public ZeitbuchungId Into(int wrapped) => (ZeitbuchungId) wrapped;
	}

	/// <summary>
	/// Equality and hash depend only on Value; default(ZeitbuchungsgruppeId) equals new
	/// ZeitbuchungsgruppeId(0).
	/// </summary>
	public readonly struct ZeitbuchungsgruppeId : IEquatable<ZeitbuchungsgruppeId>
	{
		public ZeitbuchungsgruppeId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(ZeitbuchungsgruppeId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is ZeitbuchungsgruppeId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"ZeitbuchungsgruppeId #{Value}";

		public static bool operator ==(ZeitbuchungsgruppeId left, ZeitbuchungsgruppeId right) => left.Equals(right);

		public static bool operator !=(ZeitbuchungsgruppeId left, ZeitbuchungsgruppeId right) => !left.Equals(right);

		public static implicit operator ZeitbuchungsgruppeId(int id) => new ZeitbuchungsgruppeId(id);
	}

	/// <summary>
	/// From(new ZeitbuchungsgruppeId(4)) returns 4, and Into(4) rebuilds an equal id.
	/// </summary>
	public readonly struct WrappedZeitbuchungsgruppeId : IWrapped<ZeitbuchungsgruppeId, int>
	{
		public int From(ZeitbuchungsgruppeId wrap) => wrap.Value;

		public ZeitbuchungsgruppeId Into(int wrapped) => (ZeitbuchungsgruppeId) wrapped;
	}

	/// <summary>
	/// Int-backed id following the same equality and conversion rules as the other ids in this
	/// namespace.
	/// </summary>
	public readonly struct ZeitmodellId : IEquatable<ZeitmodellId>
	{
		public ZeitmodellId(int value) => Value = value;

		public int Value { get; }

		public bool Equals(ZeitmodellId other) => Value == other.Value;

		public override bool Equals(object obj)
		{
			if(obj == null) return false;
			if(obj is ZeitmodellId oid) return Equals(oid);
			return false;
		}

		public override int GetHashCode() => Value;

		public override string ToString() => $"ZeitmodellId #{Value}";

		public static bool operator ==(ZeitmodellId left, ZeitmodellId right) => left.Equals(right);

		public static bool operator !=(ZeitmodellId left, ZeitmodellId right) => !left.Equals(right);

		public static implicit operator ZeitmodellId(int id) => new ZeitmodellId(id);
	}

	/// <summary>
	/// Stateless adapter; Into casts through ZeitmodellId's implicit conversion, and From reads
	/// Value.
	/// </summary>
	public readonly struct WrappedZeitmodellId : IWrapped<ZeitmodellId, int>
	{
		public int From(ZeitmodellId wrap) => wrap.Value;

		public ZeitmodellId Into(int wrapped) => (ZeitmodellId) wrapped;
	}
}
