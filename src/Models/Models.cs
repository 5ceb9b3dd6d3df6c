/*
 * Plain data models that RestService sends and receives as JSON: search input with paging, cart
 * counts and items, product details, postal-code settings and carts priced per web shop.
 */
using System.Collections.Generic;

namespace Zalrinor.Models
{
    public class SearchInputModel
    {
        /// <summary>
        /// Posted as the JSON body of the products, campaigns and search calls.
        /// </summary>
        public string SearchKey { get; set; }
        public int CategoryId { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }

    public class CartModel
    {
        /// <summary>
        /// Returned by GetCart, AddToCart and RemoveFromCart; App copies GetCart's Count into the
        /// view model whose CartCount the cart tab's title is bound to.
        /// </summary>
        public int Count { get; set; }
    }

    public class CartItemModel
    {
        public int ProductId { get; set; }
        public int Quantity { get; set; }
    }

    public class ProductDetailsModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string BrandAndSize { get; set; }
        public string ImageUrl { get; set; }
        public double Price { get; set; }
        public int Quantity { get; set; }
        public int CartCount { get; set; }
    }

    public class SettingsModel
    {
        public string PostalCode { get; set; }
        /// <summary>
        /// SetPostalCode sends this model with only PostalCode filled, and the reply is
        /// deserialized into the same type.
        /// </summary>
        public string ErrorMessage { get; set; }
        public List<DeliveryStatusModel> DeliveryStatuses { get; set; }
    }

    public class DeliveryStatusModel
    {
        public string WebShopName { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
    }

    public class CartWebShopSummaryModel
    {
        /// <summary>
        /// The id that GetWebShopCart puts into its path, as in cart/webshops/3.
        /// </summary>
        public int WebShopId { get; set; }
        public string WebShopName { get; set; }
        public double TotalPrice { get; set; }
    }

    public class WebShopCartModel
    {
        public int WebShopId { get; set; }
        public double TotalPrice { get; set; }
        public List<WebShopCartItemModel> CartItems { get; set; }
    }

    public class WebShopCartItemModel
    {
        public int ProductId { get; set; }
        public string Name { get; set; }
        public string BrandAndSize { get; set; }
        public string ImageUrl { get; set; }
        public bool Replaced { get; set; }
        public string ReplacedName { get; set; }
        public string ReplacedBrandAndSize { get; set; }
        public string ReplacedImageUrl { get; set; }
        public double Price { get; set; }
        public int Quantity { get; set; }
    }
}
