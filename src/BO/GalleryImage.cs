using System.Collections.Generic;

namespace DorraLio.BO
{
    /// <summary>
    /// Gallery BO.
    /// </summary>
    public class GalleryImage
    {
        /// <summary>
        /// Gets or sets the URL of the Product.
        /// </summary>
        /// <value>The URL.</value>
        public string url { get; set; }
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key value.</value>
        public string key { get; set; }
        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category value.</value>
        public string category { get; set; }
        /// <summary>
        /// Gets or sets the category sys.
        /// </summary>
        /// <value>The category sys.</value>
        public string categorySys { get; set; }
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string displayName { get; set; }
        /// <summary>
        /// Gets or sets the square image.
        /// </summary>
        /// <value>The square image.</value>
        public SquareImage squareImage { get; set; }
        /// <summary>
        /// Gets or sets the sort order.
        /// </summary>
        /// <value>The sort order value.</value>
        public int sortOrder { get; set; }
        /// <summary>
        /// Gets or sets the product.
        /// </summary>
        /// <value>The products value.</value>
        public List<ProductDetails> products { get; set; }
    }
}
