using DorraLio.Common;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DorraLio.BO
{
    /// <summary>
    /// options BO.
    /// </summary>
    public class Option : BaseModel
    {
        /// <summary>
        /// Thickness is a struct, so the margin starts as all-zero and CollectionItemHeight as 0
        /// until assigned.
        /// </summary>
        private Thickness _CollectionViewMargin;
        private double _CollectionItemHeight;
        /// <summary>
        /// Layout values go through SetProperty, unlike name and image below; assign the
        /// properties, not the backing fields, or SetProperty is skipped.
        /// </summary>
        public Thickness CollectionViewMargin { get { return _CollectionViewMargin; } set { SetProperty(ref _CollectionViewMargin, value); } }
        public double CollectionItemHeight { get { return _CollectionItemHeight; } set { SetProperty(ref _CollectionItemHeight, value); } }
        /// <summary>
        /// The initializer stores 2 without calling SetProperty; only later assignments through
        /// SpanValue go through it.
        /// </summary>
        private int _spanValue = 2;
        public int SpanValue { get { return _spanValue; } set { SetProperty(ref _spanValue, value); } } // Default 2

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string name { get; set; }
        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>The image value.</value>
        public string image { get; set; }

        /// <summary>
        /// Plain auto-properties: unlike the members above, changes here never pass through
        /// SetProperty, and both start at 0.
        /// </summary>
        public double Product_Image_hight { get; set; }

        public double Product_Image_Width { get; set; }
       

    }
    /// <summary>
    /// Product details BO.
    /// </summary>
    public class ProductDetails : BaseModel
    {
        /// <summary>
        /// ID is a plain auto-property, so changing it never goes through SetProperty, unlike the
        /// two properties below.
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// These backing fields start as false and 0; assign through the properties so SetProperty
        /// runs.
        /// </summary>
        private bool _add_fav_Isvisible;
        private double _AvailableColorHeight;
        /// <summary>
        /// Gets or sets the value for add_fav_Isvisible.
        /// </summary>
        /// <value>The add_fav_Isvisible.</value>
        public bool add_fav_Isvisible { get { return _add_fav_Isvisible; } set { SetProperty(ref _add_fav_Isvisible, value); } }
        public double AvailableColorHeight { get { return _AvailableColorHeight; } set { SetProperty(ref _AvailableColorHeight, value); } }
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public string type { get; set; }
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        /// <value>The product name.</value>
        public string name { get; set; }

        /// <summary>
        /// Gets or sets the options
        /// </summary>
        /// <value>The options.</value>
        public List<Option> options { get; set; }

        /// <summary>
        /// Gets or sets the subtitle
        /// </summary>
        /// <value>The subtitle.</value>
        public string subtitle { get; set; }
        /// <summary>
        /// Gets or sets the value for Description
        /// </summary>
        /// <value>The description.</value>
        public string description { get; set; }

        /// <summary>
        /// Gets or sets the value for row binding
        /// </summary>
        /// <value>The row binding.</value>
        public string rowbinding { get; set; }
        /// <summary>
        /// Gets or sets the value for row binding
        /// </summary>
        /// <value>The row_binding.</value>
        public string row_binding { get; set; }
        /// <summary>
        /// Gets or sets the value for columnbinding
        /// </summary>
        /// <value>The columnbinding.</value>
        public string columnbinding { get; set; }
        /// <summary>
        /// Gets or sets the value for columnbinding
        /// </summary>
        /// <value>The column_binding.</value>
        public string column_binding { get; set; }
        /// <summary>
        /// Gets or sets the value for spanTile
        /// </summary>
        /// <value>The spanTile.</value>
        public string SpanTile { get; set; }
    }
    /// <summary>
    /// Gallery BO.
    /// </summary>
    public class GalleryDetails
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
        /// Gets or sets the square image.
        /// </summary>
        /// <value>The square image.</value>
        public SquareImage squareImage { get; set; }
        /// <summary>
        /// Gets or sets the Gallery type.
        /// </summary>
        /// <value>The gallery type.</value>
        public string type { get; set; }
        /// <summary>
        /// Gets or sets the gallery images.
        /// </summary>
        /// <value>The gallery images.</value>
        public List<GalleryImage> galleryImages { get; set; }
    }
}
