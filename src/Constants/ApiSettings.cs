namespace Zalrinor.Constants
{
    public static class ApiSettings
    {
        /// <summary>
        /// The shop server's API address; the host may point it elsewhere before the app starts.
        /// </summary>
        public static string BaseAddress = "http://localhost:5080/api/";
    }
}
