/*
 * Holds the bindable state for a gallery screen: lists of ProductType categories, a list of
 * GalleryBO items, a banner object and a slide list, tap and detail commands, carousel and
 * indicator positions, and a Grid instance. Each property is a getter plus a setter that passes
 * its value to SetProperty from BaseModel. No property computes from or changes another, so any
 * relation between positions, slides and the indicator is kept by the code that sets them. Every
 * collection field starts as an empty instance, so bound views see empty sources rather than null
 * before data arrives.
 */
using System.Collections.Generic;
using DorraLio.BO;
using DorraLio.Common;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Windows.Input;

namespace DorraLio.Models
{
    public class GalleryModel : BaseModel
    {
        /// <summary>
        /// The commands start null and stay so until a caller assigns them.
        /// </summary>
        private Command _BannerTapped;
        private int _indicatorPosition;
        /// <summary>
        /// Holds a Xamarin.Forms Grid view rather than data, so once set, the model keeps a
        /// reference to that element.
        /// </summary>
        private Grid _IndicatorGRID;
        private int _carouselImagePosition;
        private int _PreviousPosition;
        private int _CurrentPosition;
        private ObservableCollection<ProductType> _inspirationCategory = new ObservableCollection<ProductType>();
        private ObservableCollection<ProductType> _CommericalCategory = new ObservableCollection<ProductType>();

        /// <summary>
        /// Each inner list is a separate group of ProductType, while AllproductCategoryList is
        /// flat; nothing here fills one from the other or keeps them in step.
        /// </summary>
        private List<List<ProductType>> _productCategoryList = new List<List<ProductType>>();
        private List<ProductType> _AllproductCategoryList = new List<ProductType>();

        private List<GalleryBO> _GalleryList = new List<GalleryBO>();
        /// <summary>
        /// This backing field is public and starts as a new HomePageBanners, so GalleryBanner is
        /// not null unless a caller assigns null.
        /// </summary>
        public HomePageBanners _GalleryBanner = new HomePageBanners();
        private Command _Gallerydetails;
        /// <summary>
        /// Kept apart from GalleryBanner; the slide list is not filled from the banner here.
        /// </summary>
        private List<Banners> _slides = new List<Banners>();
        private ICommand _CarouselPositionChangedCommand;

        public Command BannerTapped
        {
            get
            {
                return _BannerTapped;
            }
            set
            {
                SetProperty(ref _BannerTapped, value);
            }
        }

        public Command Gallerydetails
        {
            get
            {
                return _Gallerydetails;
            }
            set
            {
                SetProperty(ref _Gallerydetails, value);
            }
        }

        public ObservableCollection<ProductType> inspirationCategory
        {
            get
            {
                return _inspirationCategory;
            }
            set
            {
                SetProperty(ref _inspirationCategory, value);
            }
        }

        public ObservableCollection<ProductType> CommericalCategory
        {
            get
            {
                return _CommericalCategory;
            }
            set
            {
                SetProperty(ref _CommericalCategory, value);
            }
        }

        public List<List<ProductType>> productCategoryList
        {
            get
            {
                return _productCategoryList;
            }
            set
            {
                SetProperty(ref _productCategoryList, value);
            }
        }

        public List<ProductType> AllproductCategoryList
        {
            get
            {
                return _AllproductCategoryList;
            }
            set
            {
                SetProperty(ref _AllproductCategoryList, value);
            }
        }

        public List<GalleryBO> GalleryList
        {
            get
            {
                return _GalleryList;
            }
            set
            {
                SetProperty(ref _GalleryList, value);
            }
        }

        public HomePageBanners GalleryBanner
        {
            get
            {
                return _GalleryBanner;
            }
            set
            {
                SetProperty(ref _GalleryBanner, value);
            }
        }

        public List<Banners> slides
        {
            get
            {
                return _slides;
            }
            set
            {
                SetProperty(ref _slides, value);
            }
        }

        public ICommand CarouselPositionChangedCommand
        {
            get
            {
                return _CarouselPositionChangedCommand;
            }
            set
            {
                SetProperty(ref _CarouselPositionChangedCommand, value);
            }
        }

        public int IndicatorPosition
        {
            get
            {
                return _indicatorPosition;
            }
            // The expression-bodied setter does the same as the block setters around it.
            set => SetProperty(ref _indicatorPosition, value);
        }

        public Grid IndicatorGRID
        {
            get
            {
                return _IndicatorGRID;
            }
            set
            {
                SetProperty(ref _IndicatorGRID, value);
            }
        }

        public int CarouselImagePosition
        {
            get
            {
                return _carouselImagePosition;
            }
            set
            {
                SetProperty(ref _carouselImagePosition, value);
            }
        }

        /// <summary>
        /// PreviousPosition and CurrentPosition are independent integers; comparing them or moving
        /// one into the other on a change is up to the caller.
        /// </summary>
        public int PreviousPosition
        {
            get
            {
                return _PreviousPosition;

            }
            set
            {
                SetProperty(ref _PreviousPosition, value);
            }
        }

        public int CurrentPosition
        {
            get
            {
                return _CurrentPosition;
            }
            set
            {
                SetProperty(ref _CurrentPosition, value);
            }
        }
    }
}
