/*
 * Hosts the shared products list view, gives it this page's binding context and view model, and
 * adds a Filter toolbar button that opens the product search page.
 */
using Zalrinor.ViewModels;
using UI.Web.Models.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalrinor.Views
{
	public partial class CategoryProductsPage : ContentPage
	{
	    public ProductsViewModel ViewModel
	    {
	        get { return viewModel; }
	    }

        public CategoryProductsPage ()
		{
			InitializeComponent ();

		    // The inner view works on the same product list as this page.
		    productsView.BindingContext = BindingContext;
	        productsView.ViewModel = ViewModel;

	        ToolbarItems.Add(new ToolbarItem("Filter", "search", async () =>
	        {
	            var searchProductsPage = new SearchProducts();
	            // The search page is recorded on AppHelper before it is pushed.
	            AppHelper.SearchProducts = searchProductsPage;
	            await Navigation.PushAsync(searchProductsPage);
	        }));
        }
    }
}
