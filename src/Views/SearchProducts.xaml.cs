/*
 * Search page: its view model wraps the embedded products view's view model, every text change
 * restarts the search from page 0, and the search button only hides the keyboard.
 */
using Zalrinor.Helpers;
using Zalrinor.ViewModels;
using Xamarin.Forms;

namespace Zalrinor.Views
{
    public partial class SearchProducts : ContentPage
    {
        public SearchProductsViewModel ViewModel { get; } = new SearchProductsViewModel();

        public SearchProducts()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates productsView.
            ViewModel.Products = productsView.ViewModel;
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Searches as the user types, from the first page.
        /// </summary>
        private async void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.Products.SearchPageIndex = 0;
            await ViewModel.Products.Search(e.NewTextValue);
        }

        private void Handle_SearchButtonPressed(object sender, System.EventArgs e)
        {
            // The search has already run while typing, so only the keyboard is hidden.
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }
    }
}
