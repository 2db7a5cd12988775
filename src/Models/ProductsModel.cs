/*
 * Holds the bindable state of a product page: product and category data, gallery and carousel
 * lists, the user's chosen finish, size, colour and trim, visibility flags, tab colours, layout
 * heights and command slots. Almost every property is a backing field with a getter and a setter
 * that hands the new value to BaseModel's SetProperty. SelectedItemFinish, SelectedItemsize,
 * SelectedItemColour and SelectedItem instead assign the field and call OnPropertyChanged
 * directly. The class creates no commands and fills no lists itself, so the owning page or code
 * must assign them. The only derived values come from the SpanValue setter, which reads the
 * display size and CollectionViewMargin to set CollectionItemHeight and StockedColourHeight, so
 * the margin should be set first.
 */
using DorraLio.BO;
using DorraLio.Common;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DorraLio.Models
{
    /// <summary>
    /// This is a model of Products page
    /// </summary>
    public class ProductsModel : BaseModel
    {
        /// <summary>
        /// Backing field for isPresents; the field and property names differ by a letter, so
        /// bindings must use the property spelling with the trailing s.
        /// </summary>
        bool _isPresent;
        /// <summary>
        /// Typical pattern for this class: the getter returns the stored field and the setter
        /// passes the value to SetProperty, so notification goes through BaseModel rather than
        /// being raised here.
        /// </summary>
        public bool isPresents
        {
            get
            {
                return _isPresent;
            }
            set
            {
                SetProperty(ref _isPresent, value);
            }
        }
        /// <summary>
        /// Defaults to 0 until something assigns a size, so a label bound to it before that gets a
        /// zero font size.
        /// </summary>
        double _ProductCategoryFontSize;
        public double ProductCategoryFontSize
        {
            set
            {
                SetProperty(ref _ProductCategoryFontSize, value);
            }
            get
            {
                return _ProductCategoryFontSize;
            }
        }
        /// <summary>
        /// this is the decalre of the ResetFilter
        /// </summary>
        Command _ResetFilter;

        /// <summary>
        /// The constructor is empty, so this command stays null until the page or another caller
        /// assigns one; the same holds for every Command and ICommand property below.
        /// </summary>
        public Command ResetFilter
        {
            set
            {
                SetProperty(ref _ResetFilter, value);
            }
            get
            {
                return _ResetFilter;
            }
        }
        /// <summary>
        /// Backing field for isFav; it is a plain flag and is not linked to add_fav_Isvisible or
        /// remove_fav_IsVisible, which the caller must set separately.
        /// </summary>
        bool _isfav;
        /// <summary>
        /// this is the declare of the isFAv
        /// </summary>
        public bool isFav
        {
            set
            {
                SetProperty(ref _isfav, value);
            }
            get
            {
                return _isfav;
            }
        }
        /// <summary>
        /// Starts as null; nothing in this class fills it from the size lists, so any default text
        /// must come from the caller.
        /// </summary>
        string _defaultavailablesize;
        public string defaultavailablesize
        {
            set
            {
                SetProperty(ref _defaultavailablesize, value);
            }
            get
            {
                return _defaultavailablesize;
            }
        }
        /// <summary>
        /// Holds HTML markup as raw text; this class does not parse or check it, and it stays null
        /// until set.
        /// </summary>
        string _stringOfHTMLContent;
        public string stringOfHTMLContent
        {
            set
            {
                SetProperty(ref _stringOfHTMLContent, value);
            }
            get
            {
                return _stringOfHTMLContent;
            }
        }
        /// <summary>
        /// These backing fields are public, so code that writes _SelectedItemFinish,
        /// _SelectedItemsize, _viewname or _SelectedItemColour directly changes the value without
        /// any property change notification; go through the properties when bound views must
        /// refresh.
        /// </summary>
        public Term _SelectedItemFinish;
        public Term _SelectedItemsize;
        public object _viewname;
        public Term _SelectedItemColour;
        /// <summary>
        /// this is the declare of the Selected item
        /// </summary>
        public Term SelectedItemFinish
        {
            set
            {
                // Unlike the SetProperty setters, this one stores the value and raises the
                // notification on every write, even when the same Term is assigned again.
                _SelectedItemFinish = value;
                OnPropertyChanged("SelectedItemFinish");
            }
            get
            {
                return _SelectedItemFinish;
            }
        }



        /// <summary>
        /// Same direct assign-and-notify pattern as SelectedItemFinish, so reassigning an unchanged
        /// size still refreshes bindings.
        /// </summary>
        public Term SelectedItemsize
        {
            set
            {
                _SelectedItemsize = value;
                OnPropertyChanged("SelectedItemsize");
            }
            get
            {
                return _SelectedItemsize;
            }
        }


        /// <summary>
        /// Typed as object, so any value is accepted and there is no type check on what is stored.
        /// </summary>
        public object viewname
        {
            set
            {
                SetProperty(ref _viewname, value);
            }
            get { return _viewname; }
        }
        public Term SelectedItemColour
        {
            set
            {
                // Raises the notification after the field is updated, so handlers reading
                // SelectedItemColour see the new Term.
                _SelectedItemColour = value;
                OnPropertyChanged("SelectedItemColour");
            }
            get
            {
                return _SelectedItemColour;
            }
        }
        Attributes _selectedItem;
        /// <summary>
        /// Holds an Attributes value rather than a Term like the three selections above, and uses
        /// the same unconditional notify pattern.
        /// </summary>
        public Attributes SelectedItem
        {
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
            get
            {
                return _selectedItem;
            }
        }
        /// <summary>
        /// Starts as an empty list, not null. A List raises no collection notifications, so adding
        /// to it in place does not update a bound view; assign a new list through the setter
        /// instead. The same applies to every List property in this class.
        /// </summary>
        List<GalleryPhoto> _InstallationGallery = new List<GalleryPhoto>();
        public List<GalleryPhoto> InstallationGallery
        {
            set
            {
                SetProperty(ref _InstallationGallery, value);
            }
            get
            {
                return _InstallationGallery;
            }
        }
        bool _InstallationGalleryVisible;
        /// <summary>
        /// Not derived from InstallationGallery; the caller must keep the flag consistent with
        /// whether the list has photos.
        /// </summary>
        public bool InstallationGalleryVisible
        {
            set
            {
                SetProperty(ref _InstallationGalleryVisible, value);
            }
            get
            {
                return _InstallationGalleryVisible;
            }
        }
        /// <summary>
        /// THis is a declare of the Stocked trim tapped
        /// </summary>
        Command _StockedTrimTapped;
        /// <summary>
        /// Command slot for taps on a stocked trim; like ResetFilter it is null until assigned from
        /// outside.
        /// </summary>
        public Command StockedTrimTapped
        {
            set
            {
                SetProperty(ref _StockedTrimTapped, value);
            }
            get
            {
                return _StockedTrimTapped;
            }
        }
        Command _AvaliableColortapped;
        /// <summary>
        /// The three tap commands for colour, size and finish are independent slots; none of them
        /// changes the selection properties on its own.
        /// </summary>
        public Command AvaliableColortapped
        {
            set
            {
                SetProperty(ref _AvaliableColortapped, value);
            }
            get
            {
                return _AvaliableColortapped;
            }
        }
        Command _Avaliablesizetapped;
        public Command Avaliablesizetapped
        {
            set
            {
                SetProperty(ref _Avaliablesizetapped, value);
            }
            get
            {
                return _Avaliablesizetapped;
            }
        }
        Command _Avaliablefinishtapped;
        public Command Avaliablefinishtapped
        {
            set
            {
                SetProperty(ref _Avaliablefinishtapped, value);
            }
            get
            {
                return _Avaliablefinishtapped;
            }
        }

        /// <summary>
        /// Holds the chosen finish as text, separate from the SelectedItemFinish Term; nothing here
        /// keeps the two in step, so the code that sets one must also set the other.
        /// </summary>
        string _selectedattributefinish;
        public string selectedattributefinish
        {
            set
            {
                SetProperty(ref _selectedattributefinish, value);
            }
            get
            {
                return _selectedattributefinish;
            }
        }

        string _selectedattributecolour;
        public string selectedattributecolour
        {
            set
            {
                SetProperty(ref _selectedattributecolour, value);
            }
            get
            {
                return _selectedattributecolour;
            }
        }

        /// <summary>
        /// Stored as a string, not a number, so any formatting or parsing of the count happens in
        /// the caller.
        /// </summary>
        string _count;
        public string count
        {
            set
            {
                SetProperty(ref _count, value);
            }
            get
            {
                return _count;
            }
        }

        string _selectedattributesize;
        public string selectedattributesize
        {
            set
            {
                SetProperty(ref _selectedattributesize, value);
            }
            get
            {
                return _selectedattributesize;
            }
        }
        Command _SizeBorderColorCommand;
        /// <summary>
        /// This command and sizeBordercolor below are not linked in this class; running the command
        /// changes the colour only if its assigned action sets sizeBordercolor.
        /// </summary>
        public Command SizeBorderColorCommand
        {
            set
            {
                SetProperty(ref _SizeBorderColorCommand, value);
            }
            get
            {
                return _SizeBorderColorCommand;
            }
        }
        Color _sizeBordercolor;
        /// <summary>
        /// Holds the border colour used for size tiles; it keeps its default value until assigned.
        /// </summary>
        public Color sizeBordercolor
        {
            set
            {
                SetProperty(ref _sizeBordercolor, value);
            }
            get { return _sizeBordercolor; }
        }
        bool _IsavailablesizeVisible;
        /// <summary>
        /// Each Isavailable...Visible flag is independent of its HideAvailable...Visiblity
        /// counterpart below; setting one never changes the other, so a caller that needs opposite
        /// values must set both.
        /// </summary>
        public bool IsavailablesizeVisible
        {
            set
            {
                SetProperty(ref _IsavailablesizeVisible, value);
            }
            get
            {
                return _IsavailablesizeVisible;
            }
        }

        bool _IsavailableTrimVisible;
        public bool IsavailableTrimVisible
        {
            set
            {
                SetProperty(ref _IsavailableTrimVisible, value);
            }
            get
            {
                return _IsavailableTrimVisible;
            }
        }

        bool _IsavailablefinishVisible;
        public bool IsavailablefinishVisible
        {
            set
            {
                SetProperty(ref _IsavailablefinishVisible, value);
            }
            get
            {
                return _IsavailablefinishVisible;
            }
        }
        bool _HideAvailablesizeVisiblity;
        /// <summary>
        /// Separate from IsavailablesizeVisible; both can be true or both false at the same time,
        /// since no code here ties them together.
        /// </summary>
        public bool HideAvailablesizeVisiblity
        {
            set
            {
                SetProperty(ref _HideAvailablesizeVisiblity, value);
            }
            get
            {
                return _HideAvailablesizeVisiblity;
            }
        }
        bool _HideAvailablefinishVisiblity;
        public bool HideAvailablefinishVisiblity
        {
            set
            {
                SetProperty(ref _HideAvailablefinishVisiblity, value);
            }
            get
            {
                return _HideAvailablefinishVisiblity;
            }
        }
        bool _HideAvailableTrimVisiblity;
        /// <summary>
        /// this is the declared of the bool value
        /// </summary>
        public bool HideAvailableTrimVisiblity
        {
            set
            {
                SetProperty(ref _HideAvailableTrimVisiblity, value);
            }
            get
            {
                return _HideAvailableTrimVisiblity;
            }
        }

        /// <summary>
        /// Starts as a new Products instance so bindings into ProductDetails have an object to read
        /// before data arrives; it is a different type from the Product held by ProductDetail
        /// further down.
        /// </summary>
        Products _Products = new Products();


        public Products ProductDetails
        {
            set
            {
                SetProperty(ref _Products, value);
            }
            get
            {
                return _Products;
            }
        }


        string _availablefinishlabel;
        /// <summary>
        /// The label texts for finish, colours and size are stored independently of the lists they
        /// describe and start as null.
        /// </summary>
        public string availablefinishlabel
        {
            set
            {
                SetProperty(ref _availablefinishlabel, value);
            }
            get
            {
                return _availablefinishlabel;
            }
        }
        string _availablecolourslabel;
        public string availablecolourslabel
        {
            set
            {
                SetProperty(ref _availablecolourslabel, value);
            }
            get
            {
                return _availablecolourslabel;
            }
        }
        string _availablesizelabel;
        public string availablesizelabel
        {
            set
            {
                SetProperty(ref _availablesizelabel, value);
            }
            get
            {
                return _availablesizelabel;
            }
        }

        /// <summary>
        /// Backing list for availablefinishs, empty until the caller replaces it.
        /// </summary>
        List<Term> _availablefinishs = new List<Term>();
        /// <summary>
        /// this is the declare of the Available finishes
        /// </summary>
        public List<Term> availablefinishs
        {
            set
            {
                SetProperty(ref _availablefinishs, value);
            }
            get
            {
                return _availablefinishs;
            }

        }
        /// <summary>
        /// A separate list from variations further down; both hold Variation items, but no code
        /// here copies between them or keeps them equal.
        /// </summary>
        List<Variation> _variationsdatas = new List<Variation>();
        public List<Variation> variationsdatas
        {
            set
            {
                SetProperty(ref _variationsdatas, value);
            }
            get
            {
                return _variationsdatas;
            }
        }
        /// <summary>
        /// this is the declare of the availableStocked trm
        /// </summary>
        List<Attributes> _availablestockedtrims = new List<Attributes>();
        /// <summary>
        /// Holds Attributes items, while stockedtrimsselected holds StockedTrim items; the two
        /// lists are not converted or synchronised here.
        /// </summary>
        public List<Attributes> availableStockedtrims
        {
            set
            {
                SetProperty(ref _availablestockedtrims, value);
            }
            get
            {
                return _availablestockedtrims;
            }

        }
        /// <summary>
        /// Plain flag; it is not computed from availabletrims or availableStockedtrims, so the
        /// caller decides when trims are enabled.
        /// </summary>
        bool _enabletrims;
        public bool enabletrims
        {
            set
            {
                SetProperty(ref _enabletrims, value);
            }
            get
            {
                return _enabletrims;
            }
        }

        /// <summary>
        /// Trim options as Attributes, separate from availableStockedtrims; replacing one list
        /// leaves the other unchanged.
        /// </summary>
        List<Attributes> _availabletrims = new List<Attributes>();
        public List<Attributes> availabletrims
        {
            set
            {
                SetProperty(ref _availabletrims, value);
            }
            get
            {
                return _availabletrims;
            }

        }
        /// <summary>
        /// Photos for the chosen variation; this class does not fill it from variations, so the
        /// caller must replace it whenever the selection changes.
        /// </summary>
        List<GalleryPhoto> _selectedvariationphotos = new List<GalleryPhoto>();
        public List<GalleryPhoto> selectedvariationphotos
        {
            set
            {
                SetProperty(ref _selectedvariationphotos, value);
            }
            get
            {
                return _selectedvariationphotos;
            }

        }
        /// <summary>
        /// Single Attributes value that starts as null, unlike the list properties, which start
        /// empty.
        /// </summary>
        Attributes _attributesforselected;
        public Attributes attributesforselected
        {
            set
            {
                SetProperty(ref _attributesforselected, value);
            }
            get
            {
                return _attributesforselected;
            }
        }
        /// <summary>
        /// Text of the chosen trim, independent of attributesforselected and SelectedItem.
        /// </summary>
        string _selectedattributetrim;
        public string selectedattributetrim
        {
            set
            {
                SetProperty(ref _selectedattributetrim, value);
            }
            get
            {
                return _selectedattributetrim;
            }
        }

        /// <summary>
        /// Starts empty; items added in place are not announced to bindings.
        /// </summary>
        List<StockedTrim> _stockedtrimsselected = new List<StockedTrim>();
        public List<StockedTrim> stockedtrimsselected
        {
            set
            {
                SetProperty(ref _stockedtrimsselected, value);
            }
            get
            {
                return _stockedtrimsselected;
            }

        }
        /// <summary>
        /// Label text for the stocked trim section, null until set.
        /// </summary>
        string _availableStockedtrimsLabel;
        public string availableStockedtrimsLabel
        {
            set
            {
                SetProperty(ref _availableStockedtrimsLabel, value);
            }
            get
            {
                return _availableStockedtrimsLabel;
            }
        }


        /// <summary>
        /// Size options as Term items, parallel to availablecolours and availablefinishs.
        /// </summary>
        List<Term> _availablesizes = new List<Term>();
        public List<Term> availablesizes
        {
            set
            {
                SetProperty(ref _availablesizes, value);
            }
            get
            {
                return _availablesizes;
            }

        }
        /// <summary>
        /// Colour options as Term items; selectedcolours below is a different list and is not
        /// derived from this one.
        /// </summary>
        List<Term> _availablecolours = new List<Term>();
        public List<Term> availablecolours
        {
            set
            {
                SetProperty(ref _availablecolours, value);
            }
            get
            {
                return _availablecolours;
            }

        }
        /// <summary>
        /// Gallery entries, separate from galleryPhotos and InstallationGallery, which hold
        /// GalleryPhoto items.
        /// </summary>
        List<Gallery> _galleries = new List<Gallery>();
        public List<Gallery> galleries
        {
            set
            {
                SetProperty(ref _galleries, value);
            }
            get
            {
                return _galleries;
            }

        }

        /// <summary>
        /// Backing list for selectedcolours; it starts empty, so a view bound to it shows no
        /// selection until the caller assigns a list.
        /// </summary>
        List<Term> _selectedcolours = new List<Term>();
        /// <summary>
        /// this is the declare of the selected colours
        /// </summary>
        public List<Term> selectedcolours
        {
            set
            {
                SetProperty(ref _selectedcolours, value);
            }
            get
            {
                return _selectedcolours;
            }
        }
        /// <summary>
        /// Public backing field; assigning it directly skips notification, so a bound control would
        /// keep using the old command.
        /// </summary>
        public Command _FavouriteIconClicked;
        public Command FavouriteIconClicked
        {
            set
            {
                SetProperty(ref _FavouriteIconClicked, value);
            }
            get
            {
                return _FavouriteIconClicked;
            }
        }
        /// <summary>
        /// A bool despite the name; it works as a visibility switch, and the public field can also
        /// be written without notification.
        /// </summary>
        public bool _Displayname;
        public bool Displayname
        {
            set
            {
                SetProperty(ref _Displayname, value);
            }
            get
            {
                return _Displayname;
            }
        }

        /// <summary>
        /// IsTileSelected, IsOuterLimitSelected and IsSlabSelected are independent flags; nothing
        /// here makes the three tabs mutually exclusive, so selecting one tab must clear the other
        /// two explicitly.
        /// </summary>
        bool _IsTileSelected;
        public bool IsTileSelected
        {
            set
            {
                SetProperty(ref _IsTileSelected, value);
            }
            get
            {
                return _IsTileSelected;
            }
        }
        bool _IsOuterLimitSelected;
        public bool IsOuterLimitSelected
        {
            set
            {
                SetProperty(ref _IsOuterLimitSelected, value);
            }
            get
            {
                return _IsOuterLimitSelected;
            }
        }
        /// <summary>
        /// The border-line flags for tile, slab and outer limit are separate from the matching
        /// selection flags and must be set alongside them.
        /// </summary>
        bool _IsTileBorderLineVisible;
        public bool IsTileBorderLineVisible
        {
            set
            {
                SetProperty(ref _IsTileBorderLineVisible, value);
            }
            get
            {
                return _IsTileBorderLineVisible;
            }
        }
        bool _IsSlabBorderLineVisible;
        public bool IsSlabBorderLineVisible
        {
            set
            {
                SetProperty(ref _IsSlabBorderLineVisible, value);
            }
            get
            {
                return _IsSlabBorderLineVisible;
            }
        }
        bool _IsOuterLimitBorderLineVisible;
        public bool IsOuterLimitBorderLineVisible
        {
            set
            {
                SetProperty(ref _IsOuterLimitBorderLineVisible, value);
            }
            get
            {
                return _IsOuterLimitBorderLineVisible;
            }
        }
        /// <summary>
        /// Backing field for IsSlabSelected, false by default like the other tab flags.
        /// </summary>
        bool _IsSlabSelected;
        /// <summary>
        /// This is the declared of the slab selected
        /// </summary>
        public bool IsSlabSelected
        {
            set
            {
                SetProperty(ref _IsSlabSelected, value);
            }
            get
            {
                return _IsSlabSelected;
            }
        }

        /// <summary>
        /// This is the declare of select tile commandd
        /// </summary>
        ICommand _SelectTileCommand;
        /// <summary>
        /// These tab commands are typed ICommand rather than Command, so any ICommand
        /// implementation can be assigned.
        /// </summary>
        public ICommand SelectTileCommand
        {
            set
            {
                SetProperty(ref _SelectTileCommand, value);
            }
            get
            {
                return _SelectTileCommand;
            }
        }
        ICommand _SelectSlabCommand;
        public ICommand SelectSlabCommand
        {
            set
            {
                SetProperty(ref _SelectSlabCommand, value);
            }
            get
            {
                return _SelectSlabCommand;
            }
        }
        ICommand _SelectOuterCommand;
        public ICommand SelectOuterCommand
        {
            set
            {
                SetProperty(ref _SelectOuterCommand, value);
            }
            get
            {
                return _SelectOuterCommand;
            }
        }
        /// <summary>
        /// The three tab text colours are set independently of the selection flags; the caller
        /// changes them together when the tab changes.
        /// </summary>
        Color _SlabTabtextColor;
        public Color SlabTabtextColor
        {
            set
            {
                SetProperty(ref _SlabTabtextColor, value);
            }
            get
            {
                return _SlabTabtextColor;
            }
        }

        Color _TileTabTextColor;
        public Color TileTabTextColor
        {
            set
            {
                SetProperty(ref _TileTabTextColor, value);
            }
            get
            {
                return _TileTabTextColor;
            }
        }
        Color _OuterLimitTabTextColor;
        /// <summary>
        /// The property is spelled OuterLimitTabtextColor with a lower-case t while its field uses
        /// TabText; bindings must use the property spelling.
        /// </summary>
        public Color OuterLimitTabtextColor
        {
            set
            {
                SetProperty(ref _OuterLimitTabTextColor, value);
            }
            get
            {
                return _OuterLimitTabTextColor;
            }
        }
        /// <summary>
        /// Public backing field; it is paired with HideAvailableColorVisiblity only by the caller,
        /// not by code here.
        /// </summary>
        public bool _IsavailablecolorVisible;
        public bool IsavailablecolorVisible
        {
            set
            {
                SetProperty(ref _IsavailablecolorVisible, value);
            }
            get
            {
                return _IsavailablecolorVisible;
            }
        }
        /// <summary>
        /// Read by the SpanValue setter when it computes item heights. Thickness defaults to zero
        /// on every side, so if SpanValue is set before this margin, the heights use no margin;
        /// changing the margin later does not recompute them.
        /// </summary>
        Thickness _CollectionViewMargin;
        public Thickness CollectionViewMargin
        {
            set
            {
                SetProperty(ref _CollectionViewMargin, value);
            }
            get
            {
                return _CollectionViewMargin;
            }
        }
        /// <summary>
        /// Starts at 2, but the initializer does not run the setter, so CollectionItemHeight and
        /// StockedColourHeight stay 0 until SpanValue is assigned.
        /// </summary>
        int _spanValue = 2;
        public int SpanValue
        {
            set
            {
                // The value is stored before the zero check, so assigning 0 still updates
                // SpanValue while the two heights keep their previous values.
                SetProperty(ref _spanValue, value);
                // Skips the height calculation for 0; dividing the double width by a zero column
                // count would give an infinite height.
                if (value != 0)
                {
                    // Width in device-independent units minus the horizontal margins, split across
                    // the columns, plus 50. For example, a width of 1080 at density 2.625 gives
                    // about 411.43; with margins of 10 on each side that leaves 391.43, divided by
                    // 2 gives 195.71, plus 50 gives about 245.71.
                    var itemHeight = ((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) - (CollectionViewMargin.Right + CollectionViewMargin.Left)) / value + 50;
                    // The same height goes to both properties. StockedSizeHeight,
                    // StockedTrimHeight, StockedFinishHeight and AvailableColorHeight are not
                    // touched here and must be set by the caller.
                    CollectionItemHeight = itemHeight;
                    StockedColourHeight = itemHeight;
                }
            }
            get
            {
                return _spanValue;
            }
        }

        /// <summary>
        /// Set only from outside; SpanValue does not update it.
        /// </summary>
        double _StockedSizeHeight;
        public double StockedSizeHeight
        {
            set
            {
                SetProperty(ref _StockedSizeHeight, value);
            }
            get
            {
                return _StockedSizeHeight;
            }
        }

        /// <summary>
        /// Flag for showing names in the stocked size section, independent of
        /// IsavailablesizeImageVisible below.
        /// </summary>
        bool _namesofStockedsize;
        public bool namesofStockedsize
        {
            set
            {
                SetProperty(ref _namesofStockedsize, value);
            }
            get
            {
                return _namesofStockedsize;
            }
        }
        bool _IsavailablesizeImageVisible;
        public bool IsavailablesizeImageVisible
        {
            set
            {
                SetProperty(ref _IsavailablesizeImageVisible, value);
            }
            get
            {
                return _IsavailablesizeImageVisible;
            }
        }
        /// <summary>
        /// Set only from outside, like StockedFinishHeight; both keep 0 until assigned.
        /// </summary>
        double _StockedTrimHeight;
        public double StockedTrimHeight
        {
            set
            {
                SetProperty(ref _StockedTrimHeight, value);
            }
            get
            {
                return _StockedTrimHeight;
            }
        }
        double _StockedFinishHeight;
        public double StockedFinishHeight
        {
            set
            {
                SetProperty(ref _StockedFinishHeight, value);
            }
            get
            {
                return _StockedFinishHeight;
            }
        }

        /// <summary>
        /// Also written by the SpanValue setter, so a value assigned directly is replaced the next
        /// time SpanValue is set to a non-zero number.
        /// </summary>
        double _StockedColourHeight;
        public double StockedColourHeight
        {
            set
            {
                SetProperty(ref _StockedColourHeight, value);
            }
            get
            {
                return _StockedColourHeight;
            }
        }

        /// <summary>
        /// Not derived from SpanValue; it keeps 0 until assigned.
        /// </summary>
        double _AvailableColorHeight;
        public double AvailableColorHeight
        {
            set
            {
                SetProperty(ref _AvailableColorHeight, value);
            }
            get
            {
                return _AvailableColorHeight;
            }
        }
        /// <summary>
        /// Written by the SpanValue setter; a direct assignment holds only until SpanValue next
        /// changes to a non-zero value.
        /// </summary>
        double _CollectionItemHeight;
        public double CollectionItemHeight
        {
            set
            {
                SetProperty(ref _CollectionItemHeight, value);
            }
            get
            {
                return _CollectionItemHeight;
            }
        }
        /// <summary>
        /// Gallery description text; nothing here derives it from galleries.
        /// </summary>
        string _GalleryDesc;
        public string GalleryDesc
        {
            set
            {
                SetProperty(ref _GalleryDesc, value);
            }
            get
            {
                return _GalleryDesc;
            }
        }

        /// <summary>
        /// Backing field for showProductinformation, a plain flag with no link to description or
        /// DescriptionVisibleState.
        /// </summary>
        bool _showProductinformation;
        /// <summary>
        /// THis is the declare of the show product information bool
        /// </summary>
        public bool showProductinformation
        {
            set
            {
                SetProperty(ref _showProductinformation, value);
            }
            get
            {
                return _showProductinformation;
            }
        }
        bool _CarouselViewVisiblity;
        /// <summary>
        /// Not derived from galleryPhotos or slides; the caller must keep it consistent with
        /// whether there are images.
        /// </summary>
        public bool CarouselViewVisiblity
        {
            set
            {
                SetProperty(ref _CarouselViewVisiblity, value);
            }
            get
            {
                return _CarouselViewVisiblity;
            }
        }
        bool _HideAvailableColorVisiblity;
        /// <summary>
        /// Counterpart of IsavailablecolorVisible, set independently.
        /// </summary>
        public bool HideAvailableColorVisiblity
        {
            set
            {
                SetProperty(ref _HideAvailableColorVisiblity, value);
            }
            get
            {
                return _HideAvailableColorVisiblity;
            }
        }
        /// <summary>
        /// This is the declare of the related products
        /// </summary>
        public List<RelatedProduct> _relatedProducts = new List<RelatedProduct>();

        /// <summary>
        /// Its public backing field can also be reassigned directly, which skips notification, as
        /// with variations and galleryPhotos.
        /// </summary>
        public List<RelatedProduct> relatedProducts
        {
            set
            {
                SetProperty(ref _relatedProducts, value);
            }
            get
            {
                return _relatedProducts;
            }

        }
        /// <summary>
        /// Public backing field, separate from variationsdatas; both must be updated if both are
        /// bound.
        /// </summary>
        public List<Variation> _variations = new List<Variation>();
        public List<Variation> variations
        {
            set
            {
                SetProperty(ref _variations, value);
            }
            get
            {
                return _variations;
            }
        }
        /// <summary>
        /// Public backing field for galleryPhotos; writing it directly leaves bound views showing
        /// the old photos.
        /// </summary>
        public List<GalleryPhoto> _galleryPhotos = new List<GalleryPhoto>();
        public List<GalleryPhoto> galleryPhotos
        {
            set
            {
                SetProperty(ref _galleryPhotos, value);
            }
            get
            {
                return _galleryPhotos;
            }
        }
        /// <summary>
        /// Starts as a new Product so bindings have an object to read; it is distinct from
        /// ProductDetails, which holds a Products value.
        /// </summary>
        Product _Product = new Product();

        public Product ProductDetail
        {
            set
            {
                SetProperty(ref _Product, value);
            }
            get
            {
                return _Product;
            }
        }
        /// <summary>
        /// Public backing field; nothing here ties DescriptionVisibleState to whether this text is
        /// empty.
        /// </summary>
        public string _description;
        public string description
        {
            set
            {
                SetProperty(ref _description, value);
            }

            get
            {
                return _description;
            }
        }
        /// <summary>
        /// Explicitly false, which is also the default for a bool.
        /// </summary>
        public bool _descriptionVisibleState = false;
        public bool DescriptionVisibleState
        {
            set
            {
                SetProperty(ref _descriptionVisibleState, value);
            }

            get
            {
                return _descriptionVisibleState;
            }
        }
        /// <summary>
        /// THis is a product banner
        /// </summary>
        public HomePageBanners _ProductBanner = new HomePageBanners();
        /// <summary>
        /// Starts as a new HomePageBanners instance, separate from the slides list.
        /// </summary>
        public HomePageBanners ProductBanner
        {
            set
            {
                SetProperty(ref _ProductBanner, value);
            }

            get
            {
                return _ProductBanner;
            }
        }
        /// <summary>
        /// Backing field for isRelatedProductsVisiblity, declared here but used by the property
        /// after slides; it is not derived from relatedProducts.
        /// </summary>
        public bool _isRelatedProductsVisiblity = false;
        /// <summary>
        /// Backing list for slides, empty until replaced.
        /// </summary>
        List<Banners> _slides = new List<Banners>();
        /// <summary>
        /// this are the slides
        /// </summary>
        public List<Banners> slides
        {
            set
            {
                SetProperty(ref _slides, value);
            }
            get
            {
                return _slides;
            }
        }
        public bool isRelatedProductsVisiblity
        {
            set
            {
                SetProperty(ref _isRelatedProductsVisiblity, value);
            }

            get
            {
                return _isRelatedProductsVisiblity;
            }
        }
        public bool _add_fav_Isvisible;
        /// <summary>
        /// add_fav_Isvisible and remove_fav_IsVisible are separate flags; nothing here keeps them
        /// opposite, so toggling a favourite means setting both.
        /// </summary>
        public bool add_fav_Isvisible
        {
            set
            {
                SetProperty(ref _add_fav_Isvisible, value);
            }
            get
            {
                return _add_fav_Isvisible;
            }

        }
        public bool _remove_fav_IsVisible;
        public bool remove_fav_IsVisible
        {
            set
            {
                SetProperty(ref _remove_fav_IsVisible, value);
            }
            get
            {
                return _remove_fav_IsVisible;
            }
        }
        bool _IsPDFVisible;
        /// <summary>
        /// Plain flag; no PDF data is held in this class.
        /// </summary>
        public bool IsPDFVisible
        {
            set
            {
                SetProperty(ref _IsPDFVisible, value);
            }
            get
            {
                return _IsPDFVisible;
            }
        }
        /// <summary>
        /// Backing list for productCategoryList, empty until replaced.
        /// </summary>
        List<ProductType> _productCategoryList = new List<ProductType>();
        /// <summary>
        /// This is the declare of the productCategoryList
        /// </summary>
        public List<ProductType> productCategoryList
        {
            set
            {
                SetProperty(ref _productCategoryList, value);
            }
            get
            {
                return _productCategoryList;
            }
        }
        /// <summary>
        /// Backing list for productSubCategoryList; it is not filtered from productCategoryList
        /// here.
        /// </summary>
        List<ProductType> _productSubCategoryList = new List<ProductType>();
        /// <summary>
        /// THis is a declare of the productSubCategoryList
        /// </summary>
        public List<ProductType> productSubCategoryList
        {
            set
            {
                SetProperty(ref _productSubCategoryList, value);
            }
            get
            {
                return _productSubCategoryList;
            }
        }
        /// <summary>
        /// The only ObservableCollection in the class, so adding or removing items updates bound
        /// views without replacing the collection; replacing it through the setter also notifies.
        /// </summary>
        ObservableCollection<ProductBO> _ProductsList = new ObservableCollection<ProductBO>();
        /// <summary>
        /// THis is declare of the product BO
        /// </summary>
        public ObservableCollection<ProductBO> ProductsList
        {
            set
            {
                SetProperty(ref _ProductsList, value);
            }
            get
            {
                return _ProductsList;
            }
        }
        /// <summary>
        /// Null until assigned, so carousel position changes reach no handler until the caller
        /// supplies one.
        /// </summary>
        ICommand _CarouselPositionChangedCommand;
        public ICommand CarouselPositionChangedCommand
        {
            set
            {
                SetProperty(ref _CarouselPositionChangedCommand, value);
            }
            get
            {
                return _CarouselPositionChangedCommand;
            }
        }



        /// <summary>
        /// IndicatorPosition, CarouselImagePosition, PreviousPosition and CurrentPosition are four
        /// separate integers that all start at 0; no code here relates them, so the carousel
        /// command must update each one it relies on.
        /// </summary>
        int _indicatorPosition;
        /// <summary>
        /// This is the declare of the indicatorPosition
        /// </summary>
        public int IndicatorPosition
        {
            set
            {
                SetProperty(ref _indicatorPosition, value);
            }
            get
            {
                return _indicatorPosition;
            }
        }
        /// <summary>
        /// Holds a Grid view instance rather than data; it is null until assigned.
        /// </summary>
        Grid _IndicatorGRID;
        /// <summary>
        /// this is the declare of the indicator grid
        /// </summary>
        public Grid IndicatorGRID
        {
            set
            {
                SetProperty(ref _IndicatorGRID, value);
            }
            get
            {
                return _IndicatorGRID;
            }
        }

        int _carouselImagePosition;
        /// <summary>
        /// Not synchronised with IndicatorPosition; both start at 0.
        /// </summary>
        public int CarouselImagePosition
        {
            set
            {
                SetProperty(ref _carouselImagePosition, value);
            }
            get
            {
                return _carouselImagePosition;
            }
        }
        int _PreviousPosition;
        /// <summary>
        /// Keeps whatever position the caller stores; this class never copies CurrentPosition into
        /// it.
        /// </summary>
        public int PreviousPosition
        {
            set
            {
                SetProperty(ref _PreviousPosition, value);
            }
            get
            {
                return _PreviousPosition;
            }
        }
        int _CurrentPosition;
        /// <summary>
        /// this are the current position
        /// </summary>
        public int CurrentPosition
        {
            set
            {
                SetProperty(ref _CurrentPosition, value);
            }
            get
            {
                return _CurrentPosition;
            }
        }

        /// <summary>
        /// Backing field for ShowVideo, not derived from VideoID being set.
        /// </summary>
        bool _showVideo;
        /// <summary>
        /// THis is a declare of the showVideo
        /// </summary>
        public bool ShowVideo
        {
            set
            {
                SetProperty(ref _showVideo, value);
            }
            get
            {
                return _showVideo;
            }
        }
        string _videoThumbnailImage;
        /// <summary>
        /// Thumbnail, header and ID for the video are set separately and start as null.
        /// </summary>
        public string VideoThumbnailImage
        {
            set
            {
                SetProperty(ref _videoThumbnailImage, value);
            }
            get
            {
                return _videoThumbnailImage;
            }
        }

        string _videoHeader;
        /// <summary>
        /// This is a declare value of the video header
        /// </summary>
        public string VideoHeader
        {
            set
            {
                SetProperty(ref _videoHeader, value);
            }
            get
            {
                return _videoHeader;
            }
        }
        string _videoID;
        /// <summary>
        /// Stored as text; no format is checked here.
        /// </summary>
        public string VideoID
        {
            set
            {
                SetProperty(ref _videoID, value);
            }
            get
            {
                return _videoID;
            }
        }
        /// <summary>
        /// Public backing fields for the image size, so direct writes skip notification; note the
        /// hight spelling in the property name too.
        /// </summary>
        public double _Product_Image_hight;
        public double _Product_Image_Width;
        /// <summary>
        /// Orientation flag; nothing here recomputes the image width or height when it changes.
        /// </summary>
        bool _landscape;
        public bool landscape
        {
            set
            {
                SetProperty(ref _landscape, value);
            }
            get
            {
                return _landscape;
            }
        }
        /// <summary>
        /// This is a product height and image width
        /// </summary>
        public double Product_Image_Width
        {
            set
            {
                SetProperty(ref _Product_Image_Width, value);
            }
            get
            {
                return _Product_Image_Width;
            }
        }
        /// <summary>
        /// Set only from outside; it keeps 0 until assigned, like Product_Image_Width.
        /// </summary>
        public double Product_Image_hight
        {
            set
            {
                SetProperty(ref _Product_Image_hight, value);
            }
            get
            {
                return _Product_Image_hight;
            }
        }
        /// <summary>
        /// This is the constructor reference for ProductPage model
        /// </summary>
        public ProductsModel()
        {
        }
    }
}
