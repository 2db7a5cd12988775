/*
 * Runs a search screen that switches between two lists: recent keywords while the search box is
 * blank and predictive results while it holds text. The view model in searchViewModel is also the
 * page's BindingContext, so the handlers and the XAML bindings share its state. Submitting a
 * search or tapping a suggestion saves a keyword through TableCreation and pushes a results or
 * detail page. Tapping a recent keyword navigates without saving it again. Every handler except
 * OnAppearing logs exceptions through ExceptionHandling.writeExceptionData instead of letting them
 * escape.
 */
using System;
using System.Linq;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor; the handlers call its methods and read IsProductTabVisible
        /// from it.
        /// </summary>
        SearchViewModel searchViewModel;
        public SearchPage()
        {
            try
            {
                InitializeComponent();
                // On iOS the top safe-area inset sizes a background element and the bottom inset
                // becomes page padding, both taken from HomePage.safeAreaInset.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
                BindingContext = searchViewModel = new SearchViewModel();
                // A constructor can't await, so this first predictive load runs without being
                // awaited, using empty text and true.
                searchViewModel.getPredictiveSearchResult(string.Empty, true);

                // The page opens in the recent-search state, with the predictive list hidden.
                PredictiveSearchResultListView.IsVisible = false;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }
        /// <summary>
        /// This is an async void event handler, so the awaited load finishes before the lists are
        /// swapped. Exceptions from the load are caught and logged below.
        /// </summary>
        public async void scrProductSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Non-blank text is sent lowercased. For example, typing "Tile" requests "tile",
                // then hides the recent list and shows the predictive one.
                if (!string.IsNullOrWhiteSpace(scrProductSearch.Text) && scrProductSearch.Text.Length>0)
                {
                    searchViewModel.searchkeywordVisiblity = false;
                    await searchViewModel.getPredictiveSearchResult(scrProductSearch.Text.ToLower(), false);
                    RecentSearchItemsListView.IsVisible = false;
                    PredictiveSearchResultListView.IsVisible = true;
                }
                else
                {
                        // Blank or whitespace-only text reloads the recent keywords and hides the
                        // predictive list.
                        searchViewModel.getRecentSearchKeyWord();
                    PredictiveSearchResultListView.IsVisible = false;
                }

                // For blank text the recent list is made visible again, because typing may have
                // hidden it.
                if (string.IsNullOrWhiteSpace(scrProductSearch.Text))
                {
                    searchViewModel.getRecentSearchKeyWord();
                    RecentSearchItemsListView.IsVisible = true;
                    PredictiveSearchResultListView.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Only non-blank text is saved, and it is stored exactly as typed, not lowercased.
        /// </summary>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(scrProductSearch.Text))
                {
                    RecentSearchBO recentSearch = new RecentSearchBO();
                    recentSearch.Search_Keyword = scrProductSearch.Text;
                    TableCreation table = new TableCreation();
                    table.DB_storeSearchKeyWord(recentSearch);
                    // The product-tab flag is passed on from the view model, so the results page
                    // can match this page's tab state.
                    Navigation.PushAsync(new ProductFinderResults(scrProductSearch.Text, searchViewModel.IsProductTabVisible));
                }
            }
            catch (Exception ex)
            {
               
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// The sender is the tapped Grid, and its BindingContext must be a ProductFinderResultsBO.
        /// Any other type throws InvalidCastException, which is caught and logged.
        /// </summary>
        void PredictiveSearchListItemsSelectedEvent(System.Object sender, System.EventArgs e)

        {
            try
            {
                var grid = sender as Grid;
                if (grid != null)
                {
                    ProductFinderResultsBO productFinder = (ProductFinderResultsBO)grid.BindingContext;
                    // Items without an id are ignored. For items with an id, the displayName is
                    // saved as the recent keyword, not the id.
                    if (!string.IsNullOrWhiteSpace(productFinder.id))
                    {
                        RecentSearchBO recentSearch = new RecentSearchBO();
                        recentSearch.Search_Keyword = productFinder.displayName;
                        TableCreation table = new TableCreation();
                        table.DB_storeSearchKeyWord(recentSearch);
                        // Products open a product detail page. Items whose url contains
                        // "gallery/browse-by-material" open the gallery with true and the category
                        // name. Everything else opens the gallery with the id only.
                        if (productFinder.isProduct == true)
                        {
                            Navigation.PushAsync(new ProductDetailPage(productFinder.id));
                        }
                        else if (productFinder.url.Contains("gallery/browse-by-material"))
                        {
                            Navigation.PushAsync(new GalleryDetailsPage(productFinder.id, true, productFinder.categoryName));
                        }
                        else
                        {
                            Navigation.PushAsync(new GalleryDetailsPage(productFinder.id));
                        }
                      
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// A recent keyword is already stored, so a tap only navigates, and it always passes true
        /// for the product tab.
        /// </summary>
        void RecentSearchListItemsSelectedEvent(System.Object sender, System.EventArgs e)
        {
            try
            {
                var stackLayout = sender as StackLayout;
                if (stackLayout != null)
                {
                    RecentSearchBO recentSearch = (RecentSearchBO)stackLayout.BindingContext;
                    if (!string.IsNullOrWhiteSpace(recentSearch.Search_Keyword))
                    {
                       
                        Navigation.PushAsync(new ProductFinderResults(recentSearch.Search_Keyword, true));
                    }
                }
            }
            catch(Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            }
        void CancelTappedEvent(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Pops this page and returns to the previous one.
                Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        void ProductFinder_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Opens the filter page without saving any keyword.
                Navigation.PushAsync(new ProductFinderFilterPage());
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Here the tapped Grid's BindingContext is a plain string suggestion, not a results
        /// object.
        /// </summary>
        void PredictiveSearchListResultSelectedEvent(System.Object sender, System.EventArgs e)

        {
            try
            {
                var grid = sender as Grid;
                if (grid != null)
                {
                    string selectedItem =(string) grid.BindingContext;
                    //Store searchText in local db
                    RecentSearchBO recentSearch = new RecentSearchBO();
                    recentSearch.Search_Keyword = selectedItem;
                    TableCreation table = new TableCreation();
                    table.DB_storeSearchKeyWord(recentSearch);
                    // The suggestion is saved before this check, and navigation with true happens
                    // only when the text is non-blank.
                    if (!string.IsNullOrWhiteSpace(selectedItem))
                    {
                        Navigation.PushAsync(new ProductFinderResults(selectedItem, true));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
}
}
