/*
 * Holds the user's postal code and its delivery statuses, loaded from or sent to the REST service.
 * These properties have plain setters, so each method raises change notifications for all four
 * bound properties after updating them.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Zalrinor.Models;
using Xamarin.Forms.Internals;

namespace Zalrinor.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        #region PrivateProperties

        private readonly RESTServices.IRestService _restService;

        #endregion

        public ObservableCollection<DeliveryStatusModel> DeliveryStatuses { get; set; }

        public string PostalCode { get; set; }

        public string ErrorMessage { get; set; }

        public bool ErrorVisible
        {
            // Derived from ErrorMessage, so it needs its own notification whenever ErrorMessage
            // changes.
            get { return !string.IsNullOrEmpty(ErrorMessage); }
        }

        public SettingsViewModel()
        {
            _restService = AppHelper.RestService;
            DeliveryStatuses = new ObservableCollection<DeliveryStatusModel>();
        }

        public async Task<string> SetPostalCode(string postalCode)
        {
            // Input that is empty or shorter than five characters, such as "1234", returns null
            // with no server call and no notifications.
            if(string.IsNullOrEmpty(postalCode) || postalCode.Length < 5)
                return null;
            
            var result = await _restService.SetPostalCode(postalCode);

            if (string.IsNullOrEmpty(result.ErrorMessage))
            {
                PostalCode = result.PostalCode;

                DeliveryStatuses.Clear();

                result.DeliveryStatuses.ForEach(x => DeliveryStatuses.Add(x));

                ErrorMessage = string.Empty;
            }
            else
            {
                // On error, the previous PostalCode and DeliveryStatuses stay as they were and
                // only the message changes.
                ErrorMessage = result.ErrorMessage;
            }

            OnPropertyChanged("DeliveryStatuses");
            OnPropertyChanged("PostalCode");
            OnPropertyChanged("ErrorMessage");
            OnPropertyChanged("ErrorVisible");

            // Returns the server's error message, which may be null or empty on success.
            return result.ErrorMessage;
        }

        public async Task LoadDetails()
        {
            IsBusy = true;

            var result = await _restService.GetDeliveryStatus();

            PostalCode = result.PostalCode;

            DeliveryStatuses.Clear();
            result.DeliveryStatuses.ForEach(x => DeliveryStatuses.Add(x));

            OnPropertyChanged("DeliveryStatuses");
            OnPropertyChanged("PostalCode");
            OnPropertyChanged("ErrorMessage");
            OnPropertyChanged("ErrorVisible");

            IsBusy = false;
        }
    }
}
