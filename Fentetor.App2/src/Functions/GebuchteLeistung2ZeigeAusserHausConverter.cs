/*
 * Binding converter deciding whether the away-from-home input is shown for a team. It expects the
 * TeamViewModel as value and the CarouselViewControl as parameter, whose BindingContext must be a
 * KolonneZeitbuchungViewModel.
 */
using System;
using System.Globalization;
using System.Linq;
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;
using CarouselView.FormsPlugin.Abstractions;

namespace Fentetor.App2.Functions
{
    public class GebuchteLeistung2ZeigeAusserHausConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value as TeamViewModel) is TeamViewModel tvm)
            {
                if((parameter as CarouselViewControl) is CarouselViewControl cvc)
                {
                    if((cvc.BindingContext as KolonneZeitbuchungViewModel) is KolonneZeitbuchungViewModel kvm)
                    {
                        // The first active team with the same TeamId is used; a failed cast or
                        // missing team gives false.
                        var barTeam = kvm.AktiveTeams.FirstOrDefault(at => at.TeamId == tvm.TeamId);

                        if(barTeam != null)
                        { 
                            // True for either of the two Mitarbeitereingabe values of
                            // Verpflegungsmehraufwand, false for any other.
                            return barTeam.ZbVm.ZeitbuchungLeistung.Verpflegungsmehraufwand == EVerpflegungsmehraufwand.MitarbeitereingabeAusserHaus 
                                || barTeam.ZbVm.ZeitbuchungLeistung.Verpflegungsmehraufwand == EVerpflegungsmehraufwand.MitarbeitereingabeBetriebsstaette;
                        }
                    }
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
