/*
 * Shows a waiting popup with a spinning activity indicator next to a white "please wait" label,
 * optionally preceded by a text from the caller. Everything is centered on the screen.
 */
using Fentetor.Apps.Common;
using Fentetor.App2.Resources;
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace Fentetor.App2.Views
{
    public class WartePopupPage : PopupPage
    {
        /// <summary>
        /// Passes no text, so only the standard wait label appears next to the indicator.
        /// </summary>
        public WartePopupPage() : this(null, false)
        {
        }

        public WartePopupPage(string wartetext, bool transparent)
        {
            // Tapping outside the content does not close the popup.
            CloseWhenBackgroundIsClicked = false;

            ActivityIndicator aiWaiting = new ActivityIndicator
            {
                IsVisible = true,
                IsRunning = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Color = FentetorStyle.FarbeTextTitel
            };

            StackLayout slDots = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            // The caller's text goes above the standard wait label only when it has visible
            // characters. Null, empty or whitespace-only text adds no label.
            if (!string.IsNullOrWhiteSpace(wartetext))
            {
                Label labelWarten = new Label
                {
                    Text = wartetext,
                    TextColor = Color.White,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                slDots.Children.Add(labelWarten);
            }

            Label labelDots = new Label
            {
                Text = AppResources.BitteWarten,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center,
            };
            slDots.Children.Add(labelDots);

            // The indicator sits on the left and the text column on the right, 10 units apart and
            // padded by 10. The outer vertical layout centers this block in the popup.
            StackLayout slHauptBlock = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Padding = 10,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            slHauptBlock.Children.Add(aiWaiting);
            slHauptBlock.Children.Add(slDots);

            StackLayout slRahmen = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            slRahmen.Children.Add(slHauptBlock);

            Content = slRahmen;
        }
    }
}
