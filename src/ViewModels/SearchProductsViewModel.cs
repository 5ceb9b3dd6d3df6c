/*
 * Holds a Products view model for search results and takes the shared REST service from AppHelper
 * when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Zalrinor.ViewModels
{
    public class SearchProductsViewModel : BaseViewModel
    {
        private readonly RESTServices.IRestService _restService;

        public SearchProductsViewModel()
        {
            _restService = AppHelper.RestService;
        }

        public ProductsViewModel Products { get; set; }
    }
}
