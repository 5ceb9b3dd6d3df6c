/*
 * Drives the cart screens at two levels. CartViewModel loads one summary per web shop from the
 * REST service and wraps each in a CartWebShopSummaryModelViewModel, whose command pushes a
 * WebShopCartPage for that shop. WebShopCartViewModel holds one shop's cart and reconciles its row
 * collection against each freshly loaded cart. Each row's AddMore and Remove commands call back
 * into it to change the quantity by one and reload. Cart changes also update the shared badge
 * count on AppHelper.DetailsPage and reload campaigns from page index 0 on the products page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalrinor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Zalrinor.ViewModels
{
    public class CartViewModel : BaseViewModel
    {
        #region PrivateProperties
        private bool _cartEmpty;
        private bool _resultVisible;
        #endregion

        public ObservableCollection<CartWebShopSummaryModelViewModel> CartSummaryItems { get; set; }

        public INavigation Navigation { get; set; }

        #region Commands
        public ICommand EmptyCart { get; set; } 
        #endregion

        public bool ResultVisible
        {
            get { return _resultVisible; }
            set
            {
                _resultVisible = value;
                OnPropertyChanged("ResultVisible");
            }
        }

        public bool CartEmpty
        {
            get { return _cartEmpty; }
            set
            {
                _cartEmpty = value;
                // Results are shown only when the cart has items and IsFinished is true; setting
                // CartEmpty is the only place here that recomputes ResultVisible.
                ResultVisible = !value && IsFinished;
                OnPropertyChanged("CartEmpty");
            }
        }

        public CartViewModel()
        {
            CartSummaryItems = new ObservableCollection<CartWebShopSummaryModelViewModel>();

            // The server cart is emptied first, then the badge is zeroed and campaigns are
            // reloaded from the first page; only after that is the local list cleared and
            // CartEmpty set, which also hides the results.
            EmptyCart = new Command(async obj =>
            {
                await AppHelper.RestService.EmptyCart();

                AppHelper.DetailsPage.ViewModel.CartCount = 0;

                AppHelper.DetailsPage.ProductsPage.ViewModel.CampaignsPageIndex = 0;
                await AppHelper.DetailsPage.ProductsPage.ViewModel.GetCampaigns();

                CartSummaryItems.Clear();

                CartEmpty = true;
            });
        }

        /// <summary>
        /// Replaces the summary list with the server's current summaries. Each row receives this
        /// view model's Navigation, so Navigation must be assigned before loading for the rows'
        /// OpenWebShopCart command to work. An empty result sets CartEmpty to true.
        /// </summary>
        public async Task LoadCartDetails()
        {
            IsBusy = true;

            var results = await AppHelper.RestService.GetCartDetails();

            CartSummaryItems.Clear();
            results.ForEach(x => CartSummaryItems.Add(new CartWebShopSummaryModelViewModel
            {
                Summary = x,
                Navigation = Navigation  
            }));

            IsBusy = false;

            CartEmpty = !results.Any();
        }
    }

    public class WebShopCartViewModel : BaseViewModel
    {
        #region PrivateProperties

        private WebShopCartModel _cart;

        #endregion

        #region Commands

        public ICommand TransferBag { get; set; }
        
        #endregion

        #region Models
        public WebShopCartModel Cart
        {
            get
            {
                return _cart;
            }
            set
            {
                _cart = value;

                // CartItems can still be null when the constructor first assigns Cart, so the
                // collection is created here on demand.
                CartItems = CartItems ?? new ObservableCollection<WebShopCartItemViewModel>();

                // Rows are matched by ProductId. Example: rows for products 100 and 200 and a new
                // cart with 200 and 300 give itemsToAdd = {300}, itemsToRemove = {row 100} and
                // sameItems = {row 200}. All three lists are built with ToList before the
                // collection changes, so the removals and adds below do not disturb them.
                var itemsToAdd = value.CartItems.Where(x =>
                    !CartItems.Any(y => y.CartItem.ProductId == x.ProductId)).ToList();

                var itemsToRemove = CartItems.Where(x =>
                    !value.CartItems.Any(y => y.ProductId == x.CartItem.ProductId)).ToList();

                var sameItems = CartItems.Where(x =>
                            value.CartItems.Any(y => y.ProductId == x.CartItem.ProductId)).ToList();

                itemsToRemove.ForEach(x => CartItems.Remove(x));
                // Existing rows are kept and only get their CartItem replaced, so bound list rows
                // for unchanged products update in place instead of being recreated.
                sameItems.ForEach(x =>
                {
                    var newItem = value.CartItems.FirstOrDefault(y => y.ProductId == x.CartItem.ProductId);

                    if (newItem != null)
                        x.CartItem = newItem;
                });
                // New rows get a back reference to this view model so their commands can call
                // Increment and Decrement.
                itemsToAdd.ForEach(x => CartItems.Add(new WebShopCartItemViewModel
                {
                    CartItem = x,
                    CartViewModel = this
                }));

                OnPropertyChanged("Cart");
            }
        }

        public ObservableCollection<WebShopCartItemViewModel> CartItems { get; set; }

        #endregion

        public WebShopCartViewModel()
        {
            Cart = new WebShopCartModel { CartItems = new List<WebShopCartItemModel>() };
            CartItems = new ObservableCollection<WebShopCartItemViewModel>();

            // Opens the web shop's cart-transfer page outside the app, passing
            // AppHelper.AnonymousUserId as the token and the current cart's WebShopId.
            TransferBag = new Command(() =>
            {
                Device.OpenUri(new System.Uri(string.Format("https://www.shop.example/purchase/transfercart?token={0}&webshopId={1}", AppHelper.AnonymousUserId, Cart.WebShopId)));
            });
        }

        /// <summary>
        /// Fills Cart with two fixed sample items for web shop 1 without calling the REST service;
        /// the assignment goes through the Cart setter, so rows are built the same way as for a
        /// loaded cart.
        /// </summary>
        public void DummyInit()
        {
            IsBusy = false;

            var cart = new WebShopCartModel
            {
                WebShopId = 1,
                TotalPrice = 354.65,
                CartItems = new List<WebShopCartItemModel>
                {
                    new WebShopCartItemModel
                    {
                        ProductId = 100,
                        ImageUrl = "product.jpg",
                        ReplacedImageUrl = "product.jpg",
                        BrandAndSize = "Pepsi max light zero sugar, 50ml",
                        Name = "Pepsi with no sugar and added chemilcals",
                        Replaced = true,
                        ReplacedName = "cola with no sugar only added stuffs",
                        ReplacedBrandAndSize = "Coca cola light with no added stuffs, 1.5l",
                        Price = 34.50,
                        Quantity = 5
                    },
                    new WebShopCartItemModel
                    {
                        ProductId = 200,
                        ImageUrl = "product.jpg",
                        ReplacedImageUrl = "product.jpg",
                        BrandAndSize = "Pepsi, 50ml",
                        Name = "Pepsi",
                        Replaced = false,
                        Price = 34.50,
                        Quantity = 5
                    }
                }
            };

            IsBusy = false;

            Cart = cart;
        }

        /// <summary>
        /// Removes one unit on the server and sets the badge from the returned cart's Count. It
        /// then reloads this shop's cart, so the rows show the server state instead of a local
        /// decrement.
        /// </summary>
        public async Task Decrement(int productId)
        {
            var cart = await AppHelper.RestService.RemoveFromCart(new CartItemModel
            {
                ProductId = productId,
                Quantity = 1
            });

            AppHelper.DetailsPage.ViewModel.CartCount = cart.Count;

            await LoadWebShopCart(Cart.WebShopId);
        }

        /// <summary>
        /// Mirror of Decrement: adds one unit, updates the badge and reloads the shop's cart.
        /// </summary>
        public async Task Increment(int productId)
        {
            var cart = await AppHelper.RestService.AddToCart(new CartItemModel
            {
                ProductId = productId,
                Quantity = 1
            });

            AppHelper.DetailsPage.ViewModel.CartCount = cart.Count;

            await LoadWebShopCart(Cart.WebShopId);
        }

        /// <summary>
        /// Assigning Cart runs the row reconciliation in its setter. IsBusy is cleared before the
        /// campaigns reload, so the busy state covers only the cart fetch.
        /// </summary>
        public async Task LoadWebShopCart(int webShopId)
        {
            IsBusy = true;

            Cart = await AppHelper.RestService.GetWebShopCart(webShopId);

            IsBusy = false;

            AppHelper.DetailsPage.ProductsPage.ViewModel.CampaignsPageIndex = 0;
            await AppHelper.DetailsPage.ProductsPage.ViewModel.GetCampaigns();
        }
    }

    public class WebShopCartItemViewModel : BaseViewModel
    {
        #region PrivateProperties

        private WebShopCartItemModel _item;

        #endregion

        /// <summary>
        /// Must be set before AddMore or Remove runs, since both commands call into it; rows built
        /// by the WebShopCartViewModel.Cart setter get it automatically.
        /// </summary>
        public WebShopCartViewModel CartViewModel { get; set; }

        #region Commands

        public ICommand AddMore { get; set; }
        public ICommand Remove { get; set; }

        #endregion

        public WebShopCartItemViewModel()
        {
            AddMore = new Command(async () =>
            {
                await CartViewModel.Increment(CartItem.ProductId);
            });

            Remove = new Command(async () =>
            {
                await CartViewModel.Decrement(CartItem.ProductId);
            });
        }

        public WebShopCartItemModel CartItem
        {
            get { return _item; }
            set
            {
                _item = value;
                OnPropertyChanged("CartItem");
            }
        }
    }

    public class CartWebShopSummaryModelViewModel : BaseViewModel
    {
        public CartWebShopSummaryModel Summary { get; set; }

        #region Commands
        public ICommand OpenWebShopCart { get; set; } 
        #endregion

        public INavigation Navigation { get; set; }

        public CartWebShopSummaryModelViewModel()
        {
            // The command parameter is cast to int for the page's WebShopId, so it must be a boxed
            // int; any other type throws InvalidCastException.
            OpenWebShopCart = new Command(async obj =>
            {
                await
                    Navigation.PushAsync(new Views.WebShopCartPage
                    {
                        WebShopId = (int) obj
                    });
            });
        }
    }
}
