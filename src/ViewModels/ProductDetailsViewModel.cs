/*
 * Backs the product details screen, loaded either by product id or by a scanned EAN code. The add
 * and remove commands change the server cart by one unit, update the shared badge and push the new
 * quantity to the products page list so both views agree. AddRemoveVisible and ShopVisible are
 * computed from Quantity, Details and a not-found flag, so every path that changes those raises
 * notifications for both.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Zalrinor.Models;
using Xamarin.Forms;

namespace Zalrinor.ViewModels
{
    public class ProductDetailsViewModel : BaseViewModel
    {
        #region PrivateProperties

        private readonly RESTServices.IRestService _restService;
        private ProductDetailsModel _details;
        private string _ean;
        private bool _productNotFound;
        private int _quantity;

        #endregion

        /// <summary>
        /// Passed to GetProductByEan; when it is true and a product is found, the badge is updated
        /// from the returned CartCount.
        /// </summary>
        public bool AutoAddItemsOnScan { get; set; }

        #region Commands

        public ICommand AddToCart { get; set; }

        public ICommand RemoveFromCart { get; set; }

        #endregion

        #region Models

        public ProductDetailsModel Details
        {
            get { return _details; }
            set
            {
                _details = value;
                OnPropertyChanged("Details");
            }
        }

        public string Ean
        {
            get { return _ean; }
            set
            {
                _ean = value;
                OnPropertyChanged("Ean");
            }
        }

        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                OnPropertyChanged("Quantity");

            }
        }

        #endregion

        public ProductDetailsViewModel()
        {
            _restService = AppHelper.RestService;

            // Quantity is raised locally by one after the server call instead of being read back,
            // while the badge count comes from the server's cart Count.
            AddToCart = new Command(async obj =>
            {
                var item = new CartItemModel
                {
                    ProductId = Details.Id,
                    Quantity = 1
                };

                var cart = await _restService.AddToCart(item);

                AppHelper.DetailsPage.ViewModel.CartCount = cart.Count;

                Quantity += 1;

                AppHelper.DetailsPage.ProductsPage.ViewModel.SetQuantity(Details.Id, Quantity);

                OnPropertyChanged("AddRemoveVisible");
                OnPropertyChanged("ShopVisible");

                AppHelper.Vibrate();
            });

            RemoveFromCart = new Command(async obj =>
            {
                var item = new CartItemModel
                {
                    ProductId = Details.Id,
                    Quantity = 1
                };

                var cart = await _restService.RemoveFromCart(item);

                AppHelper.DetailsPage.ViewModel.CartCount = cart.Count;

                Quantity -= 1;

                AppHelper.DetailsPage.ProductsPage.ViewModel.SetQuantity(Details.Id, Quantity);

                OnPropertyChanged("AddRemoveVisible");
                OnPropertyChanged("ShopVisible");
            });
        }

        public async Task Load(int id)
        {
            IsBusy = true;
            var details = await _restService.GetProductDetails(id);

            Details = details;
            Quantity = details.Quantity;
            // Clears any not-found state left by an earlier EAN lookup.
            _productNotFound = false;

            OnPropertyChanged("Details");
            OnPropertyChanged("AddRemoveVisible");
            OnPropertyChanged("ShopVisible");

            IsBusy = false;
        }

        public async Task Load(string ean)
        {
            IsBusy = true;

            var details = await _restService.GetProductByEan(ean, AutoAddItemsOnScan);

            Ean = ean;

            // A null result becomes a placeholder model that shows the scanned code as its brand
            // and size, so the page still has Details to bind to.
            Details = details ?? new ProductDetailsModel
            {
                ImageUrl = "NotFound.png",
                Name = "Produkten hittades inte :-(",
                BrandAndSize = Ean,
                Quantity = Quantity
            };

            // Marks not-found so both the add/remove and shop buttons stay hidden for the
            // placeholder, and are shown again for a product found later.
            _productNotFound = details == null;
            if (details == null)
            {
                OnPropertyChanged("Ean");
            }
            else if (AutoAddItemsOnScan)
            {
                AppHelper.DetailsPage.ViewModel.CartCount = details.CartCount;
            }

            // Example: a found product with quantity 2 gives AddRemoveVisible true and ShopVisible
            // false, and quantity 0 gives the reverse. A code that is not found sets Quantity to 0
            // and hides both.
            Quantity = details?.Quantity ?? 0;

            OnPropertyChanged("Details");
            OnPropertyChanged("AddRemoveVisible");
            OnPropertyChanged("ShopVisible");

            IsBusy = false;
        }

        public bool AddRemoveVisible
        {
            get { return Quantity > 0 && Details != null && !_productNotFound; }
        }

        public bool ShopVisible
        {
            get { return !AddRemoveVisible && Details != null && !_productNotFound; }
        }
    }
}
