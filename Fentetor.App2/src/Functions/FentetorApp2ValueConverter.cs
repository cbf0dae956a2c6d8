/*
 * Extends FentetorValueConverter with cases for FormularMitarbeiterModel and lists of it; every
 * case not handled here falls through to the base converter. A single model becomes its ToString
 * text for string targets or stays itself for object targets, and a list is shown as a summary of
 * its selected entries.
 */
using System;
using System.Globalization;
using System.Linq;
using Fentetor.Apps.Common.Helper;
using Fentetor.App2.Models;
using Fentetor.App2.Resources;

namespace Fentetor.App2.Functions
{
    public class FentetorApp2ValueConverter : FentetorValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FormularMitarbeiterModel fmm)
            {
                if(targetType == typeof(string))
                {
                    return fmm.ToString();
                }

                if (targetType == typeof(object))
                {
                    return fmm;
                }
            }
            else if (value is System.Collections.Generic.List<FormularMitarbeiterModel>)
            {
                // Only entries with Ausgewaehlt count: three selected gives FormularMitarbeiter
                // formatted with 3, one gives that entry's VollerName, none gives
                // FormularKeinMitarbeiter.
                var list = ((System.Collections.Generic.List<FormularMitarbeiterModel>)value)
                    .Where(m => m.Ausgewaehlt).ToList();

                if (targetType == typeof(string))
                {
                    if (list.Count > 1)
                    {
                        return string.Format(AppResources.FormularMitarbeiter, list.Count);
                    }

                    if (list.Count == 1)
                    {
                        return list[0].VollerName;
                    }

                    return AppResources.FormularKeinMitarbeiter;
                }
            }
            return base.Convert(value, targetType, parameter, culture);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FormularMitarbeiterModel fmm)
            {
                // Only a model converted back to its own type is returned directly; anything else
                // goes to the base converter.
                if (targetType == typeof(FormularMitarbeiterModel))
                {
                    return fmm;
                }
            }
            return base.ConvertBack(value, targetType, parameter, culture);
        }

    }
}
