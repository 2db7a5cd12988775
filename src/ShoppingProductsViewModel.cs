/*
 * Holds the bindable state of a product listing: an item height, several on/off flags for
 * favourites, bulk cart and grid, the favourite and bulk-cart product lists, and the logged-in
 * user. Each setter stores its value and raises PropertyChanged with the property's own name so
 * bound views refresh. All setters except CollectionItemHeight skip the event when the new value
 * equals the stored one.
 */
using DorraLio.Data.Services.Remote.ApiModelClass;
using DorraLio.SharedResources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DorraLio
{
    public class ProductsViewModel : INotifyPropertyChanged
    {
        #region - Fields -
        private bool _isGalleryFav;
        private double _collectionItemHeight;
        /// <summary>
        /// Reads the shared login flag once, when the object is built; later changes to that
        /// setting reach this view model only through the IsUserLoggedIn setter.
        /// </summary>
        private bool _isUserLoggedIn = SharedSettingValues.IsLoggedIn;
        private bool _isBulkFav;
        private bool _isBulkCartEnabled;
        private bool _isItemGridEnabled;
        private List<ProductsListModel> _listProductsIsFav;
        private List<ProductsListModel> _listProductsBulkCart;
        private LogedInUser _objLogedIn;
        #endregion

        #region - Properties -

        /// <summary>
        /// collection item height
        /// </summary>
        public double CollectionItemHeight
        {
            // Stores the assigned value divided by 1.7, so a width of 340 becomes a height of 170.
            // Reading the property and assigning it back divides again. There is no equality
            // check, so every assignment raises the event.
            set { _collectionItemHeight = value / 1.7; OnPropertyChanged(); }
            get => _collectionItemHeight;
        }

        /// <summary>
        /// is galley fav enable
        /// </summary>
        public bool IsGalleryFav
        {
            set
            {
                // Skipping equal values avoids extra notifications when a binding writes back the
                // value it just read.
                if (value != _isGalleryFav)
                {
                    _isGalleryFav = value;
                    OnPropertyChanged();
                }
            }
            get => _isGalleryFav;
        }

        public bool IsUserLoggedIn
        {
            set
            {
                if (value != _isUserLoggedIn)
                {
                    _isUserLoggedIn = value;
                    OnPropertyChanged();
                }
            }
            get => _isUserLoggedIn;
        }

        public bool IsItemGridEnabled
        {
            set
            {
                if (value != _isItemGridEnabled)
                {
                    _isItemGridEnabled = value;
                    OnPropertyChanged();
                }
            }
            get => _isItemGridEnabled;
        }

        public bool IsBulkFavEnabled
        {
            set
            {
                if (value != _isBulkFav)
                {
                    _isBulkFav = value;
                    OnPropertyChanged();
                }
            }
            get => _isBulkFav;
        }

        public bool IsBulkCartEnabled
        {
            set
            {
                if (value != _isBulkCartEnabled)
                {
                    _isBulkCartEnabled = value;
                    OnPropertyChanged();
                }
            }
            get => _isBulkCartEnabled;
        }

        public List<ProductsListModel> ListProductsIsFav
        {
            set
            {
                // For lists this compares references, so adding or removing items in the current
                // list raises nothing; assign a different list instance to notify bound views.
                if(value != _listProductsIsFav)
                {
                    _listProductsIsFav = value;
                    OnPropertyChanged();
                }
            }
            get => _listProductsIsFav;
        }

        public List<ProductsListModel> ListProductsBulkCart
        {
            set
            {
                if (value != _listProductsBulkCart)
                {
                    _listProductsBulkCart = value;
                    OnPropertyChanged();
                }
            }
            get => _listProductsBulkCart;
        }

        public LogedInUser ObjLogedIn
        {
            set
            {
                if (value != _objLogedIn)
                {
                    _objLogedIn = value;
                    OnPropertyChanged();
                }
            }
            get => _objLogedIn;
        }
        #endregion     //- Properties -

        #region - Implementations -

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling setter's name; the null-conditional call does
        /// nothing when no one has subscribed.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] String name = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        #endregion


    }
}
