/*
 * Holds the state of a gallery's detail screen: its images in a carousel with an indicator, the
 * gallery details and the products shown in it, a favourite flag with its command, and a landscape
 * flag. Each property is written out in full but behaves like a one-line wrapper over SetProperty.
 * No property derives one value from another, and all reference fields start null.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DorraLio.BO;
using DorraLio.Common;
using Xamarin.Forms;

namespace DorraLio.Models
{
    public class SubGalleryScreenModel : BaseModel
    {
        /// <summary>
        /// Typed as the concrete Xamarin.Forms Command rather than ICommand, unlike the carousel
        /// command below, so whoever holds it can also call ChangeCanExecute on it.
        /// </summary>
        private Command _FavouriteIconClicked;
        /// <summary>
        /// isFav is not tied to FavouriteIconClicked; the flag and the command are set separately.
        /// </summary>
        private bool _isFav;
        private List<GalleryImage> _GalleryImages;
        /// <summary>
        /// GallerysublistDetails is a GalleryDetails object, while FeaturedGalleryDetails is a
        /// plain string and details is a product list; the model derives none of these from
        /// another.
        /// </summary>
        private GalleryDetails _GallerysublistDetails;
        private List<ProductDetails> _details;
        private string _FeaturedGalleryDetails;
        /// <summary>
        /// A plain stored flag, false by default; the model never sets it itself.
        /// </summary>
        private bool _Constructor_Triggered;
        /// <summary>
        /// False until assigned; the model does not read the device orientation.
        /// </summary>
        private bool _landscape;
        private ICommand _CarouselPositionChangedCommand;
        /// <summary>
        /// A Grid view held in the model beside the position counters. Like them it is only stored,
        /// and the counters are ints with no bound against the number of GalleryImages.
        /// </summary>
        private Grid _IndicatorGRID;
        private int _indicatorPosition;
        private int _PreviousPosition;
        private int _CurrentPosition;
        private int _carouselImagePosition;

        public Command FavouriteIconClicked
        {
            get
            {
                return _FavouriteIconClicked;
            }
            set
            {
                SetProperty(ref _FavouriteIconClicked, value);
            }
        }

        public bool isFav
        {
            get
            {
                return _isFav;
            }
            set
            {
                SetProperty(ref _isFav, value);
            }
        }

        public List<GalleryImage> GalleryImages
        {
            get
            {
                return _GalleryImages;
            }
            set
            {
                SetProperty(ref _GalleryImages, value);
            }
        }

        public GalleryDetails GallerysublistDetails
        {
            get
            {
                return _GallerysublistDetails;
            }
            set
            {
                SetProperty(ref _GallerysublistDetails, value);
            }
        }

        public List<ProductDetails> details
        {
            get
            {
                return _details;
            }
            set
            {
                SetProperty(ref _details, value);
            }
        }

        public string FeaturedGalleryDetails
        {
            get
            {
                return _FeaturedGalleryDetails;
            }
            set
            {
                SetProperty(ref _FeaturedGalleryDetails, value);
            }
        }

        public bool Constructor_Triggered
        {
            get
            {
                return _Constructor_Triggered;
            }
            set
            {
                SetProperty(ref _Constructor_Triggered, value);
            }
        }

        public bool landscape
        {
            get
            {
                return _landscape;
            }
            set
            {
                SetProperty(ref _landscape, value);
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

        public int IndicatorPosition
        {
            get
            {
                return _indicatorPosition;
            }
            // Written as an expression-bodied setter, unlike its neighbours, but with the same
            // SetProperty behaviour.
            set => SetProperty(ref _indicatorPosition, value);
        }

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
    }
}
