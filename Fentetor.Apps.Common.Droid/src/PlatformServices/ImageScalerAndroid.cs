/*
 * Produces JPEG bytes of an image scaled to fit requested bounds. ScaleImageFileAsync reads the
 * file's dimensions first and decodes it at full size. It then scales and rotates it with one
 * matrix according to the EXIF orientation tag. ResizeImageByteArrayAsync decodes a byte array and
 * scales it without rotation, returning the input unchanged when it is already smaller. Both
 * compress at the given quality and recycle the bitmaps they hold before returning.
 */
using Android.Graphics;
using Fentetor.Apps.Common.Interfaces;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Fentetor.Apps.Common.Droid.PlatformServices
{
    public class ImageScalerAndroid : IImageScaler
    {
        public async Task<byte[]> ScaleImageFileAsync(string fileName, int requestedWidth, int requestedHeight, int quality)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            // Decoding with InJustDecodeBounds only fills OutWidth and OutHeight without
            // allocating pixels.
            options.InJustDecodeBounds = true;
            await BitmapFactory.DecodeFileAsync(fileName, options);

            int oldHeight = options.OutHeight;
            int oldWidth = options.OutWidth;

            float faktor = 1;
            // The factor comes from the longer side: a 4000x3000 image with requested 1600x1200
            // gives 1600/4000 = 0.4, that is 1600x1200, while an image within both bounds keeps 1.
            if (oldHeight > requestedHeight || oldWidth > requestedWidth)
            {
                if (oldHeight > oldWidth)
                {
                    faktor = (float)requestedHeight / oldHeight;
                }
                else
                {
                    faktor = (float)requestedWidth / oldWidth;
                }
            }

            // The second decode loads every pixel at full resolution, since an InSampleSize of 1
            // skips subsampling.
            options.InSampleSize = 1;
            options.InJustDecodeBounds = false;
            Bitmap bitmap = await BitmapFactory.DecodeFileAsync(fileName, options);
            Bitmap original = bitmap;
            Matrix matrix = new Matrix();

            // A missing orientation tag reads as Normal.
            Android.Media.ExifInterface ei = new Android.Media.ExifInterface(fileName);
            int orientation = ei.GetAttributeInt(Android.Media.ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);
            ei.Dispose();

            switch (orientation)
            {
                case (int)Android.Media.Orientation.Normal:
                case (int)Android.Media.Orientation.Undefined:
                    if (!faktor.Equals(1))
                    {
                        matrix.PreScale((float)faktor, (float)faktor);
                        bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
                        matrix.Dispose();
                        matrix = null;
                    }
                    break;
                // Any orientation value not listed below is handled like Rotate90: it is rotated
                // 90 degrees and scaled.
                case (int)Android.Media.Orientation.Rotate90:
                default:
                    matrix.PreRotate(90);
                    matrix.PreScale((float)faktor, (float)faktor);
                    // PreScale after PreRotate makes the scale apply before the rotation, so a
                    // 4000x3000 image at factor 0.4 comes out 1200x1600.
                    bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
                    matrix.Dispose();
                    matrix = null;
                    break;
                case (int)Android.Media.Orientation.Rotate180:
                    matrix.PreRotate(180);
                    matrix.PreScale((float)faktor, (float)faktor);
                    bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
                    matrix.Dispose();
                    matrix = null;
                    break;
                case (int)Android.Media.Orientation.Rotate270:
                    matrix.PreRotate(270);
                    matrix.PreScale((float)faktor, (float)faktor);
                    bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
                    matrix.Dispose();
                    matrix = null;
                    break;
                // The flip, transpose and transverse orientations keep the decoded bitmap as it
                // is, without scaling.
                case (int)Android.Media.Orientation.FlipVertical:
                    break;
                case (int)Android.Media.Orientation.FlipHorizontal:
                    break;
                case (int)Android.Media.Orientation.Transverse:
                    break;
                case (int)Android.Media.Orientation.Transpose:
                    break;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, quality, ms);
                    return ms.ToArray();
                }
                finally
                {
                    // When no new bitmap was created, original and bitmap are the same object and
                    // are recycled once.
                    if (!ReferenceEquals(bitmap, original))
                    {
                        original.Recycle();
                        original.Dispose();
                    }
                    bitmap.Recycle();
                    bitmap.Dispose();
                }
            }
        }

        public async Task<byte[]> ResizeImageByteArrayAsync(byte[] imageData, float width, float height, int quality)
        {
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            float originalWidth = originalImage.Width;
            float originalHeight = originalImage.Height;

            // The input is returned unchanged only when both sides are strictly smaller than the
            // bounds.
            if (originalWidth < width && originalHeight < height)
            {
                originalImage.Recycle();
                originalImage.Dispose();
                return imageData;
            }

            float ratio = 1;
            // Only the longer side is fitted, and the other side follows the same ratio: 3000x2000
            // with width 1500 gives a ratio of 0.5 and a 1500x1000 result; squares use the height.
            if (originalWidth > originalHeight)
            {
                ratio = width / originalWidth;
            }
            else
            {
                ratio = height / originalHeight;
            }

            float heightResized = originalHeight * ratio;

            float widthResized = originalWidth * ratio;

            // The casts truncate the sizes to whole pixels.
            Bitmap scaledImage = Bitmap.CreateScaledBitmap(originalImage, (int)widthResized, (int)heightResized, false);

            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    await scaledImage.CompressAsync(Bitmap.CompressFormat.Jpeg, quality, ms);
                    return ms.ToArray();
                }
                finally
                {
                    // CreateScaledBitmap may hand back the source itself, and this check keeps it
                    // from being recycled twice.
                    if (!ReferenceEquals(scaledImage, originalImage))
                    {
                        originalImage.Recycle();
                        originalImage.Dispose();
                    }
                    scaledImage.Recycle();
                    scaledImage.Dispose();
                }
            }
        }
    }
}
