/*
 * Backs one product row in a list, with commands that add or remove a single unit of the product
 * in the server cart. Setting Quantity cascades through AddRemoveVisible to ShopVisible, so
 * exactly one of the two button groups is visible.
 */
using System.Windows.Input;
using Zalrinor.Models;
using UI.Web.Models.Api;
using Xamarin.Forms;

namespace Zalrinor.ViewModels
{
    public class ProductViewModel : BaseViewModel
    {
        #region PrivateProperties

        private readonly RESTServices.IRestService _restService;
        private int _quantity;
        private bool _addRemoveVisible;
        private bool _shopVisible;

        #endregion

        #region Commands

        public ICommand AddToCart { get; set; }

        public ICommand RemoveFromCart { get; set; }

        #endregion

        public ProductModel Product { get; set; }

        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                // Example: removing the last unit takes Quantity from 1 to 0, which sets
                // AddRemoveVisible to false and ShopVisible to true.
                AddRemoveVisible = value > 0;
                OnPropertyChanged("Quantity");
            }
        }

        public bool AddRemoveVisible
        {
            get { return _addRemoveVisible; }
            set
            {
                _addRemoveVisible = value;
                ShopVisible = !value;
                OnPropertyChanged("AddRemoveVisible");
            }
        }

        public bool ShopVisible
        {
            get { return _shopVisible; }
            set
            {
                _shopVisible = value;
                OnPropertyChanged("ShopVisible");
            }
        }

        public ProductViewModel()
        {
            _restService = AppHelper.RestService;

            // The badge count comes from the server response, while Quantity is adjusted locally
            // by one.
            AddToCart = new Command(async obj =>
            {
                var item = new CartItemModel
                {
                    ProductId = Product.Id,
                    Quantity = 1
                };

                var cart = await _restService.AddToCart(item);

                AppHelper.DetailsPage.ViewModel.CartCount = cart.Count;

                Quantity += 1;

                AppHelper.Vibrate();
            });

            RemoveFromCart = new Command(async obj =>
            {
                var item = new CartItemModel
                {
                    ProductId = Product.Id,
                    Quantity = 1
                };

                var cart = await _restService.RemoveFromCart(item);

                AppHelper.DetailsPage.ViewModel.CartCount = cart.Count;

                Quantity -= 1;
            });
        }
    }
}
