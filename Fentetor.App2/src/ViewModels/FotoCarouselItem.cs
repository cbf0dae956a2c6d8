/*
 * Wraps one photo for a carousel. It holds the FotoModel, a display source whose bytes have been
 * scaled down by the platform's IImageScaler, and the note text with its placeholder. The
 * constructor that takes a FotoModel blocks until scaling finishes. The parameterless one leaves
 * the photo unset, so Data and GetFoto need SetFotoAsync to have run first.
 */
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Models;
using Fentetor.App2.Resources;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Fentetor.App2.ViewModels
{
    public class FotoCarouselItem
    {
        private FotoModel _foto;
        private bool _istVeraenderbar = false;

        public string Placeholder { get; set; }

        public int FotoDbId { get; set; }
        public ImageSource Source { get; set; }

        public async Task SetFotoAsync(FotoModel foto)
        {
            _foto = foto;

            var scaler = DependencyService.Get<IImageScaler>();
            byte[] resizedBytes = await scaler.ResizeImageByteArrayAsync(_foto.Data, 600, 600, 100);
            // The bytes are scaled once, and the factory wraps them in a new MemoryStream each
            // time the source is read.
            Source = ImageSource.FromStream(() => new MemoryStream(resizedBytes));
        }

        public FotoModel GetFoto()
        {
            return _foto;
        }

        public string Dateipfad { get; set; }
        public byte[] Data
        {
            get => _foto.Data;
            set => _foto.Data = value;
        }

        public bool IstVeraenderbar
        {
            get => _istVeraenderbar;
            set
            {
                _istVeraenderbar = value;
                // The note hint is shown as the placeholder only while the item is editable;
                // otherwise the placeholder is empty.
                Placeholder = IstVeraenderbar ? AppResources.ZeitbuchungBemerkung : string.Empty;
            }
        }

        public string Bemerkungstext { get; set; }

        public int Pagecount { get; set; }

        public FotoCarouselItem(FotoModel foto)
        {
            Task.Run(async () => await SetFotoAsync(foto)).Wait();
        }

        public FotoCarouselItem() { }
    }
}
