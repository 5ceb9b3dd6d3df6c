using System;
using System.IO;
using Zalrinor.Repositories;
using Xamarin.Forms;

namespace Zalrinor.Services
{
    /// <summary>
    /// The anonymous user id: made on first use and kept in a local file from then on.
    /// </summary>
    public static class AnonymousUserService
    {
        public static string GetUserId()
        {
            var path = DependencyService.Get<IFileHelper>().GetLocalFilePath("userid.txt");

            if (!File.Exists(path))
                File.WriteAllText(path, Guid.NewGuid().ToString("N"));

            return File.ReadAllText(path).Trim();
        }
    }
}
