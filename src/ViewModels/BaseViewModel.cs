/*
 * Base for view models that raises PropertyChanged for bindings.
 */
using System.ComponentModel;

namespace Zalrinor.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        private bool _isBusy;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
                // IsFinished is computed from IsBusy and has no setter, so its change is announced
                // here.
                OnPropertyChanged("IsFinished");
            }
        }

        public bool IsFinished
        {
            get { return !IsBusy; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // When no binding is subscribed, nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
