/*
 * Holds one named setting with its type tag, current value and fixed default, and can compare the
 * value with the default or reset it.
 */
using System;
using Fentetor.BusinessLayer.Domainmodel;

namespace Fentetor.Apps.Common.Konfiguration
{
	public class Konfiguration<T> : IKonfiguration
	{
		/// <summary>Der Typ der Einstellung (String, Boolean, Integer oder Double)</summary>
		public ETyp   Typ             { get; }

		public string Name            { get; }
		public T      Wert            { get; set; }
		public T      Defaultwert     { get; }

		/// <summary>
		/// Konfig passes the same value for wert and defaultwert, so a new object starts at its
		/// default.
		/// </summary>
		public Konfiguration(ETyp typ, string name, T wert, T defaultwert)
		{
			Typ             = typ;
			Name            = name;
			Wert            = wert;
			Defaultwert     = defaultwert;
		}
		public bool IstDefault()
		{
			// Uses Equals on Wert, so for strings the comparison is ordinal.
			return Wert.Equals(Defaultwert);
		}
		public void SetDefault()
		{
			this.Wert = Defaultwert;
		}
	}
}
