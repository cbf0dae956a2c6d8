/*
 * Binding converter that turns a collection into a visibility flag; it is one-way only, since
 * ConvertBack throws.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class CollectionVisibleConverter : IValueConverter
    {
        /// <summary>
        /// A null or non-enumerable value gives false; a string is enumerable too, so any non-empty
        /// string gives true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visible only when the collection holds at least one element.
            return value is IEnumerable e && e.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
