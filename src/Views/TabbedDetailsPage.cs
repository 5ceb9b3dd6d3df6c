using Zalrinor.ViewModels;
using Xamarin.Forms;

namespace Zalrinor.Views
{
    /// <summary>
    /// The tabs, each in a NavigationPage: products, scanner, cart (its title shows the cart count)
    /// and settings.
    /// </summary>
    public class TabbedDetailsPage : TabbedPage
    {
        public TabbedDetailsViewModel ViewModel { get; } = new TabbedDetailsViewModel();

        public CategoryProductsPage ProductsPage { get; } = new CategoryProductsPage();

        public TabbedDetailsPage()
        {
            Children.Add(new NavigationPage(ProductsPage) { Title = "Produkter" });
            Children.Add(new NavigationPage(new BarcodeScannerPage()) { Title = "Skanna" });

            var cart = new NavigationPage(new CartPage());
            cart.SetBinding(TitleProperty, new Binding("CartCount", stringFormat: "Varukorg ({0})", source: ViewModel));
            Children.Add(cart);

            Children.Add(new NavigationPage(new SettingsPage()) { Title = "Inställningar" });
        }
    }
}
