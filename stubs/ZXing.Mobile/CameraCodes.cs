// Stand-in for what stands in front of the device's camera: the device host puts each code that
// its `camera` command names here, and the next MobileBarcodeScanner.Scan reads it.
using System.Collections.Concurrent;

namespace ZXing.Mobile
{
    public static class CameraCodes
    {
        static readonly ConcurrentQueue<string> codes = new ConcurrentQueue<string>();

        public static void Put(string code)
        {
            codes.Enqueue(code);
        }

        internal static string Take()
        {
            string code;
            return codes.TryDequeue(out code) ? code : null;
        }
    }
}
