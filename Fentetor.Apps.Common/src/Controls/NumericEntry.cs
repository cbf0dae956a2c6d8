/*
 * Adds two bindable bool properties to Entry, each backed by a static BindableProperty that
 * defaults to false; the CLR properties only read and write those values, so they work from code,
 * styles or bindings.
 */
using Xamarin.Forms;

namespace Fentetor.Apps.Common.Controls
{
    /// <summary>
    /// Entry for numbers; the platform renderer limits the input to what AllowNegative and AllowFraction allow.
    /// </summary>
    public class NumericEntry : Entry
    {
        public bool AllowNegative
        {
            get
            {
                return (bool)GetValue(AllowNegativeProperty);
            }
            set
            {
                SetValue(AllowNegativeProperty, value);
            }
        }

        /// <summary>
        /// The name given to Create must stay equal to the CLR property name, as nameof ensures, or
        /// bindings and styles cannot find it.
        /// </summary>
        public static BindableProperty AllowNegativeProperty =
          BindableProperty.Create(nameof(AllowNegative), typeof(bool), typeof(NumericEntry), false);

        public bool AllowFraction
        {
            get
            {
                return (bool)GetValue(AllowFractionProperty);
            }
            set
            {
                SetValue(AllowFractionProperty, value);
            }
        }

        public static BindableProperty AllowFractionProperty =
          BindableProperty.Create(nameof(AllowFraction), typeof(bool), typeof(NumericEntry), false);
    }
}
