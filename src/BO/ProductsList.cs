/*
 * Models the home page data. HomePageBO groups the banner, featured categories and two product
 * strips, NewProducts and TrendingNow, whose items are ProductsList entries. ProductsList keeps
 * values in public underscore-prefixed fields and routes each setter through BaseModel's
 * SetProperty, while the other three classes are plain auto-property shapes.
 */
using System.Collections.Generic;
using DorraLio.Common;

namespace DorraLio.BO
{
    /// <summary>
    /// Layout sizes sit beside the item data: the four heights and secondary_Product_Image_width
    /// default to 0 until assigned.
    /// </summary>
    public class ProductsList : BaseModel
    {
        public double _Product_Image_hight;
        public double _FavHeight;
        public double _Heart_icon_Height;
        public double _NewicHeight;

       
        public double _secondary_Product_Image_width;



        public string _url;
        public string _categoryId;
        public string _categoryName;
        public string _id;

        public SquareImage _squareImage;
        public SquareImage _secondarySquareImage;
        public string _displayName;
        public string _description;
        public string _headerText;
        public bool _newProduct;
        public bool _isFav;
        public double NewicHeight { get => _NewicHeight; set => SetProperty(ref _NewicHeight, value); }
        public double Heart_icon_Height { get => _Heart_icon_Height; set => SetProperty(ref _Heart_icon_Height, value); }
        public double FavHeight { get => _FavHeight; set => SetProperty(ref _FavHeight, value); }
        public double Product_Image_hight { get => _Product_Image_hight; set => SetProperty(ref _Product_Image_hight, value); }


        public double secondary_Product_Image_width { get => _secondary_Product_Image_width; set => SetProperty(ref _secondary_Product_Image_width, value); }


        /// <summary>
        /// Each setter passes its field by reference to SetProperty. Code that writes a public
        /// field such as _isFav directly skips that call.
        /// </summary>
        public string url { get => _url; set => SetProperty(ref _url, value); }
        public string categoryId { get => _categoryId; set => SetProperty(ref _categoryId, value); }
        public string categoryName { get => _categoryName; set => SetProperty(ref _categoryName, value); }
        public string id { get => _id; set => SetProperty(ref _id, value); }

        public SquareImage squareImage { get => _squareImage; set => SetProperty(ref _squareImage, value); }
        public SquareImage secondarySquareImage { get => _secondarySquareImage; set => SetProperty(ref _secondarySquareImage, value); }
        public string displayName { get => _displayName; set => SetProperty(ref _displayName, value); }
        public string description { get => _description; set => SetProperty(ref _description, value); }


        public string headerText { get => _headerText; set => SetProperty(ref _headerText, value); }
        public bool newProduct { get => _newProduct; set => SetProperty(ref _newProduct, value); }
        public bool isFav { get => _isFav; set => SetProperty(ref _isFav, value); }

    }

    /// <summary>
    /// NewProducts and TrendingNow have identical members; only the HomePageBO property holding
    /// each one tells them apart.
    /// </summary>
    public class NewProducts
    {
        public string headline { get; set; }
        public string description { get; set; }
        public PrimaryCta primaryCta { get; set; }
        public List<ProductsList> productsList { get; set; }
    }




    public class TrendingNow
    {
        public string headline { get; set; }
        public string description { get; set; }
        public PrimaryCta primaryCta { get; set; }
        public List<ProductsList> productsList { get; set; }
    }

    public class HomePageBO
    {
        public HomePageBanner homePageBanner { get; set; }
        public List<FeatureCategoriesList> featureCategoriesList { get; set; }
        public NewProducts newProducts { get; set; }
        public TrendingNow trendingNow { get; set; }
    }





}
