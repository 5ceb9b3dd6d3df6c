/*
 * Settings page: it reloads the delivery details every time it appears, and when the entry is
 * completed it passes the entry's text to the view model as the postal code.
 */
using Zalrinor.ViewModels;
using Xamarin.Forms;

namespace Zalrinor.Views
{
    public partial class SettingsPage : ContentPage
    {
        public SettingsViewModel ViewModel
        {
            get { return viewModel; }
        }

        public SettingsPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ViewModel.LoadDetails();
        }

        private async void Handle_Completed(object sender, System.EventArgs e)
        {
            await ViewModel.SetPostalCode(((Entry)sender).Text);
        }
    }
}
