/*
 * Builds a product results page either from seven filter strings or from a search key with a
 * gallery flag, creating and binding a view model that every handler here then shares. On each
 * appearance it applies iOS safe-area insets and refreshes each result's favourite flag from local
 * storage. When the page size changes, it sets column counts on the view model by device idiom and
 * orientation. Back presses go to the view model, and tapping the finder control opens the filter
 * page. Exceptions in constructors and handlers are logged and not rethrown.
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class ProductFinderResults : ContentPage
    {
        /// <summary>
        /// Last allocated size, starting at 0 so the first real allocation always passes the change
        /// check in OnSizeAllocated.
        /// </summary>
        double width = 0;
        double height = 0;
        ProductFinderResultsViewModel CurrentViewModel;
        public ProductFinderResults(string selectedColors, string selectedFinishes, string selectedProductTypes, string selectedRecommendedUses, string selectedSlabThickness, string selectedTileSizes, string selectedTileShapes)
        {
            try
            {
                InitializeComponent();
                CurrentViewModel = new ProductFinderResultsViewModel(Navigation, selectedColors, selectedFinishes, selectedProductTypes, selectedRecommendedUses, selectedSlabThickness, selectedTileSizes, selectedTileShapes);
                BindingContext = CurrentViewModel;
                // Filter-based results collapse the tab view to zero height and hide the finder
                // control.
                Tabview.HeightRequest = 0;
                Productfinder.IsVisible = false;
                // Android measures every item, which allows rows of different heights; other
                // platforms measure only the first item and reuse its size.
                if (Device.RuntimePlatform == Device.Android)
                {
                    OverAllResultView.ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems;
                }
                else
                {
                    OverAllResultView.ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // The top inset sizes the background strip behind the status area, and the bottom
                // inset becomes page padding so content stays above the home indicator.
                bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
            }
            if (CurrentViewModel != null && CurrentViewModel.SearchResults != null)
            {
                // Each result's favourite state is read again on every appearance, so changes made
                // on another page show when the user returns; a new TableCreation is created for
                // each item.
                CurrentViewModel.SearchResults.ForEach(x => { x.IsFavourite = new TableCreation().CheckFavBO(x.id); });
            }
        }

        public ProductFinderResults(string key, bool IsGalleryKeyword)
        {
            try
            {
                InitializeComponent();
                // Keyword searches show the tab bar at a fixed 44-unit height, unlike the filter
                // constructor.
                Tabs.IsVisible = true;
                Tabs.HeightRequest = 44;
                CurrentViewModel = new ProductFinderResultsViewModel(Navigation, key, IsGalleryKeyword);
                BindingContext = CurrentViewModel;
                if (Device.RuntimePlatform == Device.Android)
                {
                    OverAllResultView.ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems;
                }
                else
                {
                    OverAllResultView.ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // Size allocation can fire repeatedly with the same values; for example, a second
                // 768x1024 call after a first 768x1024 call is skipped.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;

                    // Phones always get three columns and two result columns, whatever the
                    // orientation.
                    if (Device.Idiom == TargetIdiom.Phone)
                    {
                        if (CurrentViewModel != null)
                        {
                            CurrentViewModel.showCount = 3;
                            CurrentViewModel.SpanValue = 3;
                            CurrentViewModel.ResultviewSpanValue = 2;
                        }
                    }
                    else
                    {
                        // On larger devices orientation decides the span: 1024x768 gives four
                        // columns, and 768x1024 gives three.
                        if (width > height)
                        {
                            if (CurrentViewModel != null)
                            {
                                CurrentViewModel.showCount = 4;
                                CurrentViewModel.SpanValue = 4;
                                // Assigning an empty list and then the saved list gives the
                                // property two distinct values, so a setter that notifies only on
                                // change still fires although the final contents are unchanged.
                                List<GroupedProductFinderResults> groupedResults = CurrentViewModel.ResultsCollection;
                                CurrentViewModel.ResultsCollection = new List<GroupedProductFinderResults>();
                                CurrentViewModel.ResultsCollection = groupedResults;
                                CurrentViewModel.ResultviewSpanValue = 4;
                                List<ProductFinderResultsBO> viewMoreItems = CurrentViewModel.ViewMoreItemsCollection;
                                CurrentViewModel.ViewMoreItemsCollection = new List<ProductFinderResultsBO>();
                                CurrentViewModel.ViewMoreItemsCollection = viewMoreItems;
                            }
                        }
                        else
                        {
                            if (CurrentViewModel != null)
                            {
                                CurrentViewModel.showCount = 3;
                                CurrentViewModel.SpanValue = 3;
                                List<GroupedProductFinderResults> groupedResults = CurrentViewModel.ResultsCollection;
                                CurrentViewModel.ResultsCollection = new List<GroupedProductFinderResults>();
                                CurrentViewModel.ResultsCollection = groupedResults;
                                CurrentViewModel.ResultviewSpanValue = 3;
                                List<ProductFinderResultsBO> viewMoreItems = CurrentViewModel.ViewMoreItemsCollection;
                                CurrentViewModel.ViewMoreItemsCollection = new List<ProductFinderResultsBO>();
                                CurrentViewModel.ViewMoreItemsCollection = viewMoreItems;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // GoBack on the view model decides where navigation goes.
                CurrentViewModel.GoBack();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            // Returning true always consumes the hardware back press, so the platform's default
            // pop never runs here.
            return true;
        }

        private void ProductFinder_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Each tap pushes a new filter page onto the stack; the push is not awaited.
                Navigation.PushAsync(new ProductFinderFilterPage());
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
