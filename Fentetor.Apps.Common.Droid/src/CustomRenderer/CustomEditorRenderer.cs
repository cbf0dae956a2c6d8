/*
 * Turns the Android editor behind a Forms Editor into a vertically scrollable text view with a
 * thin inset scrollbar, set up once the native control exists.
 */
using Android.Content;
using Android.Content.Res;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Fentetor.Apps.Common.Droid.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

namespace Fentetor.Apps.Common.Droid.CustomRenderer
{
    public class CustomEditorRenderer : EditorRenderer
    {
        public CustomEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.VerticalScrollBarEnabled = true;
                Control.MovementMethod = ScrollingMovementMethod.Instance;
                Control.ScrollBarSize = 5;
                Control.ScrollBarStyle = ScrollbarStyles.InsideInset;
                // An empty attribute set yields an empty TypedArray, which is enough for
                // InitializeScrollbars to set up scrollbar drawing; it is recycled right after
                // because TypedArrays are pooled.
                TypedArray array = Control.Context.Theme.ObtainStyledAttributes(new int[0]);

                InitializeScrollbars(array);
                array.Recycle();
            }
        }
    }
}
