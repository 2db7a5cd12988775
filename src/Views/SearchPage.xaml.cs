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
        SearchViewModel searchViewModel;
        public SearchPage()
        {
            try
            {
                InitializeComponent();
                if (Device.RuntimePlatform == Device.iOS)
                {
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
                BindingContext = searchViewModel = new SearchViewModel();
                searchViewModel.getPredictiveSearchResult(string.Empty, true);

                PredectiveSearchResultListView.IsVisible = false;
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
        public async void scrProductSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(scrProductSearch.Text) && scrProductSearch.Text.Length>0)
                {
                    searchViewModel.searchkeywordVisiblity = false;
                    await searchViewModel.getPredictiveSearchResult(scrProductSearch.Text.ToLower(), false);
                    RecentSearchItemsListView.IsVisible = false;
                    PredectiveSearchResultListView.IsVisible = true;
                }
                else
                {
                        searchViewModel.getRecentSearchKeyWord();
                    PredectiveSearchResultListView.IsVisible = false;
                }

                if (string.IsNullOrWhiteSpace(scrProductSearch.Text))
                {
                    searchViewModel.getRecentSearchKeyWord();
                    RecentSearchItemsListView.IsVisible = true;
                    PredectiveSearchResultListView.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(scrProductSearch.Text))
                {
                    RecentSearchBO objData = new RecentSearchBO();
                    objData.Search_Keyword = scrProductSearch.Text;
                    TableCreation table = new TableCreation();
                    table.DB_storeSearchKeyWord(objData);
                    Navigation.PushAsync(new ProductFinderResults(scrProductSearch.Text, searchViewModel.IsProductTabVisible));
                }
            }
            catch (Exception ex)
            {
               
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        void PredictiveSearchListItemsSelectedEvent(System.Object sender, System.EventArgs e)

        {
            try
            {
                var grid = sender as Grid;
                if (grid != null)
                {
                    Object seletedItem = (Object)grid.BindingContext;
                    ProductFinderResultsBO productFinder = (ProductFinderResultsBO)seletedItem;
                    if (!string.IsNullOrWhiteSpace(productFinder.id))
                    {
                        RecentSearchBO objData = new RecentSearchBO();
                        objData.Search_Keyword = productFinder.displayName;
                        TableCreation table = new TableCreation();
                        table.DB_storeSearchKeyWord(objData);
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
        void RecentSearchListItemsSelectedEvent(System.Object sender, System.EventArgs e)
        {
            try
            {
                var stackLayout = sender as StackLayout;
                if (stackLayout != null)
                {
                    Object seletedItem = (Object)stackLayout.BindingContext;
                    RecentSearchBO productFinder = (RecentSearchBO)seletedItem;
                    if (!string.IsNullOrWhiteSpace(productFinder.Search_Keyword))
                    {
                       
                        Navigation.PushAsync(new ProductFinderResults(productFinder.Search_Keyword, true));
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
                Navigation.PushAsync(new ProductFinderFilterPage());
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        void PredictiveSearchListResultSelectedEvent(System.Object sender, System.EventArgs e)

        {
            try
            {
                var grid = sender as Grid;
                if (grid != null)
                {
                    string seletedItem =(string) grid.BindingContext;
                    //Store searchText in local db
                    RecentSearchBO objData = new RecentSearchBO();
                    objData.Search_Keyword = seletedItem;
                    TableCreation table = new TableCreation();
                    table.DB_storeSearchKeyWord(objData);
                    if (!string.IsNullOrWhiteSpace(seletedItem))
                    {
                        Navigation.PushAsync(new ProductFinderResults(seletedItem, true));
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
