using Zalrinor.RESTServices;
using Zalrinor.ViewModels;
using Zalrinor.Views;
using Xamarin.Forms;

namespace Zalrinor
{
    /// <summary>
    /// The application that the phone loads: it joins the REST client and the pages in AppHelper.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            AppHelper.RestService = new RestService();
            AppHelper.DetailsPage = new TabbedDetailsPage();
            AppHelper.MasterPage = new MenuPage(AppHelper.DetailsPage);
            MainPage = AppHelper.MasterPage;
        }

        /// <summary>
        /// Init comes first; then the menu's categories, the campaigns and the cart count.
        /// </summary>
        protected override async void OnStart()
        {
            await AppHelper.RestService.Init();
            await AppHelper.MasterPage.ViewModel.GetCategories();

            var products = AppHelper.DetailsPage.ProductsPage.ViewModel;
            products.CampaignsPageIndex = 0;
            await products.GetCampaigns();

            AppHelper.DetailsPage.ViewModel.CartCount = (await AppHelper.RestService.GetCart()).Count;
        }
    }
}
