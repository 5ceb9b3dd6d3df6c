/*
 * Holds the scanner's auto-add setting and raises a change notification every time it is set, even
 * to the same value.
 */
namespace Zalrinor.ViewModels
{
    public class BarcodeScannerViewModel : BaseViewModel
    {
        private bool _autoAddItems;

        public bool AutoAddItems
        {
            get { return _autoAddItems; }
            set
            {
                _autoAddItems = value;
                OnPropertyChanged("AutoAddItems");
            }
        }
    }
}
