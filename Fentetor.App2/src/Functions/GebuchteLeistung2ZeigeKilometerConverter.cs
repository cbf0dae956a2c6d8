/*
 * Binding converter deciding whether kilometer input is shown for a team: value is the
 * TeamViewModel, parameter the CarouselViewControl whose BindingContext must be a
 * KolonneZeitbuchungViewModel.
 */
using System;
using System.Globalization;
using System.Linq;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;
using CarouselView.FormsPlugin.Abstractions;

namespace Fentetor.App2.Functions
{
    public class GebuchteLeistung2ZeigeKilometerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value as TeamViewModel) is TeamViewModel tvm)
            {
                if((parameter as CarouselViewControl) is CarouselViewControl cvc)
                {
                    if((cvc.BindingContext as KolonneZeitbuchungViewModel) is KolonneZeitbuchungViewModel zbvm)
                    {
                        // Looks up the first active team with the same TeamId; any failed cast or
                        // missing team yields false.
                        var barTeam = zbvm.AktiveTeams.FirstOrDefault(at => at.TeamId == tvm.TeamId);
                        if(barTeam != null)
                        { 
                            // The booked service's IstFahrzeitRelevant flag decides visibility.
                            return barTeam.ZbVm.ZeitbuchungLeistung.IstFahrzeitRelevant;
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
