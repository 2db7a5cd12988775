using DorraLio.Common;
using SQLite;

namespace DorraLio.BO
{
    /// <summary>
    /// Favourite product or gallery, stored in the local database and shown on the favourites screens.
    /// </summary>
    [Table("FavoriteBO")]
    public class FavoriteBO : BaseModel
    {
        /// <summary>
        /// Backing fields; each property writes through SetProperty. sqlite-net maps every public
        /// property without [Ignore] to a column of the same name, so renaming a property changes
        /// the column it uses. ID stays 0 until the row is inserted, when AutoIncrement has SQLite
        /// assign it.
        /// </summary>
        private int _ID;
        private string _productId;
        private string _displayName;
        private string _key;
        private string _url;
        private string _productCategory;
        private string _Image_url;
        private string _media_url;
        private bool _isGallery;
        private bool _newProducts;
        private double _Product_Image_hight;
        private double _NewicHeight;
        private double _FavHeight;
        private double _Heart_icon_Height;
        private bool _ic_selected_visiblity;
        private bool _ic_unselected_visiblity;

        /// <summary>
        /// Gets or sets the row identifier.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get { return _ID; } set { SetProperty(ref _ID, value); } }
        /// <summary>
        /// Gets or sets the product or gallery id (API id without braces).
        /// </summary>
        public string productId { get { return _productId; } set { SetProperty(ref _productId, value); } }
        public string displayName { get { return _displayName; } set { SetProperty(ref _displayName, value); } }
        public string key { get { return _key; } set { SetProperty(ref _key, value); } }
        public string url { get { return _url; } set { SetProperty(ref _url, value); } }
        public string productCategory { get { return _productCategory; } set { SetProperty(ref _productCategory, value); } }
        /// <summary>
        /// Image_url and media_url are separate columns; nothing here keeps one in step with the
        /// other.
        /// </summary>
        public string Image_url { get { return _Image_url; } set { SetProperty(ref _Image_url, value); } }
        public string media_url { get { return _media_url; } set { SetProperty(ref _media_url, value); } }
        /// <summary>
        /// Gets or sets whether the favourite is a gallery (else a product).
        /// </summary>
        public bool isGallery { get { return _isGallery; } set { SetProperty(ref _isGallery, value); } }
        /// <summary>
        /// Stored with the row, so it keeps the new flag as it was when the item was saved; the
        /// layout values below are not stored.
        /// </summary>
        public bool newProducts { get { return _newProducts; } set { SetProperty(ref _newProducts, value); } }

        // Layout and selection state of the tiles, not stored.
        [Ignore]
        public double Product_Image_hight { get { return _Product_Image_hight; } set { SetProperty(ref _Product_Image_hight, value); } }
        [Ignore]
        public double NewicHeight { get { return _NewicHeight; } set { SetProperty(ref _NewicHeight, value); } }
        [Ignore]
        public double FavHeight { get { return _FavHeight; } set { SetProperty(ref _FavHeight, value); } }
        [Ignore]
        public double Heart_icon_Height { get { return _Heart_icon_Height; } set { SetProperty(ref _Heart_icon_Height, value); } }
        [Ignore]
        public bool ic_selected_visiblity { get { return _ic_selected_visiblity; } set { SetProperty(ref _ic_selected_visiblity, value); } }
        [Ignore]
        public bool ic_unselected_visiblity { get { return _ic_unselected_visiblity; } set { SetProperty(ref _ic_unselected_visiblity, value); } }
    }
}
