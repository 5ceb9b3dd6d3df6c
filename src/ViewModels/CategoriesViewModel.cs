/*
 * Loads categories from the REST service held by AppHelper and adds them to an observable
 * collection that bindings can watch.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Zalrinor.RESTServices;
using UI.Web.Models.Api;

namespace Zalrinor.ViewModels
{
	public class CategoriesViewModel
    {
        private readonly IRestService _restService;

        public ObservableCollection<CategoryModel> Categories { get; set; }

	    public CategoriesViewModel()
	    {
	        _restService = AppHelper.RestService;
            Categories = new ObservableCollection<CategoryModel>();
	    }

	    /// <summary>
	    /// Adds to Categories without clearing it first. The only value returned is 0, so callers
	    /// get no result from it.
	    /// </summary>
	    public async Task<int> GetCategories()
	    {
            var categories = await _restService.GetCategories();
	        foreach (var c in categories)
	        {
	            Categories.Add(c);
	        }

	        return 0;
	    }
	}
}
