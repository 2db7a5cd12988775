/*
 * Holds the search screen's state: which of the products and gallery tabs is active and the tab
 * colours, the keyword results with a no-result message, the recent searches with their clear
 * command, and the predictive suggestions for the typed text. All properties store through
 * SetProperty, and the three collections start empty rather than null.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using DorraLio.BO;
using DorraLio.Common;
using Xamarin.Forms;

namespace DorraLio.Models
{
    public class SearchModel : BaseModel
    {
        // products / gallery tabs
        private bool _IsProductTabVisible;
        /// <summary>
        /// The four tab colours are set separately and are not derived from IsProductTabVisible, so
        /// switching tabs means updating the flag and all four colours.
        /// </summary>
        private Color _GalleryTabBgColor, _GalleryTabtextColor;
        private Color _ProductsTabBgColor, _ProductsTabTextColor;

        // keyword results
        private ObservableCollection<ProductFinderResultsBO> _SearchBOsList = new ObservableCollection<ProductFinderResultsBO>();
        /// <summary>
        /// The no-result visibility and text are not tied to SearchBOsList being empty; they change
        /// only when they are assigned.
        /// </summary>
        private bool _searchnoresultVisiblity;
        private string _noresulttext;

        // recent searches (local db)
        private ICommand _ClearSearchHistoryCommand;
        private ObservableCollection<RecentSearchBO> _recentSearchBOsList = new ObservableCollection<RecentSearchBO>();
        /// <summary>
        /// searchkeywordVisiblity and IsRecentSearchListviewVisible are independent bools, and
        /// neither follows the count of recentSearchBOsList.
        /// </summary>
        private bool _searchkeywordVisiblity;
        private bool _IsRecentSearchListviewVisible;

        // predictive suggestions
        private ObservableCollection<string> _SearchTextList = new ObservableCollection<string>();
        /// <summary>
        /// SearchText is kept apart from the suggestions: assigning it does not rebuild
        /// SearchTextList within the model.
        /// </summary>
        private string _SearchText;

        public bool IsProductTabVisible { get => _IsProductTabVisible; set => SetProperty(ref _IsProductTabVisible, value); }
        public Color GalleryTabBgColor { get => _GalleryTabBgColor; set => SetProperty(ref _GalleryTabBgColor, value); }
        public Color GalleryTabtextColor { get => _GalleryTabtextColor; set => SetProperty(ref _GalleryTabtextColor, value); }
        public Color ProductsTabBgColor { get => _ProductsTabBgColor; set => SetProperty(ref _ProductsTabBgColor, value); }
        public Color ProductsTabTextColor { get => _ProductsTabTextColor; set => SetProperty(ref _ProductsTabTextColor, value); }

        public ObservableCollection<ProductFinderResultsBO> SearchBOsList { get => _SearchBOsList; set => SetProperty(ref _SearchBOsList, value); }
        public bool searchnoresultVisiblity { get => _searchnoresultVisiblity; set => SetProperty(ref _searchnoresultVisiblity, value); }
        public string noresulttext { get => _noresulttext; set => SetProperty(ref _noresulttext, value); }

        public ICommand ClearSearchHistoryCommand { get => _ClearSearchHistoryCommand; set => SetProperty(ref _ClearSearchHistoryCommand, value); }
        public ObservableCollection<RecentSearchBO> recentSearchBOsList { get => _recentSearchBOsList; set => SetProperty(ref _recentSearchBOsList, value); }
        public bool searchkeywordVisiblity { get => _searchkeywordVisiblity; set => SetProperty(ref _searchkeywordVisiblity, value); }
        public bool IsRecentSearchListviewVisible { get => _IsRecentSearchListviewVisible; set => SetProperty(ref _IsRecentSearchListviewVisible, value); }

        public ObservableCollection<string> SearchTextList { get => _SearchTextList; set => SetProperty(ref _SearchTextList, value); }
        public string SearchText { get => _SearchText; set => SetProperty(ref _SearchText, value); }
    }
}
