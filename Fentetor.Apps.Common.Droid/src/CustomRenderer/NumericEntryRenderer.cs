/*
 * Restricts the native EditText behind a NumericEntry to numeric input according to its
 * AllowNegative and AllowFraction flags. OnElementChanged sets the keyboard type, the accepted
 * characters and an optional asset font, and keeps the EditText in _native.
 * OnElementPropertyChanged adjusts the same settings later and does nothing until _native has been
 * set.
 */
using Android.Content;
using Android.Widget;
using Fentetor.Apps.Common.Controls;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Fentetor.Apps.Common.Droid.CustomRenderer
{
    public class NumericEntryRenderer : EntryRenderer
    {
        #region Fields

        /// <summary>
        /// Set only once a NumericEntry is attached; property changes are ignored while it is null.
        /// </summary>
        private EditText _native;

        #endregion Fields

        #region Constructors

        public NumericEntryRenderer(Context context) : base(context)
        {
        }

        #endregion Constructors

        #region Methods

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Plain Entry elements keep the base renderer's settings.
            if (!(e.NewElement is NumericEntry numericEntry))
            {
                return;
            }

            _native = Control;

            // Standard: Positive Ganzzahl
            _native.InputType = Android.Text.InputTypes.ClassNumber;

            // Argument: Negativ erlaubt
            if (numericEntry.AllowNegative)
            {
                _native.InputType |= Android.Text.InputTypes.NumberFlagSigned;
            }

            // Argument: Dezimalzahl erlaubt
            if (numericEntry.AllowFraction)
            {
                // ungewöhnlich: Filter ist stärker als InputType
                _native.KeyListener = Android.Text.Method.DigitsKeyListener.GetInstance($"{(numericEntry.AllowNegative ? "-" : "")}1234567890{System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator}");
                // Assigned after the key listener, so this is the final InputType. For example,
                // AllowNegative and AllowFraction together give ClassNumber | NumberFlagDecimal |
                // NumberFlagSigned and, under a comma culture, the accepted characters
                // -1234567890,.
                _native.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal | (numericEntry.AllowNegative ? Android.Text.InputTypes.NumberFlagSigned : (Android.Text.InputTypes)0);
            }

            // Without a FontFamily the default typeface stays; otherwise the value is taken as an
            // asset path.
            if (e.NewElement.FontFamily == null)
            {
                return;
            }
            var typeface = Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, e.NewElement.FontFamily);

            _native.Typeface = typeface;
        }

        protected override void OnElementPropertyChanged(object s, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(s, e);

            if (_native == null)
            {
                return;
            }

            if (!(s is NumericEntry numericEntry))
            {
                return;
            }

            // Only the sign flag is toggled, with bitwise OR or AND-NOT, so the class and decimal
            // flags stay as they are.
            if (e.PropertyName == NumericEntry.AllowNegativeProperty.PropertyName)
            {
                // Argument: Negativ erlaubt
                if (numericEntry.AllowNegative)
                {
                    _native.InputType |= Android.Text.InputTypes.NumberFlagSigned;
                }
                else
                {
                    _native.InputType &= ~Android.Text.InputTypes.NumberFlagSigned;
                }
            }

            // The accepted characters are rebuilt from both flags and the current culture's
            // decimal separator each time AllowFraction changes.
            if (e.PropertyName == NumericEntry.AllowFractionProperty.PropertyName)
            {
                // Argument: Dezimalzahl erlaubt
                if (numericEntry.AllowFraction)
                {
                    _native.InputType |= Android.Text.InputTypes.NumberFlagDecimal;
                    // ungewöhnlich: Filter ist stärker als InputType
                    _native.KeyListener = Android.Text.Method.DigitsKeyListener.GetInstance($"{(numericEntry.AllowNegative ? "-" : "")}1234567890{System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator}");
                }
                else
                {
                    // Clearing the decimal flag leaves the class and sign flags untouched.
                    _native.InputType &= ~Android.Text.InputTypes.NumberFlagDecimal;
                    // The listener keeps the minus sign while AllowNegative is true.
                    _native.KeyListener = Android.Text.Method.DigitsKeyListener.GetInstance($"{(numericEntry.AllowNegative ? "-" : "")}1234567890");
                }
            }
        }

        #endregion Methods
    }
}
