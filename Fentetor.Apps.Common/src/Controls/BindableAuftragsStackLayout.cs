/*
 * Keeps a StackLayout's children in step with a bindable sequence of Pfadteile strings. Each
 * change of Pfadteile clears the children. If the new sequence has any element, it appends the
 * labels that GuiFunctions.CreateLabelsAuftrag builds from it, passing the current
 * LetzteZeileSchwarz and FontSize. Those two values are read only at that moment. Set them before
 * Pfadteile, because changing them later does not rebuild the labels.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Fentetor.Apps.Common.Helper;
using Fentetor.Utils.Extensions;

namespace Fentetor.Apps.Common.Controls
{
    public class BindableAuftragsStackLayout : StackLayout
    {
        #region Properties
        public static readonly BindableProperty PfadteileProperty = BindableProperty.Create(nameof(Pfadteile),
                                                                                                     typeof(IEnumerable<string>),
                                                                                                     typeof(BindableAuftragsStackLayout),
                                                                                                     propertyChanged: (bindable, oldValue, newValue) =>
                                                                                                     {
                                                                                                         BindableAuftragsStackLayout control = (BindableAuftragsStackLayout)bindable;
                                                                                                         // Clearing comes before the empty check, so null or
                                                                                                         // an empty sequence leaves the layout with no
                                                                                                         // children instead of the previous labels.
                                                                                                         control.Children.Clear();
                                                                                                         if (newValue == null || !((IEnumerable<string>)newValue).Any())
                                                                                                         {
                                                                                                             return;
                                                                                                         }

                                                                                                         control.AuftragStackLayoutErzeugen((IEnumerable<string>)newValue);
                                                                                                     });

        /// <summary>
        /// FontSize has no change callback, so a new size reaches the labels only when Pfadteile
        /// changes again.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize),
                                                                                                     typeof(double),
                                                                                                     typeof(BindableAuftragsStackLayout));

        public IEnumerable<string> Pfadteile
        {
            get
            {
                return (IEnumerable<string>)GetValue(PfadteileProperty);
            }
            set
            {
                SetValue(PfadteileProperty, value);
            }
        }

        /// <summary>
        /// FontSizeConverter lets XAML set this from named sizes as well as plain numbers.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }

        #region Stil
        /// <summary>
        /// This is a plain property, not a bindable one, and it is only read when the labels are
        /// built.
        /// </summary>
        public bool LetzteZeileSchwarz { get; set; }
        #endregion
        #endregion Properties

        #region Konstruktor
        public BindableAuftragsStackLayout() : base()
        {
            // Labels are built with the last-line setting on unless a caller turns it off before
            // setting Pfadteile.
            LetzteZeileSchwarz = true;
        }
        #endregion

        #region Private Methods
        private void AuftragStackLayoutErzeugen(IEnumerable<string> pfadteile)
        {
            Children.AddRange(GuiFunctions.CreateLabelsAuftrag(pfadteile, LetzteZeileSchwarz, FontSize));
        }
        #endregion
    }
}
