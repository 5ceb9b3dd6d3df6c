/*
 * Enumerates three modes (Search, Campaigns, Categories) numbered 1 to 3, so the default value 0
 * matches none of them.
 */
using Zalrinor.Constants;
using Zalrinor.Haptics;
using Zalrinor.Helpers;
using Zalrinor.Models;
using Zalrinor.RESTServices;
using Zalrinor.Repositories;
using Zalrinor.Services;
using Zalrinor.Views;
using Xamarin.Forms;

namespace Zalrinor.ViewModels
{
    public enum Mode
    {
        Search = 1,
        Campaigns = 2,
        Categories = 3
    }
}
