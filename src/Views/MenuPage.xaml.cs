using UI.Web.Models.Api;
using Zalrinor.ViewModels;
using Xamarin.Forms;

namespace Zalrinor.Views
{
    /// <summary>
    /// The side menu: categories and campaigns, over the tabbed page.
    /// </summary>
    public partial class MenuPage : FlyoutPage
    {
        public MasterViewModel ViewModel
        {
            get { return viewModel; }
        }

        public MenuPage(TabbedDetailsPage detailsPage)
        {
            InitializeComponent();
            Detail = detailsPage;
        }

        /// <summary>
        /// Loads the tapped category into the products tab from its first page.
        /// </summary>
        private async void Handle_CategoryTapped(object sender, ItemTappedEventArgs e)
        {
            var category = (CategoryModel)e.Item;
            var details = AppHelper.DetailsPage;

            IsPresented = false;
            details.CurrentPage = details.Children[0];
            details.ProductsPage.Title = category.Name;

            var products = details.ProductsPage.ViewModel;
            products.SelectedCategoryId = category.Id;
            products.PageIndex = 0;
            await products.GetProducts();
        }
    }
}
