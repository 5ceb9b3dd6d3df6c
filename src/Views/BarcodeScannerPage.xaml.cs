using System;
using ZXing.Net.Mobile.Forms;
using Zalrinor.ViewModels;
using UI.Web.Models.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;

namespace Zalrinor.Views
{
	public partial class BarcodeScannerPage : ContentPage
	{
        public ZXingScannerPage ScannerPage { get; set; }
	    /// <summary>
	    /// Set on the first scan result so later frames from the same session are ignored until
	    /// navigation finishes.
	    /// </summary>
	    private bool _scanningInProgress;
        /// <summary>
        /// Set after a scan so that returning to this page opens a fresh scanner.
        /// </summary>
        private bool _loadScanner;
	    void Handle_Clicked(object sender, EventArgs e)
	    {
	        ShowScanner();
	    }

	    /// <summary>
	    /// Builds a new scanner page and pushes it; each call subscribes a handler only to its own
	    /// scanner page.
	    /// </summary>
	    public void ShowScanner()
	    {
            // Cleared first so OnAppearing will not reopen the scanner until another scan has
            // completed.
            _loadScanner = false;

            if (_showScanner == false) return;

            var options = new ZXing.Mobile.MobileBarcodeScanningOptions
	            {
	                AutoRotate = false,

	                // Try inverting the scan image and try to find a barcode. Simple as that.
	                // This will allow scanning white on black.
	                TryInverted = true,

	                // With this option, the library will keep trying to decode until it can find
	                // a barcode in the image or the user manually cancels
	                TryHarder = true,
	            };

	        var scanPage = new ZXingScannerPage(options);
            ScannerPage = scanPage;
	        scanPage.DefaultOverlayShowFlashButton = true;
	        // Hide Navigation Bar
	        NavigationPage.SetHasNavigationBar(scanPage, false);
            
	        Device.BeginInvokeOnMainThread(async () => { await Navigation.PushAsync(scanPage); });
	        
	        scanPage.OnScanResult += result =>
	        {
	            // OnScanResult can fire once per decoded frame; only the first one is handled.
	            if (_scanningInProgress) return;
	            // Always needs to be called to clear the scanner session in order to use the scanner again.
	            _scanningInProgress = true;
                scanPage.IsScanning = false;

	            // Read the result and do something.
	            Device.BeginInvokeOnMainThread(async () =>
                {
                    // The scanner page is popped before the details page is pushed, so Back from
                    // the details page lands on this page.
                    await Navigation.PopAsync();
	                _loadScanner = true;
	                var productDetailsPage = new ProductDetailsPage { Ean = result.Text };
                    // The auto-add switch decides whether the scan also adds the product to the
                    // cart.
                    productDetailsPage.ViewModel.AutoAddItemsOnScan = viewModel.AutoAddItems;
	                await Navigation.PushAsync(productDetailsPage);
	                // Reset only after navigation, so a result that arrives during the transition
	                // is dropped.
	                _scanningInProgress = false;
	            });
	        };


	    }

	    private bool _showScanner = true;
		public BarcodeScannerPage ()
		{
			InitializeComponent ();

	        ShowScanner();
        }

        /// <summary>
        /// Hardware back is swallowed, so the user cannot leave this page with it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true; // true prevents back button
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs only after a scan, so the scanner is not pushed twice when the page first
            // appears; the constructor already opened it.
            if (_loadScanner)
            {
                ShowScanner();
            }
        }
    }
}
