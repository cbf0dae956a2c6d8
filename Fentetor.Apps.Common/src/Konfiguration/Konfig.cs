/*
 * Keeps a registry of named, typed settings, each with a current value and a default, and loads
 * them from and saves them to a database. The constructor registers the base settings and their
 * defaults; subclasses can register more through the protected AddKonfig methods. Get, GetKonfig,
 * Set and TrySet work only on the in-memory objects. Laden copies database rows into them, and
 * Speichern writes back only values that differ from their defaults, so the database holds only
 * the deviations. Each setting's ETyp tag picks the conversion to and from the stored text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fentetor.Apps.Common.Logging;
using Fentetor.BusinessLayer.Data;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Utils;

namespace Fentetor.Apps.Common.Konfiguration
{
	/// <summary>
	/// The dictionary is keyed by setting name, and each entry is a Konfiguration&lt;T&gt; whose T
	/// matches its TypedKey&lt;T&gt;; all typed access relies on that pairing.
	/// </summary>
	public abstract class Konfig
	{
		/// <summary>
		/// Used only by Laden; Speichern writes through the service passed to it instead.
		/// </summary>
		private readonly IDatabaseService   _dbServ;
		private readonly Logger             _logger;

		// Schlüsselnamen für Konfigurationseinträge und default-Werte
		public static TypedKey<bool>   AbgleichAppstart        = new TypedKey<bool>("AbgleichAppstart");
		/// <summary>
		/// Each TypedKey ties a name to a value type, so Get(AbgleichAppstartMinuten) returns an
		/// int without a cast at the call site.
		/// </summary>
		public static TypedKey<int>    AbgleichAppstartMinuten = new TypedKey<int>("AbgleichAppstartMinuten");
		public static TypedKey<bool>   AbgleichMedienNurWLAN   = new TypedKey<bool>("AbgleichMedienNurWLAN");

		public static TypedKey<int>    FotoMaxBreiteHoehe      = new TypedKey<int>("FotoMaxBreiteHoehe");
		public static TypedKey<int>    FotoQualitaet           = new TypedKey<int>("FotoQualitaet");

		public static TypedKey<int>    LogfileMaxAlter         = new TypedKey<int>("LogfileMaxAlter");
		public static TypedKey<int>    MedienMaxAlter          = new TypedKey<int>("MedienMaxAlter");
		public static TypedKey<int>    ZeitbuchungenMaxAlter   = new TypedKey<int>("ZeitbuchungenMaxAlter");

		public static TypedKey<int>    FirmenId                = new TypedKey<int>("FirmenId");
		public static TypedKey<string> Kennwort                = new TypedKey<string>("Kennwort");
		public static TypedKey<int>    GeraeteId               = new TypedKey<int>("GeraeteId");

		public static readonly string  PwFuerDaten             = "PLACEHOLDER_DATA_PASSWORD";

		// Alle führenden Defaultwerte für die Konfigurationen
		private readonly Dictionary<string, IKonfiguration> _konfigs;


		/// <summary>
		/// Registration order does not matter, but names must be unique: Dictionary.Add throws
		/// ArgumentException if a subclass registers a name that is already present.
		/// </summary>
		protected Konfig(IDatabaseService dbServ, Logger logger)
		{
			_dbServ     = dbServ;
			_logger     = logger;
			_konfigs    = new Dictionary<string, IKonfiguration>();

			AddKonfigBool(AbgleichAppstart, true);
			AddKonfigInt(AbgleichAppstartMinuten, 180);
			AddKonfigBool(AbgleichMedienNurWLAN, false);

			AddKonfigInt(LogfileMaxAlter, 30);
			AddKonfigInt(MedienMaxAlter, 7);
			AddKonfigInt(ZeitbuchungenMaxAlter, 90);

			AddKonfigInt(FotoMaxBreiteHoehe, 1600);
			AddKonfigInt(FotoQualitaet, 75);

			AddKonfigInt(FirmenId, 0);
			AddKonfigString(Kennwort, "");
			AddKonfigInt(GeraeteId, 0);
		}

		protected void AddKonfigString(TypedKey<string> key, string defaultwert)
		{
			// The value starts equal to the default, so a setting counts as default until it is
			// set or loaded.
			var konfig = new Konfiguration<string>(Fentetor.BusinessLayer.Domainmodel.ETyp.String, key.Name, defaultwert, defaultwert);
			_konfigs.Add(key.Name, konfig);
		}
		protected void AddKonfigBool(TypedKey<bool> key, bool defaultwert)
		{
			var konfig = new Konfiguration<bool>(Fentetor.BusinessLayer.Domainmodel.ETyp.Bool, key.Name, defaultwert, defaultwert);
			_konfigs.Add(key.Name, konfig);
		}

		protected void AddKonfigInt(TypedKey<int> key, int defaultwert)
		{
			var konfig = new Konfiguration<int>(Fentetor.BusinessLayer.Domainmodel.ETyp.Integer, key.Name, defaultwert, defaultwert);
			_konfigs.Add(key.Name, konfig);
		}
		protected void AddKonfigDouble(TypedKey<double> key, double defaultwert)
		{
			var konfig = new Konfiguration<double>(Fentetor.BusinessLayer.Domainmodel.ETyp.Double, key.Name, defaultwert, defaultwert);
			_konfigs.Add(key.Name, konfig);
		}


		#region Getter+Setter

		/// <summary>
		/// Liefert den Wert einer Einstellung
		/// </summary>
		public T Get<T>(TypedKey<T> key)
		{
			// An unregistered name throws KeyNotFoundException from the indexer, and a name
			// registered under another value type throws InvalidCastException.
			Check.NotNull(key);
			var konfig = (Konfiguration<T>)_konfigs[key.Name];
			return konfig.Wert;
		}

		/// <summary>Abrufen der Konfiguration für eine Einstellung</summary>
		/// <returns>Gefundenes Konfiguration-Objekt</returns>
		public Konfiguration<T> GetKonfig<T>(TypedKey<T> key)
		{
			Check.NotNull(key);
			// Returns the live object, so writing its Wert changes what Get returns and what
			// Speichern writes.
			var konfig = (Konfiguration<T>)_konfigs[key.Name];
			return konfig;
		}

		/// <summary>
		/// Setzt einen neuen Wert für eine Einstellung
		/// </summary>
		public void Set<T>(TypedKey<T> key, T wert)
		{
			Check.NotNull(key);
			var konfig = (Konfiguration<T>)_konfigs[key.Name];
			// Changes only memory; the database sees the new value at the next Speichern.
			konfig.Wert = wert;
		}

		/// <summary>Versucht, für einen konfigurierten Schlüssel den konfigurierten Typen aus einem String zu erstellen und das Ergebnis zu hinterlegen.
		/// Muss z.B. für RestApi verwendet werden, da hier nur Strings übergeben werden können und Konvertierung erst in der Konfiguration stattfinden kann.</summary>
        /// <param name="name">Der Name des Schlüssels</param>
        /// <param name="wert">Der zu setzende Wert als String</param>
        /// <returns>Wurde der Wert erfolgreich gesetzt?</returns>
		public bool TrySet(string name, string wert)
		{
			// Unknown names return false without touching any setting.
			if (! _konfigs.ContainsKey(name))
				return false;

			// The registered ETyp decides how the text is parsed; the pattern match then confirms
			// that the object really has that generic type.
			var typ = _konfigs[name].Typ;

			if (typ == Fentetor.BusinessLayer.Domainmodel.ETyp.String)
			{
				if (_konfigs[name] is Konfiguration<string> kstr)
				{
					kstr.Wert = wert;
					return true;
				}
			}
			if (typ == Fentetor.BusinessLayer.Domainmodel.ETyp.Bool)
			{
				// bool.TryParse ignores case, so "true" and "False" are accepted; any other text
				// leaves the value unchanged and falls through to false.
				if (_konfigs[name] is Konfiguration<bool> kstr && bool.TryParse(wert, out var b))
				{
					kstr.Wert = b;
					return true;
				}
			}
			if (typ == Fentetor.BusinessLayer.Domainmodel.ETyp.Integer)
			{
				// For example "60" sets AbgleichAppstartMinuten to 60, while "abc" leaves it
				// unchanged and returns false.
				if (_konfigs[name] is Konfiguration<int> kstr && int.TryParse(wert, out var i))
				{
					kstr.Wert = i;
					return true;
				}
			}
			if (typ == Fentetor.BusinessLayer.Domainmodel.ETyp.Double)
			{
				if (_konfigs[name] is Konfiguration<double> kstr && double.TryParse(wert, out var d))
				{
					kstr.Wert = d;
					return true;
				}
			}

			// Reached when the text cannot be parsed or the type tag and object type disagree; the
			// current value is kept.
			return false;
		}
		#endregion

		#region Laden und Speichern
		/// <summary>
		/// Resets memory only; a later Speichern then deletes the database rows of these settings
		/// because they equal their defaults again.
		/// </summary>
		public void SetDefaults()
		{
			foreach (var kvp in _konfigs)
			{
				var konfig = kvp.Value;
				konfig.SetDefault();
			}
		}
		public void Laden()
		{
			// A setting with no database row was deleted by Speichern because it equalled its
			// default, so it falls back to that default here. Each setting is set once, so a reader
			// on another thread never sees a stored value reset to its default for a moment.
			// Database rows whose KeyId has no registered key are skipped.
			var konfigs = _dbServ.GetKonfigurationen().ToList();
			// Walks the registered settings rather than the rows, which is why rows with unknown
			// keys never take effect.
			foreach (var kvp in _konfigs)
			{
				// If several rows share a KeyId, the last one in the order returned by the service
				// wins.
				var dbkfg = konfigs.LastOrDefault(k => k.KeyId == kvp.Key);
				if (dbkfg != null)
					SetKonfig(kvp.Value, dbkfg);
				else
					kvp.Value.SetDefault();
			}
		}
		/// <summary>
		/// Dispatches on the exact runtime type, so a derived class of Konfiguration&lt;T&gt; or
		/// any other IKonfiguration only gets a debug log entry and keeps its current value.
		/// </summary>
		private void SetKonfig(IKonfiguration mykonfig, Fentetor.BusinessLayer.Domainmodel.IKonfiguration dbkonfig)
		{
			if (mykonfig.GetType() == typeof(Konfiguration<string>))
			{
				SetString(mykonfig, dbkonfig);
				return;
			}
			if (mykonfig.GetType() == typeof(Konfiguration<bool>))
			{
				SetBool(mykonfig, dbkonfig);
				return;
			}
			if (mykonfig.GetType() == typeof(Konfiguration<int>))
			{
				SetInteger(mykonfig, dbkonfig);
				return;
			}
			if (mykonfig.GetType() == typeof(Konfiguration<double>))
			{
				SetDouble(mykonfig, dbkonfig);
				return;
			}
			_logger.Debug(this.GetType(), $" Nicht unterstützte Konfiguration '{dbkonfig.KeyId}' vom Typ '{dbkonfig.Typ}'");
		}
		private void SetString(IKonfiguration mykonfig, Fentetor.BusinessLayer.Domainmodel.IKonfiguration dbkonfig)
		{
			// If the row's type disagrees, an error is logged and the in-memory value stays as it
			// was; it is not reset to the default.
			if (dbkonfig.Typ == Fentetor.BusinessLayer.Domainmodel.ETyp.String)
			{
				((Konfiguration<string>)mykonfig).Wert = dbkonfig.Wert;
				return;
			}
			_logger.Error(this.GetType(), $"Konfiguration '{dbkonfig.KeyId}' ist kein String sondern ein '{dbkonfig.Typ}'!");
		}
		private void SetBool(IKonfiguration mykonfig, Fentetor.BusinessLayer.Domainmodel.IKonfiguration dbkonfig)
		{
			// bool.Parse accepts the "True"/"False" text that SchreibeBool writes; any other
			// stored text throws FormatException out of Laden.
			if (dbkonfig.Typ == Fentetor.BusinessLayer.Domainmodel.ETyp.Bool)
			{
				((Konfiguration<bool>)mykonfig).Wert = bool.Parse(dbkonfig.Wert);
				return;
			}
			_logger.Error(this.GetType(), $"Konfiguration '{dbkonfig.KeyId}' ist kein Boolean sondern ein '{dbkonfig.Typ}'!");
		}
		private void SetInteger(IKonfiguration mykonfig, Fentetor.BusinessLayer.Domainmodel.IKonfiguration dbkonfig)
		{
			// A stored text that is not an integer, such as "1.5", throws FormatException out of
			// Laden.
			if (dbkonfig.Typ == Fentetor.BusinessLayer.Domainmodel.ETyp.Integer)
			{
				((Konfiguration<int>)mykonfig).Wert = int.Parse(dbkonfig.Wert);
				return;
			}
			_logger.Error(this.GetType(), $"Konfiguration '{dbkonfig.KeyId}' ist kein Integer sondern ein '{dbkonfig.Typ}'!");
		}
		private void SetDouble(IKonfiguration mykonfig, Fentetor.BusinessLayer.Domainmodel.IKonfiguration dbkonfig)
		{
			// Invariant culture matches SchreibeDouble, so 0.5 is stored as "0.5" and reads back
			// the same under any current culture.
			if (dbkonfig.Typ == Fentetor.BusinessLayer.Domainmodel.ETyp.Double)
			{
				((Konfiguration<double>)mykonfig).Wert = double.Parse(dbkonfig.Wert, CultureInfo.InvariantCulture);
				return;
			}
			_logger.Error(this.GetType(), $"Konfiguration '{dbkonfig.KeyId}' ist kein Double sondern ein '{dbkonfig.Typ}'!");
		}
		
		/// <summary>
		/// Every setting goes through CreateOrGetKonfiguration, but only non-default values are
		/// queued for storing; default values whose record already has an Id are queued for
		/// deletion.
		/// </summary>
		public void Speichern(IDatabaseService dbServ)
		{
			var updlist = new List<Fentetor.BusinessLayer.Domainmodel.IKonfiguration>();
			var dellist = new List<int>();

			// Die default-Werte sollen in der DB gar nicht auftauchen
			foreach (var kvp in _konfigs)
			{
				var k = kvp.Value;

				// The Typ tag picks the writer, and that writer casts to the matching
				// Konfiguration<T>; a tag that disagrees with the generic type throws
				// InvalidCastException.
				if (k.Typ == Fentetor.BusinessLayer.Domainmodel.ETyp.String)
					SchreibeString(dbServ, kvp, updlist, dellist);
				if (k.Typ == Fentetor.BusinessLayer.Domainmodel.ETyp.Bool)
					SchreibeBool(dbServ, kvp, updlist, dellist);
				if (k.Typ == Fentetor.BusinessLayer.Domainmodel.ETyp.Integer)
					SchreibeInteger(dbServ, kvp, updlist, dellist);
				if (k.Typ == Fentetor.BusinessLayer.Domainmodel.ETyp.Double)
					SchreibeDouble(dbServ, kvp, updlist, dellist);
			}
			// Stores first, then deletes; the two lists never share a setting, because each
			// setting is added to at most one of them.
			dbServ.StoreKonfigurationen(updlist);
			dbServ.DeleteKonfigurationen(dellist);
		}
		#endregion

		#region Schreiben der Konfiguration
		private static void SchreibeString(IKonfigurationRepository dbServ,
											KeyValuePair<string, IKonfiguration> k, 
											ICollection<Fentetor.BusinessLayer.Domainmodel.IKonfiguration> updlist,
											ICollection<int> dellist)
		{
			var kfg   = (Konfiguration<string>)k.Value;
			// The record comes back carrying the current value as text, ready to be stored if the
			// value differs from the default.
			var dbkfg = dbServ.CreateOrGetKonfiguration(kfg.Name, kfg.Wert, Fentetor.BusinessLayer.Domainmodel.ETyp.String);
			// Uses Equals, so comparison is ordinal and case-sensitive: "abc" differs from a
			// default of "ABC".
			if (! kfg.Wert.Equals(kfg.Defaultwert))
			{
				updlist.Add(dbkfg);
			}
			else
			{
				// An Id of 0 means there is no existing row to delete, so a default value with no
				// row causes no database work.
				if (dbkfg.Id != 0)
					dellist.Add(dbkfg.Id);
			}
		}
		private static void SchreibeBool(IKonfigurationRepository dbServ,
											KeyValuePair<string, IKonfiguration> k,
											ICollection<Fentetor.BusinessLayer.Domainmodel.IKonfiguration> updlist,
											ICollection<int> dellist)
		{
			var kfg   = (Konfiguration<bool>)k.Value;
			var dbkfg = dbServ.CreateOrGetKonfiguration(kfg.Name, kfg.Wert.ToString(), Fentetor.BusinessLayer.Domainmodel.ETyp.Bool);
			// For example, AbgleichMedienNurWLAN set to true differs from its default false, so a
			// row with text "True" is stored.
			if (kfg.Wert != kfg.Defaultwert)
			{
				updlist.Add(dbkfg);
			}
			else
			{
				if (dbkfg.Id != 0)
					dellist.Add(dbkfg.Id);
			}
		}
		private static void SchreibeInteger(IKonfigurationRepository dbServ,
											KeyValuePair<string, IKonfiguration> k,
											ICollection<Fentetor.BusinessLayer.Domainmodel.IKonfiguration> updlist,
											ICollection<int> dellist)
		{
			var kfg   = (Konfiguration<int>)k.Value;
			// For example, AbgleichAppstartMinuten at 60 is stored as "60"; set back to 180, it
			// matches the default and its row, if it has an Id, is deleted.
			var dbkfg = dbServ.CreateOrGetKonfiguration(kfg.Name, kfg.Wert.ToString(), Fentetor.BusinessLayer.Domainmodel.ETyp.Integer);
			if (kfg.Wert != kfg.Defaultwert)
			{
				updlist.Add(dbkfg);
			}
			else
			{
				if (dbkfg.Id != 0)
					dellist.Add(dbkfg.Id);
			}
		}
		private static void SchreibeDouble(IKonfigurationRepository dbServ,
											KeyValuePair<string, IKonfiguration> k,
											ICollection<Fentetor.BusinessLayer.Domainmodel.IKonfiguration> updlist,
											ICollection<int> dellist)
		{
			var kfg   = (Konfiguration<double>)k.Value;
			// Written with invariant culture so that SetDouble's invariant parse reads it back.
			var dbkfg = dbServ.CreateOrGetKonfiguration(kfg.Name, kfg.Wert.ToString(CultureInfo.InvariantCulture), Fentetor.BusinessLayer.Domainmodel.ETyp.Double);
			if (! kfg.Wert.Equals(kfg.Defaultwert))
			{
				updlist.Add(dbkfg);
			}
			else
			{
				if (dbkfg.Id != 0)
					dellist.Add(dbkfg.Id);
			}
		}
		#endregion
	}
}
