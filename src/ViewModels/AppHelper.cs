/*
 * Static holders that pages and view models use to reach the REST client and the main pages. App's
 * constructor sets RestService, DetailsPage and MasterPage, and RestService.Init sets
 * AnonymousUserId.
 */
using Zalrinor.Haptics;
using Zalrinor.RESTServices;
using Zalrinor.Views;
using Xamarin.Forms;

namespace Zalrinor.ViewModels
{
    /// <summary>
    /// The app's shared parts, set by App at start.
    /// </summary>
    public static class AppHelper
    {
        public static IRestService RestService { get; set; }
        public static TabbedDetailsPage DetailsPage { get; set; }
        public static MenuPage MasterPage { get; set; }
        public static SearchProducts SearchProducts { get; set; }
        public static string AnonymousUserId { get; set; }

        public static void Vibrate()
        {
            // The haptic service is resolved from DependencyService on every call.
            DependencyService.Get<IHapticService>().Vibrate();
        }
    }
}
