/*
 * Holds the bindable state for a grid of favorites: the item collection, a column count, an item
 * height derived from that count and the screen width, a margin, and the text, color and
 * visibility flags for a remove control and an empty-list message. Every setter passes its value
 * to SetProperty from BaseModel, and only SpanValue does more, recomputing CollectionItemHeight on
 * each assignment.
 */
using System;
using DorraLio.BO;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Essentials;
using DorraLio.Common;
namespace DorraLio.Models
{
    public class FavoriteModel : BaseModel
    {
        public string _remove_text;
        /// <summary>
        /// Only the grey bin starts visible and the blue bin flag starts false; nothing here keeps
        /// the two flags opposite after that.
        /// </summary>
        public bool _ic_grey_bin_visiblity = true, _ic_blue_bin_visiblity;
        public bool _NoFavoritesTextVisibleState;

        /// <summary>
        /// Starts as an empty collection, so a bound view has a non-null source before any
        /// favorites arrive.
        /// </summary>
        private ObservableCollection<FavoriteBO> _favoriteBOs= new ObservableCollection<FavoriteBO>();

        public Xamarin.Forms.Color _removeTextColor;

        /// <summary>
        /// An initializer skips the setter, so CollectionItemHeight stays 0 until SpanValue is
        /// assigned.
        /// </summary>
        private int _spanValue = 3;

        private double _CollectionItemHeight;


        private Thickness _CollectionViewMargin;
        public Thickness CollectionViewMargin
        {
            get { return _CollectionViewMargin; }
            set { SetProperty(ref _CollectionViewMargin, value); }
        }

        public int SpanValue
        {
            get { return _spanValue; }
            set
            {
                SetProperty(ref _spanValue, value);

                // Skips zero, which would divide the double width by zero and give an infinite
                // height; the last height is kept.
                if (value != 0)
                {


                    // Converts pixel width to device-independent units, takes off 20, splits the
                    // rest per column and adds 80; 1080 px at density 3 is 360, so (360 - 20) / 3
                    // + 80 ≈ 193.3.
                    CollectionItemHeight =
           (((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) -
           20) / value) + 80;
                }
            }
        }

        public double CollectionItemHeight
        {
            get
            {
                return _CollectionItemHeight;
            }
            set
            {
                SetProperty(ref _CollectionItemHeight, value);
            }
        }
        public Color removeTextColor
        {
            get
            {
                return _removeTextColor;
            }
            set
            {
                SetProperty(ref _removeTextColor, value);
            }
        }
        public bool ic_grey_bin_visiblity
        {
            get
            {
                return _ic_grey_bin_visiblity;
            }
            set
            {
                SetProperty(ref _ic_grey_bin_visiblity, value);
            }
        }

        public bool ic_blue_bin_visiblity
        {
            get
            {
                return _ic_blue_bin_visiblity;
            }
            set
            {
                SetProperty(ref _ic_blue_bin_visiblity, value);
            }
        }
        public bool NoFavoritesTextVisibleState
        {
            get
            {
                return _NoFavoritesTextVisibleState;
            }
            set
            {
                SetProperty(ref _NoFavoritesTextVisibleState, value);
            }
        }

        public string remove_text
        {
            get
            {
                return _remove_text;
            }
            set
            {
                SetProperty(ref _remove_text, value);
            }
        }
        public ObservableCollection<FavoriteBO> favoriteBOs
        {
            get
            {
                return _favoriteBOs;
            }
            set
            {
                SetProperty(ref _favoriteBOs, value);
            }
        }
    }
}
