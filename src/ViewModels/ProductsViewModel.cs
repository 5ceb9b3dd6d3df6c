/*
 * Backs a paged product list that can be filled from a category, from campaigns or from a text
 * search, with a separate page index for each source and 20 items per request. GetProducts and
 * GetCampaigns record their source in Mode, so the list view can ask the same source for the next
 * page when its last row appears. For categories and campaigns, page index zero clears the list
 * and raises IsBusy, and later pages append to it. Search clears the list unless it is asked for
 * more. It cancels the previous search, so a superseded response is dropped instead of being
 * appended.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalrinor.Models;
using Zalrinor.RESTServices;
using Xamarin.Forms;

namespace Zalrinor.ViewModels
{
    public class ProductsViewModel : BaseViewModel
    {
        private readonly IRestService _restService;
        /// <summary>
        /// Belongs to the latest search request. It is replaced each time a search starts, so the
        /// previous search can still be cancelled.
        /// </summary>
        private CancellationTokenSource _source;

        /// <summary>
        /// Zero-based page for category paging. ProductsView increments it before it asks for the
        /// next page.
        /// </summary>
        public int PageIndex { get; set; }
        public int CampaignsPageIndex { get; set; }
        public int SearchPageIndex { get; set; }
        public string SearchKey { get; set; }
        public int SelectedCategoryId { get; set; }
        /// <summary>
        /// Resets search paging to the first page and runs a fresh search that replaces the rows.
        /// An empty key does nothing, not even a clear.
        /// </summary>
        public ICommand SearchProducts { get; set; }
        public Mode Mode { get; set; }

        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public ObservableCollection<ProductViewModel> Products { get; set; }
        public ProductsViewModel()
        {
            _restService = AppHelper.RestService;
            Products = new ObservableCollection<ProductViewModel>();
            SearchProducts = new Command(async () =>
                {
                    SearchPageIndex = 0;
                    if (string.IsNullOrEmpty(SearchKey))
                    {
                        return;
                    }
                    await Search(SearchKey);
                });
        }

        public async Task GetProducts()
        {
            // Tells ProductsView to page categories when the last row appears.
            Mode = Mode.Categories;
            // Only the first page clears the list and shows the busy state. Later pages append to
            // what is already shown.
            if (PageIndex == 0)
            {
                Products.Clear();
                IsBusy = true;
            }
            var searchInput = new SearchInputModel
            {
                CategoryId = SelectedCategoryId,
                PageIndex = PageIndex,
                PageSize = 20
            };
            var all = await _restService.GetProducts(searchInput);
            foreach (var pr in all)
            {
                // The quantity is copied onto the wrapper, and that copy is what SetQuantity later
                // changes.
                var p = new ProductViewModel { Product = pr };
                p.Quantity = pr.Quantity;
                Products.Add(p);
            }
            IsBusy = false;


        }

        /// <summary>
        /// Sets the mode to Campaigns so scrolling keeps paging campaigns, as GetProducts does for
        /// categories.
        /// </summary>
        public async Task GetCampaigns()
        {
            Mode = Mode.Campaigns;
            Title = "Campaigns";
            if (CampaignsPageIndex == 0)
            {
                Products.Clear();
                IsBusy = true;
            }
            var searchInput = new SearchInputModel
            {
                PageSize = 20,
                PageIndex = CampaignsPageIndex
            };
            var all = await _restService.GetCampaigns(searchInput);
            foreach (var pr in all)
            {
                var p = new ProductViewModel { Product = pr };
                p.Quantity = pr.Quantity;
                Products.Add(p);
            }
            IsBusy = false;


        }

        public async Task Search(string searchKey, bool searchMore)
        {
            // The busy state is raised only when the first page of results is fetched.
            if (SearchPageIndex == 0)
            {
                IsBusy = true;
                
            }

            // Cancels any search still in flight, so its response is discarded by the token checks
            // below.
            if (_source != null)
            {
                _source.Cancel();
            }

            // A new search removes the old rows. Paging with searchMore keeps them and appends.
            if (!searchMore)
            {
                Products.Clear();
            }
            
            // Keys shorter than two characters stop here after any clear, so a one-letter key
            // empties the list without sending a request.
            if (string.IsNullOrEmpty(searchKey) || searchKey.Length < 2)
            {
                IsBusy = false;
                return;
            }
            _source = new CancellationTokenSource();
            // Each request keeps its own token, so only an older request sees itself cancelled.
            var token = _source.Token;

            List<UI.Web.Models.Api.ProductModel> all;
            try
            {
                var searchInput = new SearchInputModel
                {
                    SearchKey = searchKey,
                    PageIndex = SearchPageIndex,
                    PageSize = 20
                };
                all = await _restService.Search(searchInput, HttpCompletionOption.ResponseContentRead, token);
            }
            catch (Exception)
            {
                // Any failure, including cancellation by a newer search, only ends the busy state
                // and leaves the list as it is.
                IsBusy = false;
                return;
            }
            
            
            // A request that finishes after a newer search has started is dropped here, so its
            // rows are not mixed into the newer results.
            if (token.IsCancellationRequested)
            {
                IsBusy = false;
                return;
            }

            foreach (var product in all)
            {
                var p = new ProductViewModel {Product = product};
                p.Quantity = product.Quantity;
                Products.Add(p);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Updates the first loaded row with that product id. Ids that are not currently in
        /// Products are ignored.
        /// </summary>
        public void SetQuantity(int productId, int quantity)
        {
            var prod = Products.FirstOrDefault(x => x.Product.Id == productId);
            if (prod != null)
            {
                prod.Quantity = quantity;
            }
        }

        /// <summary>
        /// Runs a fresh search that replaces the current rows rather than appending to them.
        /// </summary>
        public async Task Search(string searchKey)
        {
            await Search(searchKey, false);
        }
    }
}
