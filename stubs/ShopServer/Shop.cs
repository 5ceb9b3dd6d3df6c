// Stand-in for the shop's REST server: the catalog comes from catalog.json, and each user's cart
// and postal code are kept in memory, keyed by the id the app sends as X-User-Id.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.RegularExpressions;
using UI.Web.Models.Api;
using Zalrinor.Models;

namespace ShopServer;

public class WebShop
{
    public int Id { get; set; }
    public string Name { get; set; }
    public List<string> DeliveryPrefixes { get; set; }
    public List<string> PickupPrefixes { get; set; }
}

public class CatalogProduct
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string BrandAndSize { get; set; }
    public string ImageUrl { get; set; }
    public string Ean { get; set; }
    public int CategoryId { get; set; }
    public bool Campaign { get; set; }
    public Dictionary<int, double> Prices { get; set; }
}

public class Catalog
{
    public List<CategoryModel> Categories { get; set; }
    public List<WebShop> WebShops { get; set; }
    public List<CatalogProduct> Products { get; set; }

    public static Catalog Load(string path) => JsonSerializer.Deserialize<Catalog>(File.ReadAllText(path));
}

public class UserState
{
    public Dictionary<int, int> Cart { get; } = new();
    public string PostalCode { get; set; }
    public int Count => Cart.Values.Sum();
}

public class Shop(Catalog catalog)
{
    private readonly ConcurrentDictionary<string, UserState> _users = new();

    public Catalog Catalog => catalog;

    /// <summary>
    /// Runs one call against the user's state, one call at a time per user.
    /// </summary>
    public T For<T>(string userId, Func<UserState, T> call)
    {
        var user = _users.GetOrAdd(userId ?? "", _ => new UserState());
        lock (user) return call(user);
    }

    public List<ProductModel> Page(UserState user, Func<CatalogProduct, bool> filter, SearchInputModel input) =>
        catalog.Products.Where(filter).Skip(input.PageIndex * input.PageSize).Take(input.PageSize)
            .Select(p => new ProductModel
            {
                Id = p.Id, Name = p.Name, BrandAndSize = p.BrandAndSize, ImageUrl = p.ImageUrl,
                Price = p.Prices.Values.Min(), Quantity = user.Cart.GetValueOrDefault(p.Id)
            }).ToList();

    public static bool Matches(CatalogProduct product, string key) =>
        !string.IsNullOrEmpty(key) && (product.Name.Contains(key, StringComparison.OrdinalIgnoreCase)
            || product.BrandAndSize.Contains(key, StringComparison.OrdinalIgnoreCase));

    public ProductDetailsModel Details(UserState user, CatalogProduct p) => p == null ? null : new ProductDetailsModel
    {
        Id = p.Id, Name = p.Name, BrandAndSize = p.BrandAndSize, ImageUrl = p.ImageUrl,
        Price = p.Prices.Values.Min(), Quantity = user.Cart.GetValueOrDefault(p.Id), CartCount = user.Count
    };

    /// <summary>
    /// Changes a product's quantity by delta; at 0 or below it leaves the cart.
    /// </summary>
    public CartModel Change(UserState user, int productId, int delta)
    {
        var quantity = user.Cart.GetValueOrDefault(productId) + delta;
        if (quantity > 0) user.Cart[productId] = quantity;
        else user.Cart.Remove(productId);
        return new CartModel { Count = user.Count };
    }

    /// <summary>
    /// The cart at one shop's prices: a product the shop doesn't sell is replaced by its cheapest
    /// product of the same category, and left out where it has none.
    /// </summary>
    public WebShopCartModel WebShopCart(UserState user, int webShopId)
    {
        var items = new List<WebShopCartItemModel>();
        foreach (var (productId, quantity) in user.Cart.OrderBy(x => x.Key))
        {
            var product = catalog.Products.First(p => p.Id == productId);
            var sold = product.Prices.ContainsKey(webShopId) ? product : catalog.Products
                .Where(p => p.CategoryId == product.CategoryId && p.Prices.ContainsKey(webShopId))
                .OrderBy(p => p.Prices[webShopId]).FirstOrDefault();
            if (sold == null) continue;

            var item = new WebShopCartItemModel
            {
                ProductId = product.Id, Name = product.Name, BrandAndSize = product.BrandAndSize,
                ImageUrl = product.ImageUrl, Price = sold.Prices[webShopId], Quantity = quantity
            };
            if (sold != product)
            {
                item.Replaced = true;
                item.ReplacedName = sold.Name;
                item.ReplacedBrandAndSize = sold.BrandAndSize;
                item.ReplacedImageUrl = sold.ImageUrl;
            }
            items.Add(item);
        }
        return new WebShopCartModel
        {
            WebShopId = webShopId, CartItems = items,
            TotalPrice = Math.Round(items.Sum(x => x.Price * x.Quantity), 2)
        };
    }

    public List<CartWebShopSummaryModel> CartDetails(UserState user) => user.Cart.Count == 0 ? new() :
        catalog.WebShops.Select(w => new CartWebShopSummaryModel
        {
            WebShopId = w.Id, WebShopName = w.Name, TotalPrice = WebShopCart(user, w.Id).TotalPrice
        }).OrderBy(x => x.TotalPrice).ToList();

    public SettingsModel Settings(UserState user) => new()
    {
        PostalCode = user.PostalCode,
        DeliveryStatuses = user.PostalCode == null ? new() : catalog.WebShops.Select(w => new DeliveryStatusModel
        {
            WebShopName = w.Name,
            DeliveryStatus = (w.DeliveryPrefixes.Any(user.PostalCode.StartsWith), w.PickupPrefixes.Any(user.PostalCode.StartsWith)) switch
            {
                (true, true) => DeliveryStatus.DeliveryAndPickup,
                (true, false) => DeliveryStatus.OnlyDelivery,
                (false, true) => DeliveryStatus.OnlyPickup,
                _ => DeliveryStatus.NoDelivery
            }
        }).ToList()
    };

    /// <summary>
    /// Stores a valid postal code of 5 digits; any other code is refused and nothing is stored.
    /// </summary>
    public SettingsModel SetPostalCode(UserState user, string postalCode)
    {
        if (postalCode == null || !Regex.IsMatch(postalCode, @"^\d{5}$"))
            return new SettingsModel { ErrorMessage = "Postnumret är inte giltigt", DeliveryStatuses = new() };
        user.PostalCode = postalCode;
        return Settings(user);
    }
}
