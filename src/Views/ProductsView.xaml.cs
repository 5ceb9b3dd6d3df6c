/*
 * Reusable product list that opens a details page for a tapped product and loads the next page
 * whenever the last loaded row scrolls into view. The owning page must set ViewModel before the
 * list starts appearing, because paging reads its Mode and page indexes.
 */
using System;
using System.Linq;
using Zalrinor.ViewModels;
using UI.Web.Models.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalrinor.Views
{
    public partial class ProductsView : ContentView
    {
        public ProductsView()
        {
            InitializeComponent();

            productsListView.ItemTapped += async (sender, e) =>
            {
                // The cast assumes each row is a ProductViewModel. The details page is given only
                // the product id.
                var product = e.Item as ProductViewModel;
                var detailsPage = new ProductDetailsPage { ProductId = product.Product.Id };
                await Navigation.PushAsync(detailsPage);
            };
        }

        public ProductsViewModel ViewModel
        {
            get { return viewModel; }
            set { viewModel = value; }
        }

        private void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var p = e.Item as ProductViewModel;
            // Reaching the last row in Products marks the end of what has been loaded so far.
            // Every time that row appears, another page is requested.
            if (p == ViewModel.Products.LastOrDefault())
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Each case increments its own source's index before the call, so the request
                    // asks for the following page. For example, CampaignsPageIndex 0 becomes 1 and
                    // fetches the second block of twenty.
                    switch (ViewModel.Mode)
                    {
                        case Mode.Search:
                            ViewModel.SearchPageIndex++;
                            await ViewModel.Search(ViewModel.SearchKey, searchMore: true);

                            break;
                        case Mode.Campaigns:
                            ViewModel.CampaignsPageIndex++;
                            await ViewModel.GetCampaigns();

                            break;
                        case Mode.Categories:
                            ViewModel.PageIndex++;
                            await ViewModel.GetProducts();

                            break;
                        // Any other mode pages search results with the stored SearchKey.
                        default:
                            ViewModel.SearchPageIndex++;
                            await ViewModel.Search(ViewModel.SearchKey, searchMore: true);

                            break;
                    }
                    
                });
            }
        }
    }
}
