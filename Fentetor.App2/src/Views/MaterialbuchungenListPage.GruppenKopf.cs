/*
 * Builds the group-header cells for this page's grouped list, each a bold label showing the
 * group's key on a page-colored strip, with styling values looked up in page resources before
 * application resources.
 */
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    public partial class MaterialbuchungenListPage : ContentPage
    {
        private DataTemplate CreateGruppenKopfTemplate()
        {
            // The factory lambda runs once per header the list creates, so every header gets its
            // own label and layout rather than sharing one instance.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Margin = (Thickness)GetResource("ListCellPadding"),
                    LineBreakMode = LineBreakMode.MiddleTruncation,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    FontAttributes = FontAttributes.Bold
                };
                label.SetBinding(Label.TextProperty, "Key");

                var stackLayout = new StackLayout
                {
                    BackgroundColor = (Color)GetResource("FarbeHintergrundPage")
                };
                stackLayout.Children.Add(label);

                return stackLayout;
            });
        }

        private object GetResource(string key)
        {
            // Page-level resources take precedence; a key missing from both dictionaries ends up
            // at the application indexer, and the callers' casts assume the stored value has the
            // expected type.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
