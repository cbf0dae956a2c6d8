/*
 * Notification record holding type, text, creation time, optional read, follow-up and
 * end-of-validity times, priority, an action text, and sender and receiver each as both an address
 * object and an Id. The constructor copies every argument into its property without checks, so an
 * object and its Id can disagree.
 */
using NodaTime;
using Fentetor.Utils.Containers;
using Fentetor.BusinessLayer.Domainmodel.Types;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	internal class Benachrichtigung : IBenachrichtigung, IEntity<int>
	{
		public int Id { get; set; }
		public EBenachrichtigungstyp Benachrichtigungstyp { get; set; }
		public string Text { get; set; }
		public OffsetDateTime Erstellt { get; set; }
		public OffsetDateTime? Gelesen { get; set; }
		public OffsetDateTime? WiedervorlageAb { get; set; }
		public Id<IBenachrichtigungsadresse> EmpfaengerId { get; set; }
		public IBenachrichtigungsadresse Empfaenger { get; set; }
		public IBenachrichtigungsadresse Absender { get; set; }
		public Id<IBenachrichtigungsadresse> AbsenderId { get; set; }
		public int Prioritaet { get; set; }
		public OffsetDateTime GueltigAb { get; set; }
		public OffsetDateTime? GueltigBis { get; set; }
		public string Aktion { get; set; }

		/// <summary>
		/// Each address object comes before its Id here (empfaenger, empfaengerId, absender,
		/// absenderId), while the property list puts EmpfaengerId first; positional callers must
		/// follow this parameter order.
		/// </summary>
		public Benachrichtigung(
			int id,
			EBenachrichtigungstyp benachrichtigungstyp,
			string text,
			OffsetDateTime erstellt,
			OffsetDateTime? gelesen,
			OffsetDateTime? wiedervorlageAb,
			IBenachrichtigungsadresse empfaenger,
			Id<IBenachrichtigungsadresse> empfaengerId,
			IBenachrichtigungsadresse absender,
			Id<IBenachrichtigungsadresse> absenderId,
			int prioritaet,
			OffsetDateTime gueltigAb,
			OffsetDateTime? gueltigBis,
			string aktion
		)
		{
			Id = id;
			Benachrichtigungstyp = benachrichtigungstyp;
			Text = text;
			Erstellt = erstellt;
			Gelesen = gelesen;
			WiedervorlageAb = wiedervorlageAb;
			Empfaenger = empfaenger;
			EmpfaengerId = empfaengerId;
			Absender = absender;
			AbsenderId = absenderId;
			Prioritaet = prioritaet;
			GueltigAb = gueltigAb;
			GueltigBis = gueltigBis;
			Aktion = aktion;
		}
	}
}
