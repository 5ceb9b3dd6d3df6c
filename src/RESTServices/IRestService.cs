/*
 * Declares the asynchronous contract for the shop API: categories, products, campaigns, search,
 * cart reads and edits, product lookup by id or EAN, and delivery settings. Every member returns a
 * Task.
 */
using Zalrinor.Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UI.Web.Models.Api;

namespace Zalrinor.RESTServices
{
    public interface IRestService
    {
        Task Init();
        Task<List<CategoryModel>> GetCategories();
		Task<List<ProductModel>> GetProducts(SearchInputModel searchInput);
		Task<List<ProductModel>> GetCampaigns(SearchInputModel searchInput);
		/// <summary>
		/// Only Search accepts an HttpCompletionOption and CancellationToken, so a caller can
		/// cancel a pending query and choose whether the call completes after headers or after the
		/// full content.
		/// </summary>
		Task<List<ProductModel>> Search(SearchInputModel searchInput, HttpCompletionOption option, CancellationToken token);
        Task<CartModel> GetCart();
        Task<CartModel> AddToCart(CartItemModel item);
        Task<CartModel> RemoveFromCart(CartItemModel item);
		Task<ProductDetailsModel> GetProductDetails(int id);
		Task<ProductDetailsModel> GetProductByEan(string ean, bool addToCart);
		Task<SettingsModel> GetDeliveryStatus();
		Task<SettingsModel> SetPostalCode(string postalCode);
		Task<List<CartWebShopSummaryModel>> GetCartDetails();
		Task<WebShopCartModel> GetWebShopCart(int webshopId);
		Task EmptyCart();
	}
}
