namespace UI.Web.Models.Api
{
    /// <summary>
    /// The shop server's API models that the app compiles against.
    /// </summary>
    public class CategoryModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class ProductModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string BrandAndSize { get; set; }
        public string ImageUrl { get; set; }
        public double Price { get; set; }
        public int Quantity { get; set; }
    }
}
