/*
 * Chooses a list text colour from a transfer flag, using the shared FentetorStyle colours; one-way
 * only.
 */
using System;
using Fentetor.Apps.Common;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class Uebertragen2TextcolorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Transferred entries are greyed out; the parameter "Detail" picks the detail colour.
            if (value is bool uebertragen && uebertragen)
            {
                return FentetorStyle.FarbeTextAusgegraut;
            }
            // Untransferred, null or non-bool values get the detail colour only when the parameter
            // is exactly the string "Detail", and the normal list colour for any other or a null
            // parameter.
            return "Detail".Equals(parameter) ? FentetorStyle.FarbeListeDetail : FentetorStyle.FarbeListeNormal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
