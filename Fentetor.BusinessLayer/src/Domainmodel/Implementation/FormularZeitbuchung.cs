/*
 * Holds one time booking line on a form. Apart from Id, every value is fixed by the constructor.
 * The end time is never stored; Bis is always derived from Von, Dauer and Pause. When the caller
 * supplies both a start and an end time, the constructor recomputes Dauer from them.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	using System;
	using Fentetor.BusinessLayer.Domainmodel.Identities;
	using NodaTime;
	using Fentetor.Utils;

	public class FormularZeitbuchung : IFormularZeitbuchung
    {
        public Guid Id
        {
            get;
            set;
        }

		public Guid FormularId
	    {
		    get;
	    }

		public LocalDate Datum
		{
			get;
		}

		public LocalTime? Von
		{
			get;
		}

		/// <summary>
		/// This is null when Von is null. Otherwise it adds Dauer and then Pause to Von, so Von
		/// 08:00 with Dauer 8h and Pause 30m gives 16:30.
		/// </summary>
		public LocalTime? Bis
		{
			get
			{
			return this.Von == null ? null : this.Von.Value.Plus(this.Dauer).Plus(this.Pause);
			}
		}

		public Period Dauer
		{
			get;
		}

		public Period Pause
		{
			get;
		}

        public string MitarbeiterVollerName
		{
			get;
		}

		public RessourceId? MitarbeiterId
		{
			get;
		}

		public string Personalnummer
		{
			get;
		}

		public string Qualifikation
		{
			get;
		}

		public string Text1
		{
			get;
		}

		public string Text2
		{
			get;
		}

	    public FormularZeitbuchung(
		    Guid id, 
		    Guid formularId, 
		    LocalDate datum, 
			LocalTime? von,
			LocalTime? bis,
		    Period dauer,
			Period pause, 
		    string mitarbeiterVollerName, 
		    RessourceId? mitarbeiterId, 
		    string personalnummer, 
		    string qualifikation, 
		    string text1, 
		    string text2)
		{
			this.Id = id;
			this.FormularId = formularId;
			this.Datum = datum;
			// A null pause becomes a zero Period. This must happen before the Dauer calculation
			// below reads this.Pause.
			this.Pause = pause ?? Period.FromTicks(0);
			this.MitarbeiterVollerName = mitarbeiterVollerName;
		    this.MitarbeiterId = mitarbeiterId;
			this.Personalnummer = personalnummer;
			this.Qualifikation = qualifikation;
			this.Text1 = text1;
			this.Text2 = text2;
			this.Von = von;
		    // A null duration likewise becomes a zero Period. It stays in effect unless both times
		    // are given.
		    this.Dauer = dauer??Period.FromTicks(0);
		    if (bis.HasValue && von.HasValue)
		    {
				// An end time of exactly 00:00 is treated like no end time, so the given duration
				// is kept.
				if (bis != new LocalTime(0, 0))
				{
					// Here the given duration is replaced: 08:00 to 16:30 with a 30-minute pause
					// gives 8h. A result below zero throws. This happens when the pause is longer
					// than the span, or when Bis is earlier than Von.
					this.Dauer = bis.Value - von.Value - this.Pause;
					if (this.Dauer.ToDuration().TotalTicks < 0)
						throw new InvalidOperationException("Pause ist länger als Bis - Von!");
				}
		    }
	    }
    }
}
