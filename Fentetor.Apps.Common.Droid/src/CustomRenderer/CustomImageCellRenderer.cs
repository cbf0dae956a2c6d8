/*
 * Subclasses the Forms image cell renderer without overriding anything, so image cells look and
 * behave exactly as the base renderer makes them.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

namespace Fentetor.Apps.Common.Droid.CustomRenderer
{
    public class CustomImageCellRenderer : ImageCellRenderer
    {
        public CustomImageCellRenderer()
        {
        }
    }
}
