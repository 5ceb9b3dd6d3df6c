/*
 * Product details page: it loads by EAN when Ean is set and otherwise by ProductId, so its creator
 * sets one of them before the page first appears.
 */
using Zalrinor.ViewModels;
using Xamarin.Forms;

namespace Zalrinor.Views
{
    public partial class ProductDetailsPage : ContentPage
    {
        private bool _loaded;

        public string Ean { get; set; }
        public int ProductId { get; set; }

        public ProductDetailsViewModel ViewModel
        {
            get { return viewModel; }
        }

        public ProductDetailsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads once, on first appearing, so a scan has set AutoAddItemsOnScan by then.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The flag is set before the await, so a later reappearance, such as returning from a
            // pushed page, skips the reload.
            if (_loaded) return;
            _loaded = true;

            // Ean takes precedence, and if neither is set, ProductId keeps its default of 0.
            if (Ean != null)
                await ViewModel.Load(Ean);
            else
                await ViewModel.Load(ProductId);
        }
    }
}
