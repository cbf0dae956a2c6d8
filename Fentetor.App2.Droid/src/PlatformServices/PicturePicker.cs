/*
 * Opens the Android chooser for picking one or more images and hands back a task that completes
 * when a result is set on the completion source stored on MainActivity.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Models;

namespace Fentetor.App2.Droid.PlatformServices
{
    public class PicturePicker : IPicturePicker
    {
        public Task<(List<FotoModel> fotos, List<string> errors)> GetImageStreamAsync()
        {
            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            // Allows the user to select several images in one pick.
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            MainActivity.Instance.StartActivityForResult(
                Intent.CreateChooser(intent, "Select Picture"), MainActivity.PickImageId);

            // Each call replaces the source held by MainActivity, so the returned task completes
            // only when a result is set on this newest source.
            MainActivity.Instance.PickImageTaskCompletionSource = new TaskCompletionSource<(List<FotoModel> fotos, List<string> errors)>();
            return MainActivity.Instance.PickImageTaskCompletionSource.Task;
        }
    }
}
