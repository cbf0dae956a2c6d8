/*
 * Builds a resource dictionary holding one named style for the segmented switch control: its
 * width, its two labels taken from the app resources, and its colours.
 */
using Xamarin.Forms;
using Fentetor.Apps.Common;
using Fentetor.App2.Controls;

namespace Fentetor.App2.Resources
{
    /// <summary>
    /// Hier werden die Styles für die wichtisten Controls gesetzt.
    /// </summary>
    public abstract class ControlStyles 
    {
        /// <summary>
        /// Static on an abstract class, so it is called without an instance; each call creates a
        /// new Style and dictionary.
        /// </summary>
        public  static ResourceDictionary SetStyles()
        {

            // The left segment reads Betriebsstaette and the right reads AusserHaus. The selected
            // segment shows white text on the red brand colour; unselected text is black on white.
            var segAusserstyle = new Style(typeof(SegmentedSwitchControl)) 
            {
                Setters =
                {
                    new Setter () { Property = SegmentedSwitchControl.ControlWidthProperty, Value = 300},
                    new Setter () { Property = SegmentedSwitchControl.RightTextProperty, Value = AppResources.AusserHaus },
                    new Setter () { Property = SegmentedSwitchControl.LeftTextProperty, Value = AppResources.Betriebsstaette },

                    new Setter () { Property = SegmentedSwitchControl.SelectedBackgroundColorProperty, Value = FentetorStyle.FarbeFentetorRot },
                    new Setter () { Property = SegmentedSwitchControl.ControlBackgroundProperty, Value = Color.White },
                    new Setter () { Property = SegmentedSwitchControl.SelectedTextColorProperty, Value = Color.White },
                    new Setter () { Property = SegmentedSwitchControl.UnselectedTextColorProperty, Value = Color.Black }
                
                }
            };

            // Stored under an explicit key, so controls must reference "AusserHausSegmentedStyle"
            // by name to use it.
            var rs = new ResourceDictionary {
                // Segmented Switches
                { "AusserHausSegmentedStyle", segAusserstyle}
            };


            return rs;
        }
    }

}
