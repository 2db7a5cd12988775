/*
 * Holds the bindable state for a product finder results screen: a products tab and a gallery tab
 * with their colors and commands, grouped results plus a "view more" list for one category,
 * no-result text and visibility flags, and two column counts whose setters derive item heights
 * from the screen width and CollectionViewMargin. Every setter passes its value to SetProperty
 * from BaseModel. Both height formulas read CollectionViewMargin at the moment a span is set, so
 * the margin must be assigned before ResultviewSpanValue or SpanValue; otherwise the height is
 * computed from the old margin, and later margin changes do not recompute it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DorraLio.BO;
using DorraLio.Common;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace DorraLio.Models
{
    public class FinderResultsModel : BaseModel
    {
        public Color _ProductsTabBgColor, _ProductsTabTextColor;
        public ICommand _ProductCommand;

        public Xamarin.Forms.Color _GalleryTabBgColor;
        public ICommand _GalleryCommand;
        public Xamarin.Forms.Color _GalleryTabtextColor;
        public string _noresulttext;
        public bool _searchnoresultVisiblity, _HideProdFinder, _isTabEnabled;

        /// <summary>
        /// Both spans start from initializers (2 and 3), which skip the setters, so
        /// ResultViewItemHeight and CollectionItemHeight stay 0 until each span is assigned.
        /// </summary>
        private int _ResultviewSpanValue = 2;
        private int _spanValue = 3;
        public int _showCount;
        public double _tabviewHeight;
        private double _ResultViewItemHeight;
        private double _CollectionItemHeight;
        private Thickness _CollectionViewMargin;

        public Thickness CollectionViewMargin
        {
            get { return _CollectionViewMargin; }
            set { SetProperty(ref _CollectionViewMargin, value); }
        }
        public int ResultviewSpanValue
        {
            get { return _ResultviewSpanValue; }
            set
            {
                SetProperty(ref _ResultviewSpanValue, value);

                // Skips zero, which would divide the double width by zero and give an infinite
                // height; the previous height is kept.
                if (value != 0)
                {


                    // Converts the screen width to device-independent units, removes both
                    // horizontal margins, splits the rest per column and adds 50; 1080 px at
                    // density 3 is 360, so with margins of 10 and 10 and a span of 2, (360 - 20) /
                    // 2 + 50 = 220.
                    ResultViewItemHeight =
           (((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) -
            (CollectionViewMargin.Right + CollectionViewMargin.Left)) / value) + 50;
                }
            }
        }
        public double ResultViewItemHeight
        {
            get
            {
                return _ResultViewItemHeight;
            }
            set
            {
                SetProperty(ref _ResultViewItemHeight, value);
            }
        }
        public int SpanValue
        {
            get { return _spanValue; }
            set
            {
                SetProperty(ref _spanValue, value);

                // Same zero guard as ResultviewSpanValue, for the same reason.
                if (value != 0)
                {


                    // Takes off 8 more units beside the margins, which the result view formula
                    // does not; for a width of 360, margins of 10 each and a span of 3, (360 - 28)
                    // / 3 + 50 ≈ 160.7.
                    CollectionItemHeight =
           (((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) -
            (CollectionViewMargin.Right + CollectionViewMargin.Left+8)) / value) + 50;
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
        public double tabviewHeight
        {
            get
            {
                return _tabviewHeight;
            }
            set
            {
                SetProperty(ref _tabviewHeight, value);
            }
        }
        public bool HideProdFinder
        {
            get
            {
                return _HideProdFinder;
            }
            set
            {
                SetProperty(ref _HideProdFinder, value);
            }
        }
        public bool isTabEnabled
        {
            get
            {
                return _isTabEnabled;
            }
            set
            {
                SetProperty(ref _isTabEnabled, value);
            }
        }
        public string noresulttext
        {
            get
            {
                return _noresulttext;
            }
            set
            {
                SetProperty(ref _noresulttext, value);
            }
        }
        public bool searchnoresultVisiblity
        {
            get
            {
                return _searchnoresultVisiblity;
            }
            set
            {
                SetProperty(ref _searchnoresultVisiblity, value);
            }
        }
        public int showCount
        {
            get
            {
                return _showCount;
            }
            set
            {
                SetProperty(ref _showCount, value);
            }
        }
        /// <summary>
        /// The model only stores this command and GalleryCommand; nothing here executes them or
        /// chooses between the tabs.
        /// </summary>
        public ICommand ProductCommand
        {
            get
            {
                return _ProductCommand;
            }
            set
            {
                SetProperty(ref _ProductCommand, value);
            }
        }
        public ICommand GalleryCommand
        {
            get
            {
                return _GalleryCommand;
            }
            set
            {
                SetProperty(ref _GalleryCommand, value);
            }
        }

        /// <summary>
        /// The tab colors are plain stored values; switching which tab looks selected means setting
        /// all four colors, since none is derived from another.
        /// </summary>
        public Xamarin.Forms.Color ProductsTabBgColor
        {
            get
            {
                return _ProductsTabBgColor;
            }
            set
            {
                SetProperty(ref _ProductsTabBgColor, value);
            }
        }

        public Color ProductsTabTextColor
        {
            get
            {
                return _ProductsTabTextColor;
            }
            set
            {
                SetProperty(ref _ProductsTabTextColor, value);
            }
        }

        public Xamarin.Forms.Color GalleryTabBgColor
        {
            get
            {
                return _GalleryTabBgColor;
            }
            set
            {
                SetProperty(ref _GalleryTabBgColor, value);
            }
        }

        public Color GalleryTabtextColor
        {
            get
            {
                return _GalleryTabtextColor;
            }
            set
            {
                SetProperty(ref _GalleryTabtextColor, value);
            }
        }

        /// <summary>
        /// Stored but never exposed through a property in this class.
        /// </summary>
        private ICommand _ClearSearchHistoryCommand;

        private ICommand _CloseCommand;
        private string _ViewMoreCategoryName;
        private bool _ShowMoreResults;
        private bool _ShowProductFinderEmptyView;

        /// <summary>
        /// These result lists are plain Lists that start null, so views see no items until a list
        /// is assigned, and an item added in place raises no collection-change event; replace the
        /// whole list through the property instead.
        /// </summary>
        private List<ProductFinderResultsBO> _ViewMoreItemsCollection;

        /// <summary>
        /// Holds the results in groups; ViewMoreItemsCollection holds a flat list that goes with
        /// ViewMoreCategoryName, and nothing here keeps the two in step.
        /// </summary>
        private List<GroupedProductFinderResults> _ResultsCollection;

        public List<GroupedProductFinderResults> ResultsCollection
        {
            get
            {
                return _ResultsCollection;
            }
            set
            {
                SetProperty(ref _ResultsCollection, value);
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                return _CloseCommand;
            }
            set
            {
                SetProperty(ref _CloseCommand, value);
            }
        }
        public List<ProductFinderResultsBO> ViewMoreItemsCollection
        {
            get
            {
                return _ViewMoreItemsCollection;
            }
            set
            {
                SetProperty(ref _ViewMoreItemsCollection, value);
            }
        }


        public string ViewMoreCategoryName
        {
            get
            {
                return _ViewMoreCategoryName;
            }
            set
            {
                SetProperty(ref _ViewMoreCategoryName, value);
            }
        }


        public bool ShowMoreResults
        {
            get
            {
                return _ShowMoreResults;
            }
            set
            {
                SetProperty(ref _ShowMoreResults, value);
            }
        }

        /// <summary>
        /// Set separately from searchnoresultVisiblity and ShowMoreResults; no code here derives
        /// one flag from another or from the lists being empty.
        /// </summary>
        public bool ShowProductFinderEmptyView
        {
            get
            {
                return _ShowProductFinderEmptyView;
            }
            set
            {
                SetProperty(ref _ShowProductFinderEmptyView, value);
            }
        }
    }
}
