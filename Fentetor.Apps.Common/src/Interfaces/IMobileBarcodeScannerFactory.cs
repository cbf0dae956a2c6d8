/*
 * Hands out a ZXing MobileBarcodeScanner instance to callers.
 */
using ZXing.Mobile;

namespace Fentetor.Apps.Common.Interfaces
{
    public interface IMobileBarcodeScannerFactory
    {
        MobileBarcodeScanner GetScanner();
    }
}
