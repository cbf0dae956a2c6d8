/*
 * Async image scaling, either from a file to int dimensions or from a byte array to float
 * dimensions. Both take a quality and return bytes.
 */
using System.Threading.Tasks;

namespace Fentetor.Apps.Common.Interfaces
{
    public interface IImageScaler
    {
        Task<byte[]> ScaleImageFileAsync(string fileName, int requestedWidth, int requestedHeight, int quality);
        Task<byte[]> ResizeImageByteArrayAsync(byte[] imageData, float width, float height, int quality);
    }
}
