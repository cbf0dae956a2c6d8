/*
 * A Button with an added bindable Padding property. The property defaults to a zero Thickness and
 * the shown code only stores its value.
 */
using Xamarin.Forms;

namespace Fentetor.Apps.Common.Controls
{
    public class EnhancedButton : Button
    {
        public Thickness Padding
        {
            get
            {
                return (Thickness)GetValue(PaddingProperty);
            }
            set
            {
                SetValue(PaddingProperty, value);
            }
        }

        /// <summary>
        /// new Thickness() is zero on all four sides.
        /// </summary>
        public static BindableProperty PaddingProperty =
          BindableProperty.Create(nameof(Padding),
                            typeof(Thickness), typeof(EnhancedButton),
                            new Thickness());
    }
}
