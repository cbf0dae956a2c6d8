/*
 * Two one-way Xamarin.Forms value converters for XAML bindings. The first decides whether the
 * extra-info area for a selected team is visible. It re-finds that team in the time-booking entry
 * bound to the CarouselView passed as parameter, then judges by its Zusatzinfos setting. The
 * second maps a vacation request status to the file name of a yellow, green or red icon. Both
 * throw on ConvertBack.
 */
using System;
using System.Linq;
using Fentetor.App2.ViewModels;
using Fentetor.BusinessLayer.Domainmodel.Types;

namespace Fentetor.App2.Functions
{
    public class TeamZusatzinfos2IsVisibleConverter : Xamarin.Forms.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a TeamViewModel, null included, returns false and so hides the
            // area.
            TeamViewModel teamAuswahl = value as TeamViewModel;

            if (teamAuswahl == null) return false;

            // Der Parameter übergibt das CarouselView, dessen BindingContext der Kolonnenzeitbuchungseintrag ist,
            // da die Liste der aktiven Teams dann auf diese KZB eingeschränkt werden kann.

            if (parameter is CarouselView.FormsPlugin.Abstractions.CarouselViewControl cvc)
            {
                var kzb = cvc.BindingContext as KolonneZeitbuchungViewModel;
                if (kzb != null)
                {
                    // Das korrekte TeamVM zur KZB wird gesucht (Objektidentität).
                    TeamViewModel team = kzb.AktiveTeams.FirstOrDefault(at => at.TeamId == teamAuswahl.TeamId);
                    if (team != null)
                    {
                        switch (team.Zusatzinfos)
                        {
                            case Zusatzinfos.Keine:
                                return false;
                            case Zusatzinfos.Bemerkung:
                                return true;
                            case Zusatzinfos.Verpflegung:
                                // Verpflegung is visible only when the booking's Leistung is
                                // travel-time relevant or needs employee input for meal allowance.
                                // For example, a non-travel Leistung whose allowance is neither of
                                // the two Mitarbeitereingabe values returns false.
                                var l = team.ZbVm.ZeitbuchungLeistung;
                                return l.IstFahrzeitRelevant || l.Verpflegungsmehraufwand == BusinessLayer.Domainmodel.Enums.EVerpflegungsmehraufwand.MitarbeitereingabeBetriebsstaette || l.Verpflegungsmehraufwand == BusinessLayer.Domainmodel.Enums.EVerpflegungsmehraufwand.MitarbeitereingabeAusserHaus;
                            case Zusatzinfos.BemerkungUndVerpflegung:
                                return true;
                        }
                    }
                }
            }
            
            // Reached when the parameter is not a CarouselViewControl, its BindingContext is not a
            // KolonneZeitbuchungViewModel, no active team matches, or Zusatzinfos has a value the
            // switch does not list.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding through this converter in two-way mode would throw here.
            throw new NotImplementedException();
        }
    }

    public class UrlaubsantragstatusToImageConverter : Xamarin.Forms.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This direct unboxing cast throws on null or any non-EUrlaubsantragstatus value
            // instead of falling back to an icon.
            EUrlaubsantragstatus status = (EUrlaubsantragstatus) value;

            switch (status)
            {
                case EUrlaubsantragstatus.Gestellt:
                case EUrlaubsantragstatus.Erfasst:
                    return "icon_gelb.png";
                case EUrlaubsantragstatus.Genehmigt:
                    return "icon_gruen.png";
                case EUrlaubsantragstatus.Abgelehnt:
                // Storniert, GenehmigtStorniert and Geloescht share the red icon with Abgelehnt.
                case EUrlaubsantragstatus.Storniert:
                case EUrlaubsantragstatus.GenehmigtStorniert:
                case EUrlaubsantragstatus.Geloescht:
                    return "icon_rot.png";
                default:
                    // An unlisted status, for example a newly added enum member, throws instead of
                    // showing no icon.
                    throw new ArgumentException("Unbekannter Enumwert");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
