// Stand-in for the ZXing.Net.Mobile package, which NuGet here does not serve: the "scanner" returns the code set in NextResult (null = cancelled).
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }

    public class MobileBarcodeScanner
    {
        // Set by the host or a test; every Scan returns it until it is changed.
        public static string NextResult { get; set; }

        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            var text = NextResult;
            var format = options?.PossibleFormats?.Count > 0 ? options.PossibleFormats[0] : BarcodeFormat.QR_CODE;
            return Task.FromResult(text == null ? null : new Result(text, null, null, format));
        }
    }
}
