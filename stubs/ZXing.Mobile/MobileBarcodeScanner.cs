// Stand-in for ZXing.Mobile.MobileBarcodeScanner (ZXing.Net.Mobile, the camera scanner). There is
// no camera: Scan reads the code the device host put in front of it (CameraCodes.Put); without
// one the scan is cancelled and gives null.
using System.Threading.Tasks;
using Android.App;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public static void Initialize(Application app)
        {
        }

        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            string code = CameraCodes.Take();
            if (code == null)
                return Task.FromResult<Result>(null);
            // The code is read as Code 128, which can print any text.
            return Task.FromResult(new Result(code, null, new ResultPoint[0], BarcodeFormat.CODE_128));
        }
    }
}
