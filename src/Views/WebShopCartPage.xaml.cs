/*
 * Cart page for one web shop: WebShopId must be set before the page appears, because every
 * appearance reloads that shop's cart through the view model.
 */
using Zalrinor.ViewModels;
using Xamarin.Forms;

namespace Zalrinor.Views
{
    public partial class WebShopCartPage : ContentPage
    {
        public int WebShopId { get; set; }

        public WebShopCartViewModel ViewModel
        {
            get { return viewModel; }
        }

        public WebShopCartPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ViewModel.LoadWebShopCart(WebShopId);
        }
    }
}
