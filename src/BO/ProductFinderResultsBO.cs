using DorraLio.Common;
using System.Collections.Generic;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorraLio.BO
{
    /// <summary>
    /// Product finder results BO.
    /// </summary>
    public class ProductFinderResultsBO : BaseModel
    {
        private string _url;
        /// <summary>
        /// The id setter also sets IsFavourite from CheckFavBO on a new TableCreation, after
        /// trimming braces and spaces from both ends: "{ 12AB }" becomes "12AB". A null id passes
        /// null. Any IsFavourite value assigned before id is overwritten when id is set.
        /// </summary>
        private string _id;
        private string _key;
        private SquareImage _squareImage;
        private string _displayName;
        private string _description;
        private string _headerText;
        private bool _newProducts;
        private bool _isGallery;
        private bool _isProduct;
        /// <summary>
        /// Derived from id, and JsonIgnore keeps it out of anything read from or written to JSON.
        /// </summary>
        private bool _isFavourite;
        private string _categoryId;
        private string _categoryName;
        /// <summary>
        /// Both commands are JsonIgnore'd, so a deserialized object has them null until code
        /// assigns them.
        /// </summary>
        private ICommand _OpenItemDetails;
        private ICommand _FavouriteItem;
        /// <summary>
        /// Layout heights for the tile; not marked JsonIgnore, so they are serialized with the
        /// data.
        /// </summary>
        private double _NewicHeight;
        private double _Product_Image_hight;
        /// <summary>
        /// Gets or sets the Product_Image_hight.
        /// </summary>
        /// <value>The Product_Image_hight.</value>
        public double Product_Image_hight { get { return _Product_Image_hight; } set { SetProperty(ref _Product_Image_hight, value); } }
        /// <summary>
        /// Gets or sets the NewicHeight.
        /// </summary>
        /// <value>The NewicHeight.</value>
        public double NewicHeight { get { return _NewicHeight; } set { SetProperty(ref _NewicHeight, value); } }
        /// <summary>
        /// Gets or sets the url.
        /// </summary>
        /// <value>The url.</value>
        public string url { get { return _url; } set { SetProperty(ref _url, value); } }
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string id { get { return _id; } set { SetProperty(ref _id, value); IsFavourite = new TableCreation().CheckFavBO(value?.TrimStart('{', ' ').TrimEnd('}', ' ')); } }
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        public string key { get { return _key; } set { SetProperty(ref _key, value); } }
        /// <summary>
        /// Gets or sets the square image.
        /// </summary>
        /// <value>The square image.</value>
        public SquareImage squareImage { get { return _squareImage; } set { SetProperty(ref _squareImage, value); } }
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string displayName { get { return _displayName; } set { SetProperty(ref _displayName, value); } }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string description { get { return _description; } set { SetProperty(ref _description, value); } }
        /// <summary>
        /// Gets or sets the header text.
        /// </summary>
        /// <value>The header text.</value>
        public string headerText { get { return _headerText; } set { SetProperty(ref _headerText, value); } }
        /// <summary>
        /// Gets or sets whether product is New or not.
        /// </summary>
        /// <value>The value for value.</value>
        public bool newProducts { get { return _newProducts; } set { SetProperty(ref _newProducts, value); } }
        /// <summary>
        /// Gets or sets the value for Isgallery.
        /// </summary>
        /// <value>The isgallery.</value>
        public bool isGallery { get { return _isGallery; } set { SetProperty(ref _isGallery, value); } }
        /// <summary>
        /// Gets or sets the value for Isproduct.
        /// </summary>
        /// <value>The isproduct.</value>
        public bool isProduct { get { return _isProduct; } set { SetProperty(ref _isProduct, value); } }

        /// <summary>
        /// Gets or sets the value for IsFavourite.
        /// </summary>
        /// <value>The isFavourite.</value>
        [JsonIgnore]
        public bool IsFavourite { get { return _isFavourite; } set { SetProperty(ref _isFavourite, value); } }
        /// <summary>
        /// Gets or sets the category id.
        /// </summary>
        /// <value>The category id.</value>
        public string categoryId { get { return _categoryId; } set { SetProperty(ref _categoryId, value); } }
        /// <summary>
        /// Gets or sets the category name.
        /// </summary>
        /// <value>The category name.</value>
        public string categoryName { get { return _categoryName; } set { SetProperty(ref _categoryName, value); } }
        /// <summary>
        /// Open item in the Tile clicked by the user.
        /// </summary>
        /// <value>The icommand.</value>
        [JsonIgnore]
        public ICommand OpenItemDetailsCommand { get { return _OpenItemDetails; } set { SetProperty(ref _OpenItemDetails, value); } }
        /// <summary>
        /// Save item in the Tile as favourite
        /// </summary>
        /// <value>The icommand.</value>
        [JsonIgnore]
        public ICommand FavouriteItemCommand { get { return _FavouriteItem; } set { SetProperty(ref _FavouriteItem, value); } }
    }
    /// <summary>
    /// Grouped product finder results.
    /// </summary>
    public class GroupedProductFinderResults : List<ProductFinderResultsBO>
    {
        /// <summary>
        /// Copies the references from valueRange, so later adds to that list do not reach the
        /// group; a null list makes AddRange throw.
        /// </summary>
        public GroupedProductFinderResults(List<ProductFinderResultsBO> valueRange)
        {
            AddRange(valueRange);
        }
        /// <summary>
        /// Plain auto-properties: the group is a List, not a BaseModel, so these make no
        /// SetProperty call.
        /// </summary>
        public string CategoryName { get; set; }
        public ICommand DisplayAllRecordsCommand { get; set; }
        public bool viewallVisiblity { get; set; }

    }
}
