// Stand-in for the ZXing.Net.Mobile.Forms camera scanner package, which is not served: the camera
// is an entry where a code is typed. ZXing.Result comes from the served ZXing.Net package.
using System;
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public event Action<Result> OnScanResult;

        public bool IsScanning { get; set; } = true;

        public bool DefaultOverlayShowFlashButton { get; set; }

        // The options tune how camera frames are decoded; a typed code needs no decoding.
        public ZXingScannerPage(ZXing.Mobile.MobileBarcodeScanningOptions options = null)
        {
            Title = "Skanner";
            var camera = new Entry { Placeholder = "Streckkod" };
            camera.Completed += (sender, e) =>
            {
                if (IsScanning)
                    OnScanResult?.Invoke(new Result(camera.Text, null, null, BarcodeFormat.EAN_13));
            };
            Content = camera;
        }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool AutoRotate { get; set; }
        public bool TryInverted { get; set; }
        public bool TryHarder { get; set; }
    }
}
