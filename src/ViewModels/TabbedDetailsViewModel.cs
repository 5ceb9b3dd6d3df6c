/*
 * Holds the cart count for a tabbed details page and notifies bindings every time it is set, even
 * to the same value.
 */
namespace Zalrinor.ViewModels
{
	public class TabbedDetailsViewModel : BaseViewModel
    {
        private int _cartCount;
        public int CartCount
        {
            get
            {
                return _cartCount;
            }
            set
            {
                _cartCount = value;
                OnPropertyChanged("CartCount");
            }
        }
    }
}
