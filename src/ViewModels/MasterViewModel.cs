/*
 * Supplies the side menu's category list and a command that returns the app to the campaigns view.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using UI.Web.Models.Api;
using Xamarin.Forms;

namespace Zalrinor.ViewModels
{
    public class MasterViewModel : BaseViewModel
    {
        public ObservableCollection<CategoryModel> Categories { get; set; }

        #region Commands

        public ICommand LoadCampaigns { get; set; } 

        #endregion

        public MasterViewModel()
        {
            Categories = new ObservableCollection<CategoryModel>();

            // Closes the menu and reloads campaigns from page index 0. It then sets the products
            // page title and switches the details page to its first child.
            LoadCampaigns = new Command(async () =>
            {
                AppHelper.MasterPage.IsPresented = false;
                AppHelper.DetailsPage.ProductsPage.ViewModel.CampaignsPageIndex = 0;

                await AppHelper.DetailsPage.ProductsPage.ViewModel.GetCampaigns();

                AppHelper.DetailsPage.ProductsPage.Title = "Kampanjer";
                AppHelper.DetailsPage.CurrentPage = AppHelper.DetailsPage.Children[0];
            });
        }

        /// <summary>
        /// Each call appends the fetched categories to Categories without clearing it first; the
        /// returned value is always 0.
        /// </summary>
        public async Task<int> GetCategories()
        {
            var cats = await AppHelper.RestService.GetCategories();

            foreach (var category in cats)
            {
                Categories.Add(category);
            }

            return 0;
        }
    }
}
