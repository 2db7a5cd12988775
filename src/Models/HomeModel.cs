/*
 * Holds the state bound by the home screen: the banner carousel and its indicator, the
 * featured-category tabs and their tiles, the new-release and trending rows, and the favourite
 * products and galleries. Every public property reads its backing field and writes through
 * BaseModel's SetProperty. Only FeaturedProductsList does more: it derives isSelectedProductType
 * from the urls of the tiles it receives. The product and favourite collections start empty, while
 * the featured lists, texts and commands stay null until assigned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DorraLio.BO;
using DorraLio.Common;
using Xamarin.Forms;

namespace DorraLio.Models
{
    public class HomeModel : BaseModel
    {
        // home banner carousel
        private List<Banners> _slides = new List<Banners>();
        /// <summary>
        /// A Grid view object is kept in the model beside the position counters; the model neither
        /// creates nor reads it, so it stays null until a caller assigns one.
        /// </summary>
        private Grid _IndicatorGRID;
        /// <summary>
        /// These counters are plain ints with no check against slides.Count, so the model accepts
        /// any value, negative or past the last banner.
        /// </summary>
        private int _indicatorPosition;
        private int _PreviousPosition;
        private int _CurrentPosition;
        private int _carouselImagePosition;
        private int _position;
        private ICommand _CarouselPositionChangedCommand;

        // featured categories tabs and their tiles
        private List<FeatureCategoriesList> _FeaturedCategoriesList;
        private List<ProductType> _FeaturedProductsList;
        private string _description;
        /// <summary>
        /// Starts as "products", the same value the setter picks when a tile links to a product, so
        /// a model whose tiles were never assigned reads as products.
        /// </summary>
        private string _isSelectedProductType = "products";

        // new releases and trending now
        private ObservableCollection<ProductsList> _newproductsList = new ObservableCollection<ProductsList>();
        private ObservableCollection<ProductsList> _trendingNowList = new ObservableCollection<ProductsList>();
        private string _NewProductCTA, _TrendNowCTA;
        private string _newReleasesheadline, _newReleasesdescription;
        private string _trendnowheadline, _trendingNowdescription;

        // favourite products and galleries
        private ObservableCollection<FavoriteBO> _favProductsList = new ObservableCollection<FavoriteBO>();
        private ObservableCollection<FavoriteBO> _favGallerylist = new ObservableCollection<FavoriteBO>();
        private double _FavProductHeight, _FavGalleryHeight;
        /// <summary>
        /// Both favourite call-to-action texts start with the same default, trailing spaces
        /// included, and are ordinary settable strings afterwards.
        /// </summary>
        private string _FavProductsCTA = "Add now  ", _FavGalleryCTA = "Add now  ";

        private double _Social_icon_height = 20;

        public List<Banners> slides { get => _slides; set => SetProperty(ref _slides, value); }
        public Grid IndicatorGRID { get => _IndicatorGRID; set => SetProperty(ref _IndicatorGRID, value); }
        public int IndicatorPosition { get => _indicatorPosition; set => SetProperty(ref _indicatorPosition, value); }
        public int PreviousPosition { get => _PreviousPosition; set => SetProperty(ref _PreviousPosition, value); }
        public int CurrentPosition { get => _CurrentPosition; set => SetProperty(ref _CurrentPosition, value); }
        public int CarouselImagePosition { get => _carouselImagePosition; set => SetProperty(ref _carouselImagePosition, value); }
        public int Position { get => _position; set => SetProperty(ref _position, value); }
        public ICommand CarouselPositionChangedCommand { get => _CarouselPositionChangedCommand; set => SetProperty(ref _CarouselPositionChangedCommand, value); }

        public List<FeatureCategoriesList> FeaturedCategoriesList { get => _FeaturedCategoriesList; set => SetProperty(ref _FeaturedCategoriesList, value); }
        public List<ProductType> FeaturedProductsList
        {
            get => _FeaturedProductsList;
            set
            {
                // The list is stored through SetProperty before the type is derived from it below.
                SetProperty(ref _FeaturedProductsList, value);
                // the tiles of the selected tab are products or galleries: "view all" is titled after them
                if (value != null && value.Count > 0)
                {
                    // A single tile whose url contains "/products/" is enough: urls
                    // ["/gallery/kitchen", "/products/tile-a"] give "products",
                    // ["/gallery/kitchen"] gives "gallery". Null tiles and tiles with a null url
                    // are skipped by the null-conditional check. A null or empty list never
                    // reaches this line, so the previous type is kept.
                    isSelectedProductType = value.Any(x => x?.url != null && x.url.Contains("/products/")) ? "products" : "gallery";
                }
            }
        }
        public string description { get => _description; set => SetProperty(ref _description, value); }
        public string isSelectedProductType { get => _isSelectedProductType; set => SetProperty(ref _isSelectedProductType, value); }

        /// <summary>
        /// Setting a collection property replaces the whole collection object; items added to or
        /// removed from an existing collection are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<ProductsList> newproductsList { get => _newproductsList; set => SetProperty(ref _newproductsList, value); }
        public ObservableCollection<ProductsList> trendingNowList { get => _trendingNowList; set => SetProperty(ref _trendingNowList, value); }
        public string NewProductCTA { get => _NewProductCTA; set => SetProperty(ref _NewProductCTA, value); }
        public string TrendNowCTA { get => _TrendNowCTA; set => SetProperty(ref _TrendNowCTA, value); }
        public string newReleasesheadline { get => _newReleasesheadline; set => SetProperty(ref _newReleasesheadline, value); }
        public string newReleasesdescription { get => _newReleasesdescription; set => SetProperty(ref _newReleasesdescription, value); }
        public string trendnowheadline { get => _trendnowheadline; set => SetProperty(ref _trendnowheadline, value); }
        public string trendingNowdescription { get => _trendingNowdescription; set => SetProperty(ref _trendingNowdescription, value); }

        public ObservableCollection<FavoriteBO> favProductsList { get => _favProductsList; set => SetProperty(ref _favProductsList, value); }
        public ObservableCollection<FavoriteBO> favGallerylist { get => _favGallerylist; set => SetProperty(ref _favGallerylist, value); }
        /// <summary>
        /// The favourite row heights are plain doubles stored as given; the model does not compute
        /// them from the list sizes.
        /// </summary>
        public double FavProductHeight { get => _FavProductHeight; set => SetProperty(ref _FavProductHeight, value); }
        public double FavGalleryHeight { get => _FavGalleryHeight; set => SetProperty(ref _FavGalleryHeight, value); }
        public string FavProductsCTA { get => _FavProductsCTA; set => SetProperty(ref _FavProductsCTA, value); }
        public string FavGalleryCTA { get => _FavGalleryCTA; set => SetProperty(ref _FavGalleryCTA, value); }

        public double Social_icon_height { get => _Social_icon_height; set => SetProperty(ref _Social_icon_height, value); }
    }
}
