/*
 * Wraps one HttpClient for the shop server's JSON API, and Init must complete before any other
 * call because it sets the base address and the user header. Each public method maps to one HTTP
 * verb and relative path through the shared Send helper. Send serializes any body as UTF-8 JSON.
 * It turns a 404 into the type's default, which is null for these reference types, and throws on
 * any other failing status. On success it deserializes the reply into the requested model.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UI.Web.Models.Api;
using Zalrinor.Constants;
using Zalrinor.Models;
using Zalrinor.Services;
using Zalrinor.ViewModels;

namespace Zalrinor.RESTServices
{
    /// <summary>
    /// The shop server's REST client; the anonymous user id goes with every call as X-User-Id.
    /// </summary>
    public class RestService : IRestService
    {
        private readonly HttpClient _client = new HttpClient();

        public Task Init()
        {
            AppHelper.AnonymousUserId = AnonymousUserService.GetUserId();
            _client.BaseAddress = new Uri(ApiSettings.BaseAddress);
            _client.DefaultRequestHeaders.Add("X-User-Id", AppHelper.AnonymousUserId);
            // Nothing here is asynchronous, so a completed task is returned and callers can still
            // await it.
            return Task.CompletedTask;
        }

        public Task<List<CategoryModel>> GetCategories()
        {
            return Send<List<CategoryModel>>(HttpMethod.Get, "categories");
        }

        public Task<List<ProductModel>> GetProducts(SearchInputModel searchInput)
        {
            return Send<List<ProductModel>>(HttpMethod.Post, "products", searchInput);
        }

        public Task<List<ProductModel>> GetCampaigns(SearchInputModel searchInput)
        {
            return Send<List<ProductModel>>(HttpMethod.Post, "campaigns", searchInput);
        }

        /// <summary>
        /// This is the only call that passes its own completion option and cancellation token on to
        /// SendAsync; the others use ResponseContentRead and no token.
        /// </summary>
        public Task<List<ProductModel>> Search(SearchInputModel searchInput, HttpCompletionOption option, CancellationToken token)
        {
            return Send<List<ProductModel>>(HttpMethod.Post, "search", searchInput, option, token);
        }

        public Task<CartModel> GetCart()
        {
            return Send<CartModel>(HttpMethod.Get, "cart");
        }

        public Task<CartModel> AddToCart(CartItemModel item)
        {
            return Send<CartModel>(HttpMethod.Post, "cart/add", item);
        }

        public Task<CartModel> RemoveFromCart(CartItemModel item)
        {
            return Send<CartModel>(HttpMethod.Post, "cart/remove", item);
        }

        public Task<ProductDetailsModel> GetProductDetails(int id)
        {
            return Send<ProductDetailsModel>(HttpMethod.Get, "products/" + id);
        }

        /// <summary>
        /// The server answers 404 for an unknown code, which gives null.
        /// </summary>
        public Task<ProductDetailsModel> GetProductByEan(string ean, bool addToCart)
        {
            // The code is escaped, and the bool is formatted by string.Format as True or False;
            // for example, ean 123 with addToCart true gives products/ean/123?addToCart=True.
            return Send<ProductDetailsModel>(HttpMethod.Get, string.Format("products/ean/{0}?addToCart={1}", Uri.EscapeDataString(ean), addToCart));
        }

        public Task<SettingsModel> GetDeliveryStatus()
        {
            return Send<SettingsModel>(HttpMethod.Get, "settings");
        }

        public Task<SettingsModel> SetPostalCode(string postalCode)
        {
            return Send<SettingsModel>(HttpMethod.Post, "settings/postalcode", new SettingsModel { PostalCode = postalCode });
        }

        public Task<List<CartWebShopSummaryModel>> GetCartDetails()
        {
            return Send<List<CartWebShopSummaryModel>>(HttpMethod.Get, "cart/details");
        }

        public Task<WebShopCartModel> GetWebShopCart(int webshopId)
        {
            return Send<WebShopCartModel>(HttpMethod.Get, "cart/webshops/" + webshopId);
        }

        public Task EmptyCart()
        {
            // The parsed CartModel is discarded, and callers get only a Task.
            return Send<CartModel>(HttpMethod.Delete, "cart");
        }

        private async Task<T> Send<T>(HttpMethod method, string path, object body = null,
            HttpCompletionOption option = HttpCompletionOption.ResponseContentRead, CancellationToken token = default(CancellationToken))
        {
            var request = new HttpRequestMessage(method, path);
            // GET and DELETE calls pass no body, so those requests carry no content.
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            using (var response = await _client.SendAsync(request, option, token))
            {
                // This check is made before EnsureSuccessStatusCode so that a 404 yields null
                // instead of an exception, and callers must handle that null.
                if (response.StatusCode == HttpStatusCode.NotFound)
                    return default(T);

                // Any other non-success status throws HttpRequestException to the awaiting caller.
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
