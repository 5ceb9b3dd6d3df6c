// Stand-in for the shop's REST server: the routes that the app's RestService calls.
using Microsoft.AspNetCore.Mvc;
using Zalrinor.Models;

namespace ShopServer;

public static class ShopServerApp
{
    public static WebApplication Build(string url)
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        var app = builder.Build();
        var shop = new Shop(Catalog.Load(Path.Combine(AppContext.BaseDirectory, "catalog.json")));
        var products = shop.Catalog.Products;
        var api = app.MapGroup("/api");

        api.MapGet("/categories", () => shop.Catalog.Categories);
        api.MapPost("/products", ([FromHeader(Name = "X-User-Id")] string user, SearchInputModel input) =>
            shop.For(user, u => shop.Page(u, p => p.CategoryId == input.CategoryId, input)));
        api.MapPost("/campaigns", ([FromHeader(Name = "X-User-Id")] string user, SearchInputModel input) =>
            shop.For(user, u => shop.Page(u, p => p.Campaign, input)));
        api.MapPost("/search", ([FromHeader(Name = "X-User-Id")] string user, SearchInputModel input) =>
            shop.For(user, u => shop.Page(u, p => Shop.Matches(p, input.SearchKey), input)));
        api.MapGet("/products/{id:int}", ([FromHeader(Name = "X-User-Id")] string user, int id) =>
            shop.For(user, u => shop.Details(u, products.FirstOrDefault(p => p.Id == id))) is { } details ? Results.Ok(details) : Results.NotFound());
        api.MapGet("/products/ean/{ean}", ([FromHeader(Name = "X-User-Id")] string user, string ean, bool addToCart) =>
            shop.For(user, u =>
            {
                var product = products.FirstOrDefault(p => p.Ean == ean);
                if (product != null && addToCart) shop.Change(u, product.Id, 1);
                return shop.Details(u, product);
            }) is { } details ? Results.Ok(details) : Results.NotFound());
        api.MapGet("/cart", ([FromHeader(Name = "X-User-Id")] string user) => shop.For(user, u => new CartModel { Count = u.Count }));
        api.MapPost("/cart/add", ([FromHeader(Name = "X-User-Id")] string user, CartItemModel item) =>
            shop.For(user, u => shop.Change(u, item.ProductId, item.Quantity)));
        api.MapPost("/cart/remove", ([FromHeader(Name = "X-User-Id")] string user, CartItemModel item) =>
            shop.For(user, u => shop.Change(u, item.ProductId, -item.Quantity)));
        api.MapDelete("/cart", ([FromHeader(Name = "X-User-Id")] string user) =>
            shop.For(user, u => { u.Cart.Clear(); return new CartModel(); }));
        api.MapGet("/cart/details", ([FromHeader(Name = "X-User-Id")] string user) => shop.For(user, shop.CartDetails));
        api.MapGet("/cart/webshops/{id:int}", ([FromHeader(Name = "X-User-Id")] string user, int id) =>
            shop.For(user, u => shop.WebShopCart(u, id)));
        api.MapGet("/settings", ([FromHeader(Name = "X-User-Id")] string user) => shop.For(user, shop.Settings));
        api.MapPost("/settings/postalcode", ([FromHeader(Name = "X-User-Id")] string user, SettingsModel input) =>
            shop.For(user, u => shop.SetPostalCode(u, input.PostalCode)));
        return app;
    }
}
