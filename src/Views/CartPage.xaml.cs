/*
 * Cart tab page: it gives its Navigation to the view model and reloads the cart details from the
 * server every time the page appears.
 */
using Zalrinor.ViewModels;
using Xamarin.Forms;

namespace Zalrinor.Views
{
    public partial class CartPage : ContentPage
    {
        public CartViewModel ViewModel
        {
            get { return viewModel; }
        }

        public CartPage()
        {
            InitializeComponent();
            ViewModel.Navigation = Navigation;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ViewModel.LoadCartDetails();
        }
    }
}
