/*
 * Shows a long toast with the given message; the activity is read on the calling thread, and the
 * toast is built and shown on the main thread.
 */
using Android.Widget;
using Fentetor.Apps.Common.Interfaces;
using Plugin.CurrentActivity;
using Xamarin.Forms;

namespace Fentetor.Apps.Common.Droid.PlatformServices
{
    public class PopupHandler : IPopupHandler
    {
        #region Methods

        public void ShowActionToast(string message)
        {
            var context = CrossCurrentActivity.Current.Activity;

            Device.BeginInvokeOnMainThread(() =>
            {
                Toast.MakeText(context, message, ToastLength.Long).Show();
            });
        }

        #endregion Methods
    }
}
