using Fentetor.Apps.Common.Resources;
using Fentetor.BusinessLayer.Domainmodel;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
    /// <summary>
    /// One list row per group of media; every value is fixed at construction, so a changed upload
    /// state needs a new instance.
    /// </summary>
    public class FotoListItem
    {
        /// <summary> Alle Medien, die unter diesem Listenelement zusammengefasst sind </summary>
        public IEnumerable<IMedium> Medien { get; }

        /// <summary> Ein Vorschaubild </summary>
        public ImageSource Vorschaubild { get; }

        /// <summary> Der Auftrag und die Leistung dieser Medien </summary>
        public string AuftragLeistung { get; }

        /// <summary> Gibt an, wie viele Fotos in diesem Listenelement enthalten sind </summary>
        public int AnzahlFotos => Medien.Count();


        /// <summary> Das Datum, an dem die Fotos aufgemommen wurden </summary>
        public string Datum { get; }


        /// <summary>
        /// Hilfseigenschaft, die Bindung besser zu handhaben (<see cref="IsEnabled"/> ist bereits in Xamarin.Froms.ViewCell enthalten).
        /// Deswegen muss wegen der Eindeutigkeit das IsEnabled-Binding im XAML explizit angegeben werden!
        /// </summary>
        public bool IsEnabled { get; }


        /// <summary> Gibt an, ob diese Fotos bereits übertragen wurden </summary>
        public bool IstUebertragen { get; }



        public FotoListItem(IEnumerable<IMedium> medien, ImageSource vorschaubild, string auftrag, string leistung, string datum, bool istUebertragen)
        {
            Medien = medien;
            Vorschaubild = vorschaubild;
            // A null order falls back to the placeholder text, so AuftragLeistung is never null.
            AuftragLeistung = auftrag ?? AppResourcesCommon.AuftragNichtAngegeben;
            // Without a service the text stays just the order, e.g. "A1"; with "L2" it becomes
            // "A1, L2".
            if (leistung != null)
            {
                AuftragLeistung += ", " + leistung;
            }
            Datum = datum;
            // Transferred groups are disabled so the row cannot be selected again; IsEnabled is
            // always the inverse of IstUebertragen.
            IsEnabled = !istUebertragen;
            IstUebertragen = istUebertragen;
        }
    }
}
