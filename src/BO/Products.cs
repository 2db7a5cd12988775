/*
 * Defines the catalogue models that Newtonsoft.Json fills from JSON. Products and Product are two
 * product detail shapes. VariationData groups a product's attribute groups, defaults, stocked trim
 * and Variation entries, and Variation nests further variations and trims within itself.
 * RelatedProduct, ProductType, ProductBO, CustomKeyPairValue and GalleryPhoto derive from
 * BaseModel and route setters through its SetProperty, while the other shapes use auto-properties.
 * Several classes also carry image width and height doubles that stay 0 until assigned.
 */
using DorraLio.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DorraLio.BO
{
    /// <summary>
    /// Holds the singular and plural forms of a group's name, shared by the colour, size, finish
    /// and stocked-trim groups.
    /// </summary>
    public class Label
    {
        public string singular { get; set; }
        public string plural { get; set; }
    }

    /// <summary>
    /// Represents one value within an attribute group, identified by key. Its flags default to
    /// false and its image sizes to 0.
    /// </summary>
    public class Term
    {
        public double Product_Image_hight { get; set; }
        public double Product_Image_Width { get; set; }
        public string key { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public bool isnotpresent { get; set; }
        public bool isSelected { get; set; }
    }

    /// <summary>
    /// PaColor, PaSize and PaFinishes are identical in shape, a label plus a terms list. Only the
    /// Attributes property they sit under tells them apart.
    /// </summary>
    public class PaColor
    {
        public Label label { get; set; }
        public List<Term> terms { get; set; }
    }

    public class PaSize
    {
        public Label label { get; set; }
        public List<Term> terms { get; set; }
    }

    public class PaFinishes
    {
        public Label label { get; set; }
        public List<Term> terms { get; set; }
    }

    /// <summary>
    /// The same type is used as VariationData.attributes, as each entry of StockedTrim.attributes
    /// and as Variation.attributes. It therefore declares both the grouped pa_color, pa_size and
    /// pa_finishes objects and the flat attribute_pa_* strings. Members a payload omits stay null,
    /// false or 0.
    /// </summary>
    public class Attributes
    {
        public bool isnotpresent { get; set; }
        public double Product_Image_hight { get; set; }
        public double Product_Image_Width { get; set; }
        public PaColor pa_color { get; set; }
        public PaSize pa_size { get; set; }
        public PaFinishes pa_finishes { get; set; }
        public string key { get; set; }
        public string bordercolor { get; set; }
        public string bgcolor { get; set; }
        public string name { get; set; }
        public bool isSelected { get; set; }
        public bool isSelectedtrim { get; set; }
        public string attribute_pa_color { get; set; }
        public string attribute_pa_size { get; set; }
        public string attribute_pa_finishes { get; set; }
    }

    /// <summary>
    /// Uses the same pa_* names that Attributes uses for whole groups, but here each one is a
    /// string. The JSON value at these keys must therefore be a string, not a label-and-terms
    /// object.
    /// </summary>
    public class DefaultAttributes
    {
        public string pa_size { get; set; }
        public string pa_finishes { get; set; }
        public string pa_color { get; set; }
    }

    /// <summary>
    /// Appears singly under VariationData.stocked_trim but as a list under Variation.stocked_trim,
    /// so the JSON shape differs between those two keys.
    /// </summary>
    public class StockedTrim
    {
        public bool ispresent { get; set; }
        public Label label { get; set; }
        public List<Attributes> attributes { get; set; }
        public string key { get; set; }
        public string name { get; set; }
        public List<Gallery> gallery { get; set; }
    }

    /// <summary>
    /// Holds four image strings named thumb, medium, zoom and full, plus a caption. It is separate
    /// from GalleryPhoto, which is the type used by galleryPhotos.
    /// </summary>
    public class Gallery
    {
        public string thumb { get; set; }
        public string medium { get; set; }
        public string zoom { get; set; }
        public string full { get; set; }
        public string caption { get; set; }
    }

    /// <summary>
    /// Newtonsoft.Json matches these snake_case members to JSON keys of the same spelling, so
    /// renaming one needs a JsonProperty attribute to keep it binding.
    /// </summary>
    public class VariationData
    {
        public Attributes attributes { get; set; }
        public DefaultAttributes default_attributes { get; set; }
        public StockedTrim stocked_trim { get; set; }
        public List<Variation> variations { get; set; }
    }

    /// <summary>
    /// displayName is the only member backed by a field and set through SetProperty; every other
    /// member is an auto-property.
    /// </summary>
    public class Products : BaseModel
    {
        /// <summary>
        /// Typed as object, so any JSON token binds here and keeps its own kind. Readers must check
        /// the runtime type, unlike Product.sortOrder, which is a string.
        /// </summary>
        public object sortOrder { get; set; }
        public string productId { get; set; }
        public string galleryTopDescription { get; set; }
        public string galleryBottomDescription { get; set; }
        public bool showProductDetails { get; set; }
        public string productDetails { get; set; }
        /// <summary>
        /// The details, tech specs and more-details groups each pair a show flag with a whole text
        /// and four column texts.
        /// </summary>
        public string productDetailsCol1 { get; set; }
        public string productDetailsCol2 { get; set; }
        public string productDetailsCol3 { get; set; }
        public string productDetailsCol4 { get; set; }
        public bool showRecommendedUsesText { get; set; }
        public string recommendedUsesText { get; set; }
        public bool showTechSpecs { get; set; }
        public string techSpecs { get; set; }
        public string techSpecsCol1 { get; set; }
        public string techSpecsCol2 { get; set; }
        public string techSpecsCol3 { get; set; }
        public string techSpecsCol4 { get; set; }
        public bool showMoreDetails { get; set; }
        public string moreDetails { get; set; }
        public string moreDetailsCol1 { get; set; }
        public string moreDetailsCol2 { get; set; }
        public string moreDetailsCol3 { get; set; }
        public string moreDetailsCol4 { get; set; }
        public string productInfoSheetURL { get; set; }
        public string videoId { get; set; }
        public string videoHeader { get; set; }
        public VideoImageThumbnail videoThumbnail { get; set; }
        public List<RelatedProduct> relatedProducts { get; set; }
        public string url { get; set; }
        public string key { get; set; }
        public SquareImage squareImage { get; set; }
        public bool showImageBorder { get; set; }
        string _displayName;
        public string displayName { get => _displayName;
            set=>SetProperty(ref _displayName,value);
        }
        public string description { get; set; }
        public string category { get; set; }
        public string categorySys { get; set; }
        public string pfCategory { get; set; }
        public string parentDisplayName { get; set; }
        /// <summary>
        /// This is non-nullable, so a missing value leaves DateTime.MinValue rather than null.
        /// </summary>
        public DateTime availableDate { get; set; }
        public List<CustomKeyPairValue> categories { get; set; }
        public List<CustomKeyPairValue> colors { get; set; }
        public List<CustomKeyPairValue> recommendedUses { get; set; }
        public bool newProduct { get; set; }
        public List<GalleryPhoto> galleryPhotos { get; set; }
        public string headerText { get; set; }

        public int categoryOrder { get; set; }

        public VariationData variation_data { get; set; }


    }

    /// <summary>
    /// Shared image descriptor that carries both imageUrl and src; the JSON key class binds to
    /// classes.
    /// </summary>
    public class SquareImage
    {
        public string alt { get; set; }
        public string imageUrl { get; set; }

        [JsonProperty(PropertyName = "class")]
        public string classes { get; set; }
        public string src { get; set; }
        public string mediaId { get; set; }
        public string title { get; set; }
        public Language language { get; set; }
        public bool mediaExists { get; set; }
    }

    /// <summary>
    /// Every property stores into a backing field through SetProperty. Most fields are public, so
    /// Newtonsoft.Json also treats them as members under their underscored names. A value bound
    /// straight into such a field skips the setter.
    /// </summary>
    public class RelatedProduct: BaseModel
    {
        public double _Product_Image_hight;
        /// <summary>
        /// Only this backing field is private, so NewicHeight is the sole way to read or write it
        /// from outside.
        /// </summary>
        double _NewicHeight;
        public string _url;
        public string _relatedProductDisplayName;
        public string _relatedProductId;
        public string _relatedProductType;
        public string _categoryName;
        public string _id;

        public SquareImage _squareImage;
        public SquareImage _secondarySquareImage;

        public string _key;
        public bool _newProduct;
        public bool _isFav;
        public double Product_Image_hight { get => _Product_Image_hight; set => SetProperty(ref _Product_Image_hight, value); }
        public double NewicHeight { get => _NewicHeight; set => SetProperty(ref _NewicHeight, value); }




        public string relatedProductDisplayName { get => _relatedProductDisplayName; set => SetProperty(ref _relatedProductDisplayName, value); }
        public string relatedProductId { get => _relatedProductId; set => SetProperty(ref _relatedProductId, value); }
        public string relatedProductType { get => _relatedProductType; set => SetProperty(ref _relatedProductType, value); }


        public string url { get => _url; set => SetProperty(ref _url, value); }
        public string categoryName { get => _categoryName; set => SetProperty(ref _categoryName, value); }
        public string id { get => _id; set => SetProperty(ref _id, value); }

        public SquareImage squareImage { get => _squareImage; set => SetProperty(ref _squareImage, value); }
        public SquareImage secondarySquareImage { get => _secondarySquareImage; set => SetProperty(ref _secondarySquareImage, value); }



        public string key { get => _key; set => SetProperty(ref _key, value); }
        public bool newProduct { get => _newProduct; set => SetProperty(ref _newProduct, value); }
        public bool isFav { get => _isFav; set => SetProperty(ref _isFav, value); }
    }

    /// <summary>
    /// A variation entry is recursive through variations. It also carries its own attributes,
    /// gallery, stocked trims and related products.
    /// </summary>
    public class Variation
    {
        public bool ispresent { get; set; }

        public Attributes attributes { get; set; }
        /// <summary>
        /// An absent id leaves 0, which cannot be told apart from a real id of 0.
        /// </summary>
        public int variation_id { get; set; }
        public List<Gallery> gallery { get; set; }
        public List<StockedTrim> stocked_trim { get; set; }
        public double Product_Image_hight { get; set; }
        public double Product_Image_Width { get; set; }

        public string imageUrl { get; set; }
        public string url { get; set; }
        public string key { get; set; }
        public string id { get; set; }
        public string displayName { get; set; }
        public SquareImage squareImage { get; set; }
        public string description { get; set; }
        public IList<RelatedProduct> relatedProducts { get; set; }
        public IList<Variation> variations { get; set; }
        public string headerText { get; set; }
        public bool groupingVisibilty { get; set; }
    }

    /// <summary>
    /// A key and displayName pair reused for categories, colours, uses, amenities and colour
    /// settings across the models; both setters call SetProperty.
    /// </summary>
    public class CustomKeyPairValue : BaseModel
    {
        string _displayName;
        string _key;
        public string displayName { get => _displayName; set => SetProperty(ref _displayName, value); }
        public string key { get => _key; set => SetProperty(ref _key, value); }
    }

    /// <summary>
    /// Layout size and aspect go through SetProperty, while the media fields are plain
    /// auto-properties apart from mediaUrl.
    /// </summary>
    public class GalleryPhoto: BaseModel
    {
        public double _Product_Image_hight;
        public double _Product_Image_width;
        /// <summary>
        /// Aspect is a Xamarin.Forms enum, so an unset value is its zero member.
        /// </summary>
        public Xamarin.Forms.Aspect _Image_Aspect;
        public double Product_Image_hight { get => _Product_Image_hight; set => SetProperty(ref _Product_Image_hight, value); }
        public double Product_Image_width { get => _Product_Image_width; set => SetProperty(ref _Product_Image_width, value); }
        public Xamarin.Forms.Aspect Image_Aspect { get => _Image_Aspect; set => SetProperty(ref _Image_Aspect, value); }

        public bool isVideo { get; set; }
        public string imageUrl { get; set; }

        string _mediaUrl;
        /// <summary>
        /// Setting a non-blank mediaUrl also copies it into imageUrl. For example, mediaUrl "a.jpg"
        /// sets both to "a.jpg", while null or "  " is stored but leaves imageUrl unchanged.
        /// </summary>
        public string mediaUrl {
            get => _mediaUrl;
            set
            {
                _mediaUrl = value;
                // Newtonsoft.Json assigns members in payload order, so when both keys are present,
                // whichever of imageUrl or a non-blank mediaUrl comes later wins.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    imageUrl = value;
                }
            }
        }
        public string mediaAlt { get; set; }
        public string mediaTitle { get; set; }
    }




    /// <summary>
    /// The second product detail shape adds productType, flat variations, extra lists such as
    /// tileSizes, thickness and finishes, and an HtmlWebViewSource slot.
    /// </summary>
    public class Product : BaseModel
    {
        public Xamarin.Forms.HtmlWebViewSource htmlWebViewSource { get; set; }

        /// <summary>
        /// This is a public field rather than a property; Newtonsoft.Json still binds it by name,
        /// and writes to it never pass through SetProperty.
        /// </summary>
        public bool newProduct;
        public double Product_Image_hight { get; set; }
        public double Product_Image_Width { get; set; }
        public bool _isFav;
        public string sortOrder { get; set; }
        public string productId { get; set; }
        public string galleryTopDescription { get; set; }
        public string galleryBottomDescription { get; set; }
        public bool showProductDetails { get; set; }
        public string productDetails { get; set; }
        public string productDetailsCol1 { get; set; }
        public string productDetailsCol2 { get; set; }
        public string productDetailsCol3 { get; set; }
        public string productDetailsCol4 { get; set; }
        public bool showRecommendedUsesText { get; set; }
        public string recommendedUsesText { get; set; }
        public bool showTechSpecs { get; set; }
        public string techSpecs { get; set; }
        public string techSpecsCol1 { get; set; }
        public string techSpecsCol2 { get; set; }
        public string techSpecsCol3 { get; set; }
        public string techSpecsCol4 { get; set; }
        public bool showMoreDetails { get; set; }
        public string moreDetails { get; set; }
        public string moreDetailsCol1 { get; set; }
        public string moreDetailsCol2 { get; set; }
        public string moreDetailsCol3 { get; set; }
        public string moreDetailsCol4 { get; set; }
        public string productInfoSheetURL { get; set; }
        public IList<RelatedProduct> relatedProducts { get; set; }
        public string productType { get; set; }
        public IList<Variation> variations { get; set; }
        public string url { get; set; }
        public string key { get; set; }
        public SquareImage squareImage { get; set; }
        public string displayName { get; set; }
        public string category { get; set; }
        public string categorySys { get; set; }
        public string pfCategory { get; set; }
        public string parentDisplayName { get; set; }
        public string description { get; set; }
        public DateTime availableDate { get; set; }
        public IList<CustomKeyPairValue> featuredCategories { get; set; }
        public IList<CustomKeyPairValue> categories { get; set; }
        public IList<CustomKeyPairValue> colors { get; set; }
        public IList<CustomKeyPairValue> recommendedUses { get; set; }
        public IList<CustomKeyPairValue> tileSizes { get; set; }
        public IList<CustomKeyPairValue> thickness { get; set; }
        public IList<CustomKeyPairValue> finishes { get; set; }
        public string videoId { get; set; }
        public string videoHeader { get; set; }
        public VideoImageThumbnail videoThumbnail { get; set; }
        public IList<GalleryPhoto> galleryPhotos { get; set; }
        public string headerText { get; set; }
        public bool isFav { get => _isFav; set => SetProperty(ref _isFav, value); }
    }

    /// <summary>
    /// Every property writes through SetProperty into its own field. isTile and isFav have public
    /// fields that can also be written directly. type is an int whose values are not defined here.
    /// </summary>
    public class ProductType : BaseModel
    {
        string _url;
        string _key;
        string _id;
        SquareImage _squareImage;
        string _displayName;
        string _description;
        string _headerText;
        bool _newProducts;
        double _NewicHeight;
        double _Product_Image_hight;
        double _Product_Image_Width;
        int _type;
        public bool _isFav;
        public bool _isTile;
        public double NewicHeight
        {
            get => _NewicHeight;
            set
            { SetProperty(ref _NewicHeight, value); }
        }
        bool _IsGalleryFav;
        public bool isTile { get => _isTile; set => SetProperty(ref _isTile, value); }
        public bool isFav { get => _isFav; set => SetProperty(ref _isFav, value); }
        public bool IsGalleryFav { get => _IsGalleryFav; set => SetProperty(ref _IsGalleryFav, value); }

        public string url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }


        public string key
        {
            get => _key;
            set => SetProperty(ref _key, value);
        }
        public string id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        public SquareImage squareImage
        {
            get => _squareImage;
            set => SetProperty(ref _squareImage, value);
        }
        public string displayName
        {
            get => _displayName;
            set => SetProperty(ref _displayName, value);
        }
        public string description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        public string headerText
        {
            get => _headerText;
            set => SetProperty(ref _headerText, value);
        }
        public bool newProducts
        {
            get => _newProducts;
            set => SetProperty(ref _newProducts, value);
        }

        public double Product_Image_hight
        {
            get => _Product_Image_hight;
            set { SetProperty(ref _Product_Image_hight, value); }
        }
        public double Product_Image_Width
        {
            get => _Product_Image_Width;
            set { SetProperty(ref _Product_Image_Width, value); }
        }
        public int type
        {
            get => _type;
            set { SetProperty(ref _type, value); }
        }






    }

    /// <summary>
    /// All properties use SetProperty, and most backing fields are public.
    /// </summary>
    public class ProductBO:BaseModel
    {
        public string _category;
        public string category { get => _category; set => SetProperty(ref _category, value); }
        public string _displayName;
        public string _description;
        public string _key;
        public double _NewicHeight;
        public double _Product_Image_hight;
        public double NewicHeight { get => _NewicHeight; set => SetProperty(ref _NewicHeight, value); }
        public double Product_Image_hight { get => _Product_Image_hight; set => SetProperty(ref _Product_Image_hight, value); }
        public string key { get => _key; set => SetProperty(ref _key, value); }
        /// <summary>
        /// Newtonsoft.Json binds the JSON key id straight into this field, so productId reads that
        /// value without its setter running. productId is also serialized separately under its own
        /// name.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string _productId;
        public string _productcategory;
        public string productcategory
        { 
               get => _productcategory;
                set => SetProperty(ref _productcategory, value); }
        public string productId { get=>_productId;set=>SetProperty(ref _productId,value); }
        public SquareImage _squareImage;
        public SquareImage squareImage { get=>_squareImage;set=>SetProperty(ref _squareImage,value); }
        public string displayName { get => _displayName; set => SetProperty(ref _displayName, value); }
        public string description { get => _description; set => SetProperty(ref _description, value); }
        public bool _isNew;
        public bool _isFav;
        public bool isNew { get => _isNew; set => SetProperty(ref _isNew, value); }
        public bool isFav { get => _isFav; set => SetProperty(ref _isFav, value); }
    }

}
