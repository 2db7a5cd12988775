/*
 * Loads and shows a list of tile products for a search or category chosen elsewhere in the app,
 * and handles taps on the list and on the page's close, product-finder and search controls. Every
 * input comes from the shared GlobalVar.GetInstance object, mainly ProductListOptions and
 * FindTilesOptions. The tap handlers write their choices back into that object before navigating,
 * so the next page reads them from there. Load_ProductListData runs from the constructor: it picks
 * one of several repository queries, fills in missing image URLs with extra tile lookups, sorts
 * the result by a preference-dependent key and binds it to ProductsListView. GetPageTitle supplies
 * the fallback heading, and Load_GetFindTileDetailsAsync prepares find-tile options for a chosen
 * product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DorraLio.StoredProcedureClasses;
using DorraLio.Repositories;
using DorraLio.Models;
using DorraLio.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using DorraLio.Popups;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using FFImageLoading.Forms;
using DorraLio.CustomControl;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListPage : ContentPage
    {
        /// <summary>
        /// View model created in the constructor and also used as the page's binding context.
        /// </summary>
        private ProductsListViewModel vm;
        public bool boolFooterSpaceAvailable = false;

        public ProductListPage()
        {
            InitializeComponent();

            // The same new view model instance is stored in vm and set as BindingContext, so
            // bindings and code-behind share it.
            this.BindingContext = vm = new ProductsListViewModel();
            boolFooterSpaceAvailable = false;
            // Load_ProductListData is async void and is not awaited, so the constructor returns
            // before the list arrives and the list fills in later.
            Load_ProductListData();
            On<iOS>().SetUseSafeArea(true);


        }



        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The overlay shows only when another part of the app has set isToShowLoading.
            // Clearing the flag at once means a later return to this page does not show it again
            // unless the flag is set anew.
            if (GlobalVar.GetInstance.isToShowLoading)
            {
                busyIndicator.Show();
                BusyIndicator2.IsBusy = true;
                GlobalVar.GetInstance.isToShowLoading = false;
                // ScanningTimer is not awaited, so OnAppearing returns immediately and the hide
                // happens about three seconds later.
                ScanningTimer();
            }
        }

        /// <summary>
        /// Hides both busy indicators after a fixed three-second wait, whatever the state of any
        /// loading. Because the await resumes on the captured UI context, the Hide call and the
        /// IsBusy write run on the UI thread.
        /// </summary>
        async void ScanningTimer()
        {
            await Task.Delay(3000);
            busyIndicator.Hide();
            BusyIndicator2.IsBusy = false;
        }


        ProductsListItemCellView ProductsListItemView = new ProductsListItemCellView();
        CateogryListItemCellView CateogryListItemView = new CateogryListItemCellView();

        /// <summary>
        /// Builds the product list from the options in GlobalVar.GetInstance. It chooses one of
        /// four sources in order: category/subfamily products, accent color matches, category-tag
        /// products, or feature/roundup products. If none of these conditions holds, the list stays
        /// empty. Missing image URLs are patched from per-tile lookups, the result is sorted and
        /// bound, and some categories get a different layout and heading. Because it is async void,
        /// callers cannot await it or see its exceptions.
        /// </summary>
        public async void Load_ProductListData()
        {

            if (BusyIndicator != null)
            {
                busyIndicator.Show();
                BusyIndicator2.IsBusy = true;
            }

            // Clears the old items so the previous results do not stay visible while the new
            // queries run.
            ProductsListView.ItemsSource = null;

            // For example, ProductsList "Search" with SearchedName "oak" gives "Search Results".
            // Any other ProductsList with SearchedName "oak" gives "oak". A null or empty
            // SearchedName falls back to GetPageTitle. A null SearchedName passes the first test,
            // because null differs from "".
            lbl_Title.Text = (GlobalVar.GetInstance.ProductsList == "Search" && GlobalVar.GetInstance.ProductListOptions.SearchedName != "") ? "Search Results" :     (GlobalVar.GetInstance.ProductListOptions.SearchedName != null && GlobalVar.GetInstance.ProductListOptions.SearchedName != "" ? GlobalVar.GetInstance.ProductListOptions.SearchedName : GetPageTitle());

            Category_Details_Stack.IsVisible = false;

            //if non color search 
            String searchTagOldValue = null;
            // Only tags containing "color" set searchTagOldValue. For example, "colorGroutUI"
            // becomes "grout", and any other color tag passes through unchanged. Tags without
            // "color" leave it null, and that null is what the accent lookup and later tile
            // lookups receive.
            if (!string.IsNullOrEmpty(GlobalVar.GetInstance.FindTilesOptions.SearchTag))
            {
                if (GlobalVar.GetInstance.FindTilesOptions.SearchTag.Contains("color"))
                {
                    searchTagOldValue = GlobalVar.GetInstance.FindTilesOptions.SearchTag;
                    if (searchTagOldValue == "colorFieldUI") searchTagOldValue = "field";
                    if (searchTagOldValue == "colorGroutUI") searchTagOldValue = "grout";
                    if (searchTagOldValue == "colorAccentUI") searchTagOldValue = "accent";
                    if (searchTagOldValue == "colorRailUI") searchTagOldValue = "rail";
                }
            }
            
            // Computed on every load, before the branch is chosen. Its matchedTilesList decides
            // whether the accent branch runs.
            AccentDistinctLayout.AllColorMatchTiles allColorMatchedTiles = new DorraLioClasses.AccentDistinctLayout().GetAccentColorsList(GlobalVar.GetInstance.ProductListOptions.Category_ii, GlobalVar.GetInstance.ProductListOptions.Subfamily_ii, GlobalVar.GetInstance.ProductListOptions.Tile_ii, searchTagOldValue, GlobalVar.GetInstance.ProductListOptions.HalfColorID1, GlobalVar.GetInstance.ProductListOptions.HalfColorID2, GlobalVar.GetInstance.ProductListOptions.DesignRatio, GlobalVar.GetInstance.ProductListOptions.TagId);

            var list = new List<ProductsListView>();

            // Category/subfamily branch: both ids must be nonzero and TagId must be 0 or -1.
            // Because of this, the tag and feature branches below run only when the category or
            // subfamily id is zero.
            if (GlobalVar.GetInstance.ProductListOptions.Category_ii != 0 && GlobalVar.GetInstance.ProductListOptions.Subfamily_ii != 0 && (GlobalVar.GetInstance.ProductListOptions.TagId == 0 || GlobalVar.GetInstance.ProductListOptions.TagId == -1))
            {
                var productsListRepo = ProductsListRepository.Instance;

                list = await productsListRepo.GetProductsListAsyncExtended(GlobalVar.GetInstance.ProductListOptions.Category_ii, GlobalVar.GetInstance.ProductListOptions.Subfamily_ii, GlobalVar.GetInstance.FindTilesOptions.SearchTag);

                String searchTag = GlobalVar.GetInstance.FindTilesOptions.SearchTag;
                //If Half & Half Design            
                if (searchTag.Contains("design"))
                {
                    var leftTileORM = FindTileByIdRepository.Instance;
                    // Both half-and-half lookups use the "Field" kind and take the first row or
                    // null.
                    var leftColorTile = (await leftTileORM.GetFindTileByIdAsync(GlobalVar.GetInstance.ProductListOptions.Category_ii, GlobalVar.GetInstance.ProductListOptions.Subfamily_ii, GlobalVar.GetInstance.ProductListOptions.HalfColorID1.ToString(), "Field")).FirstOrDefault();

                    var rightTileORM = FindTileByIdRepository.Instance;
                    var rightColorTile = (await rightTileORM.GetFindTileByIdAsync(GlobalVar.GetInstance.ProductListOptions.Category_ii, GlobalVar.GetInstance.ProductListOptions.Subfamily_ii, GlobalVar.GetInstance.ProductListOptions.HalfColorID2.ToString(), "Field")).FirstOrDefault();

                    // Group images and tile images are filled only where they are null, and only
                    // from the pipe-split ColorImageURL of the looked-up tiles. For example,
                    // "a.png|b.png" yields "a.png" from the left tile (used when HalfColorID1 is
                    // nonzero) and "b.png" from the right tile otherwise.
                    foreach (var designs in list)
                    {
                        foreach (var tiles in designs.Data)
                        {
                            if (designs.SingleImageURL == null)
                            {
                                if (GlobalVar.GetInstance.ProductListOptions.HalfColorID1 != 0)
                                {
                                    designs.SingleImageURL = leftColorTile.ColorImageURL.Split('|')[0];
                                }
                                else
                                {
                                    tiles.SingleImageURL = rightColorTile.ColorImageURL.Split('|')[1];
                                }
                            }
                            if (tiles.SingleImageURL == null)
                            {
                                if (GlobalVar.GetInstance.ProductListOptions.HalfColorID1 != 0)
                                {
                                    tiles.SingleImageURL = leftColorTile.ColorImageURL.Split('|')[0];
                                }
                                else
                                {
                                    tiles.SingleImageURL = rightColorTile.ColorImageURL.Split('|')[1];
                                }
                            }
                        }
                    }
                }


                // Looks up each list item's own tile with the mapped color kind. An image is
                // replaced only when it is null or holds the text "null" in any letter case, and
                // only when the lookup returned a ColorImageURL.
                if (searchTag.Contains("color"))
                {



                    foreach (var tiles in list)
                    {
                        var ORM = FindTileByIdRepository.Instance;
                        // One awaited query runs per list item, so load time grows with the length
                        // of the list.
                        var colorTile = (await ORM.GetFindTileByIdAsync(GlobalVar.GetInstance.ProductListOptions.Category_ii, GlobalVar.GetInstance.ProductListOptions.Subfamily_ii, tiles.Tile_ii.ToString(), searchTagOldValue)).FirstOrDefault();
                        if (tiles.SingleImageURL == null)
                        {
                            if (colorTile?.ColorImageURL != null)
                            {
                                tiles.SingleImageURL = colorTile.ColorImageURL;
                            }
                        }
                        else
                        if (tiles.SingleImageURL.ToLower() == "null")
                        {
                            if (colorTile?.ColorImageURL != null)
                            {
                                tiles.SingleImageURL = colorTile.ColorImageURL;
                            }
                        }
                    }
                }
            }
            else
            if (allColorMatchedTiles.matchedTilesList.Count > 0)
            {
                foreach (var tiles in allColorMatchedTiles.matchedTilesList)
                {
                    var ORM = FindTileByIdRepository.Instance;

                    string searchingColorString = searchTagOldValue;
                    // With the product finder on, field and grout searches look tiles up as
                    // "accent". For example, "grout" becomes "accent", while "rail" and "accent"
                    // stay as they are.
                    if (GlobalVar.GetInstance.FindTilesOptions.IsProductFinderKeyOn == true && (searchTagOldValue == "field" || searchTagOldValue == "grout"))
                    {
                        searchingColorString = "accent";
                    }
                    var colorTile = (await ORM.GetFindTileByIdAsync(GlobalVar.GetInstance.ProductListOptions.Category_ii, GlobalVar.GetInstance.ProductListOptions.Subfamily_ii, tiles.Tile_ii.ToString(), searchingColorString)).FirstOrDefault();
                    // Unlike the color block above, this compares against "null" exactly, so
                    // "NULL" would not trigger the replacement. The whole ColorImageURL is copied
                    // without splitting.
                    if ((tiles.SingleImageURL == "null" || tiles.DesignImageURL == "null" || tiles.SingleImageURL == null || tiles.DesignImageURL == null) && colorTile != null)
                    {
                        tiles.SingleImageURL = colorTile.ColorImageURL;                        
                    }
                }
                var productsListRepo = ProductsListRepository.Instance;

                // The patched matchedTilesList is passed to the repository, and the list it
                // returns replaces the empty list.
                list = await productsListRepo.GetAccentProductsListAsyncExtended(GlobalVar.GetInstance.ProductListOptions.Category_ii, GlobalVar.GetInstance.ProductListOptions.Subfamily_ii, allColorMatchedTiles.matchedTilesList, GlobalVar.GetInstance.ProductListOptions.Tile_ii, GlobalVar.GetInstance.ProductListOptions.Unit_ii, searchTagOldValue);

            }
            else
            {
                // Category-tag branch: TagId -1 with SearchArea "Category". This combination
                // reaches here only when the category or subfamily id is zero and no accent
                // matches exist.
                if (GlobalVar.GetInstance.ProductListOptions.TagId == -1 && GlobalVar.GetInstance.ProductListOptions.SearchArea == "Category")
                {
                    //Area focus special categories.
                    var ORM_Tables = ProductsListRepository.Instance;

                    list = await ORM_Tables.GetCategoryTagProductsListAsyncExtendedV3(GlobalVar.GetInstance.ProductListOptions.Category_ii,
                                     GlobalVar.GetInstance.ProductListOptions.Subfamily_ii, GlobalVar.GetInstance.ProductListOptions.Unit_ii,
                                     GlobalVar.GetInstance.ProductListOptions.Range_ii, GlobalVar.GetInstance.ProductListOptions.AssortmentLink_ii,
                                      GlobalVar.GetInstance.ProductListOptions.RankingScore, GlobalVar.GetInstance.ProductListOptions.FullColor,
                                      GlobalVar.GetInstance.ProductListOptions.ProductImage, GlobalVar.GetInstance.ProductListOptions.Product_ii, GlobalVar.GetInstance.FindTilesOptions.SearchTag);

                    String searchTag = GlobalVar.GetInstance.FindTilesOptions.SearchTag;
                    // Unlike the first branch, this needs the tag to equal "design" exactly. Each
                    // tile's DesignImageURL is expected to hold at least two pipe-separated parts.
                    // For example, "s.png|d.png" sets the single image to "s.png" and the design
                    // image to "d.png".
                    if (searchTag == "design")
                        foreach (var designs in list)
                        {
                            foreach (var tiles in designs.Data)
                            {
                                String[] splittedValues = tiles.DesignImageURL.Split('|');
                                tiles.SingleImageURL = splittedValues[0];
                                tiles.DesignImageURL = splittedValues[1];


                                // The group's design image is set from the group's own
                                // SingleImageURL, not from the value just split off the tile.
                                if (designs.DesignProType == 3 || designs.DesignProType == 6 || designs.DesignProType == 7 || designs.DesignProType == 12) // It will not shown two tiles
                                {
                                    designs.DesignImageURL = designs.SingleImageURL;
                                }
                            }
                        }

                    // Here the left and right tiles come from LeftTile_ii and RightTile_ii, and
                    // their full ColorImageURL is copied without splitting on '|'. The first
                    // branch does split it.
                    if (searchTag.Contains("color"))
                    {
                        var leftTileORM = FindTileByIdRepository.Instance;
                        var leftColorTile = (await leftTileORM.GetFindTileByIdAsync(GlobalVar.GetInstance.ProductListOptions.Category_ii, GlobalVar.GetInstance.ProductListOptions.Subfamily_ii, GlobalVar.GetInstance.ProductListOptions.LeftTile_ii.ToString(), "Field")).FirstOrDefault();

                        var rightTileORM = FindTileByIdRepository.Instance;
                        var rightColorTile = (await rightTileORM.GetFindTileByIdAsync(GlobalVar.GetInstance.ProductListOptions.Category_ii, GlobalVar.GetInstance.ProductListOptions.Subfamily_ii, GlobalVar.GetInstance.ProductListOptions.RightTile_ii.ToString(), "Field")).FirstOrDefault();
                        
                        foreach (var designs in list)
                        {
                            foreach (var tiles in designs.Data)
                            {
                                if (designs.SingleImageURL == null)
                                {
                                    if(GlobalVar.GetInstance.ProductListOptions.LeftTile_ii != 0)
                                    {
                                        designs.SingleImageURL = leftColorTile.ColorImageURL;
                                    }
                                    else
                                    {
                                        tiles.SingleImageURL = rightColorTile.ColorImageURL;
                                    }
                                }
                                if (tiles.SingleImageURL == null)
                                {
                                    if (GlobalVar.GetInstance.ProductListOptions.LeftTile_ii != 0)
                                    {
                                        tiles.SingleImageURL = leftColorTile.ColorImageURL;
                                    }
                                    else
                                    {
                                        tiles.SingleImageURL = rightColorTile.ColorImageURL;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                if (GlobalVar.GetInstance.ProductListOptions.TagId == 0 && GlobalVar.GetInstance.ProductListOptions.SearchArea == "Feature")
                {
                    //Round up & Feature search
                    var ORM_Tables = ProductsListRepository.Instance;

                    list = await ORM_Tables.GetFeatureRoundupProductsListAsyncExtendedV3(
                                        GlobalVar.GetInstance.ProductListOptions.FeatureLink_ii,
                                        GlobalVar.GetInstance.ProductListOptions.RoundupLink_ii, GlobalVar.GetInstance.ProductListOptions.Product_ii,
                                        GlobalVar.GetInstance.ProductListOptions.Range_ii, GlobalVar.GetInstance.ProductListOptions.AssortmentLink_ii,
                                         GlobalVar.GetInstance.ProductListOptions.RankingScore, GlobalVar.GetInstance.ProductListOptions.FullColor,
                                         GlobalVar.GetInstance.ProductListOptions.ProductImage, GlobalVar.GetInstance.ProductListOptions.Tile_ii);

                    String searchTag = GlobalVar.GetInstance.FindTilesOptions.SearchTag;

                    // For full-color design searches, each group takes its single image from its
                    // first tile. Groups with no tiles keep their current image.
                    if (GlobalVar.GetInstance.ProductListOptions.FullColor == 1 && searchTag == "design")
                    {
                        foreach (var designs in list)
                        {
                            //All tiles has only one image always
                            if (designs.Data.Count != 0)
                            {
                                designs.SingleImageURL = designs.Data.First().SingleImageURL;
                            }
                        }
                    }
                    else
                    {
                        // In every other case the tiles are split the same way as in the
                        // category-tag branch, whatever the search tag is.
                        foreach (var designs in list)
                        {
                            foreach (var tiles in designs.Data)
                            {
                                String[] splittedValues = tiles.DesignImageURL.Split('|');
                                tiles.SingleImageURL = splittedValues[0];
                                tiles.DesignImageURL = splittedValues[1];

                                if (designs.DesignProType == 3 || designs.DesignProType == 6 || designs.DesignProType == 7 || designs.DesignProType == 12) // It will not shown two tiles
                                {
                                    designs.DesignImageURL = designs.SingleImageURL;
                                }
                            }
                        }
                    }
                }
            }


            // Keeps the unsorted list. The sorted sequence below is a separate LINQ query over the
            // same items.
            productsList = list;

            IEnumerable<ProductsListView> sortedProductsList;
            // Preference type 1 sorts by RankingScore2 ascending, then Title ascending, then
            // HasCollection descending. Only the last key is descending.
            if (GlobalVar.GetInstance.ProductPreferenceType == 1)
            {
                var newList =
                   from product in list
                   orderby product.RankingScore2,product.Title,product.HasCollection descending
                   select product;
                sortedProductsList = newList;
            }
            else
            if (GlobalVar.GetInstance.FindTilesOptions.IsProductFinderKeyOn == true)
            {

                var newList =
                   from product in list
                   orderby product.ProductFinderScore descending
                   select product;

                sortedProductsList = newList;

            }
            else
            {
                // Default order: highest RankingScore first.
                var newList =
                   from product in list
                   orderby product.RankingScore descending
                   select product;

                sortedProductsList = newList;
            }

            ProductsListView.ItemsSource = null;
            // The query is deferred, so Count() runs the sort once here, and the binding
            // enumerates it again. An empty result leaves ItemsSource null.
            if (sortedProductsList.Count() > 0)
            {
                ProductsListView.ItemsSource = sortedProductsList;
            }
            // Accessories, focus areas and the mosaic subfamily of colors & patterns get a
            // category heading in place of the page title. They also get a materialized list that
            // can be trimmed.
            if (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "accessories" || GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "focus areas" || (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "colors & patterns" && GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "mosaic (2x2) / hexagon / octagon / penny / a la carte accessories"))
            {
                // Sets Grid.Row to 1 and Grid.RowSpan to 2 as attached values on the page itself.
                this.SetValue(Grid.RowSpanProperty, 2);
                this.SetValue(Grid.RowProperty, 1);
                List<ProductsListView> exceptedlist = sortedProductsList.ToList();
                if (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "colors & patterns" && (GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "mosaic (2x2) / hexagon / octagon / penny / a la carte accessories" || GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "sample tiles"))
                {
                    // For the mosaic subfamily, the first item of the already sorted list is
                    // dropped from what is shown.
                    exceptedlist.RemoveAt(0);
                }
                ProductsListView.ItemsSource = exceptedlist;

                lbl_Category_Title.IsVisible = true;
                // The category name comes from a fresh ProductsListViewModel, not from the bound
                // vm.
                CateogryListView cateogryListView = await new ProductsListViewModel().LoadCategoryName(GlobalVar.GetInstance.ProductListOptions.Category_ii);
                // Accessories and focus areas show the stored subfamily name. The colors &
                // patterns cases show the Subfamily from the category lookup.
                if (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "accessories" || GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "focus areas")
                {
                    lbl_Category_Title.Text = GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString;
                }
                else
                {
                    if (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "colors & patterns" && GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "mosaic (2x2) / hexagon / octagon / penny / a la carte accessories")
                    {
                        lbl_Category_Title.Text = cateogryListView.Subfamily.ToString();
                    }
                    else if (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "colors & patterns" && GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "sample tiles")
                    {
                        lbl_Category_Title.Text = cateogryListView.Subfamily.ToString();
                    }

                }

                lbl_Title.IsVisible = false;
            }
            else
            {
                lbl_Title.IsVisible = true;
                lbl_Category_Title.IsVisible = false;
            }


            // Hides the indicators shown at the start of the load, after the list is bound.
            if (BusyIndicator != null)
            {
                busyIndicator.Hide();
                BusyIndicator2.IsBusy = false;
            }

        }

        //Read More

        void Handle_Clicked(object sender, System.EventArgs e)
        {
            // Toggles a description between short and full. Text starting with "read" in any case
            // means it is collapsed, so the tap expands it and changes the label to "Less". Any
            // other text collapses it and restores "Read more".
            var result = sender as CustomButtonConstraint;
            if (result?.ReadLessMoreButtonText.ToLower().StartsWith("read") == true)
            {
                result.ReadLessMoreButtonText = "Less";
                result.ReadLessMoreButtonTextcolor = Color.White;
                result.ReadLessMoreBackgroundColor = Color.Transparent;
                result.ShortDesVisibility = false;
                result.FullDesVisibility = true;

            }
            else
            {
                result.ReadLessMoreButtonText = "Read more";
                result.ReadLessMoreBackgroundColor = Color.Transparent;
                result.ReadLessMoreButtonTextcolor = Color.FromHex("#3F5D7F");
                result.ShortDesVisibility = true;
                result.FullDesVisibility = false;
            }


            // If the sender is also a Grid, RefreshView is called on it after the toggle.
            var result1 = sender as Grid;
            result1?.RefreshView();

        }



        /// <summary>
        /// Prepares find-tile options for one product and stores them in GlobalVar.GetInstance for
        /// the next page. It fetches the tile group by category, subfamily and tile id, copies its
        /// fields into a new FindTilesOptionView, and replaces FindTilesOptions with it. It then
        /// resets Colormatch and FindTilesDesignViewModel. Every path returns true.
        /// </summary>
        public async Task<bool> Load_GetFindTileDetailsAsync(ProductsListView findTileList)
        {

            var findTileByIdRepo = FindTileByIdRepository.Instance;
            int category_ii = findTileList.Category_ii;
            int subfamily_ii = findTileList.Subfamily_ii;
            int tile_ii = findTileList.Tile_ii;

            var tilesByIdResult = await findTileByIdRepo.GetProductsGroupByIdAsync(category_ii, subfamily_ii, tile_ii);
            FindTilesByIdView filterFindTiles = tilesByIdResult;

            bool isValid = false;
            //Pass TileId to get Similar Colors
            FindTilesOptionView findTileModel = new FindTilesOptionView();
            findTileModel.Category_ii = category_ii;
            findTileModel.Subfamily_ii = subfamily_ii;
            findTileModel.Tile_ii = tile_ii;
            findTileModel.Unit_ii = filterFindTiles.Unit_ii;
            // Range_ii and Size_ii are cast to int, so these values must be present in the fetched
            // group.
            findTileModel.Range_ii = (int)filterFindTiles.Range_ii;
            findTileModel.Size_ii = (int)filterFindTiles.Size_ii;
            findTileModel.Tile_Name = filterFindTiles.Tile_Name;
            findTileModel.ShapeName = filterFindTiles.ShapeName;
            findTileModel.SingleImgURL = filterFindTiles?.ColorImageURL;
            findTileModel.Product_ii = filterFindTiles.Product_ii;
            findTileModel.Size = filterFindTiles.SizeName;
            findTileModel.FamilyFilter = filterFindTiles?.Family;
            findTileModel.SubFamilyFilter = filterFindTiles?.Subfamily;
            GlobalVar.GetInstance.FindTilesOptions = findTileModel;
            GlobalVar.GetInstance.FindTilesRangeLnk = (int)filterFindTiles.Range;
            GlobalVar.GetInstance.Shape_ii = filterFindTiles.Shape_ii;
            GlobalVar.GetInstance.Colormatch = 0;
            GlobalVar.GetInstance.FindTilesDesignViewModel = null;
            // Products that carry designs skip validation. They are marked design-alone, and the
            // range link comes from the list item rather than the fetched group.
            if (findTileList.Designs?.Length > 0)
            {
                GlobalVar.GetInstance.FindTilesOptions.IsDesignAlone = true;
                GlobalVar.GetInstance.FindTilesRangeLnk = findTileList.RangeLink_ii;
                isValid = true;
                return isValid;
            }
            else
            {
                GlobalVar.GetInstance.FindTilesOptions.IsDesignAlone = false;

                var findTilesViewModel = new FindTilesDesignViewModel();
                var findTilesVm = await findTilesViewModel.GetFindTileValidations(findTileModel, "");
                // One validation row with AzColorTagMap_ii 1 stores nothing further. Any other
                // single row is stored, and its Search_Key becomes the new SearchTag. Zero rows or
                // several rows are stored without changing the tag.
                if (findTilesVm.Count() == 1)
                {
                    //"design" has no recommendation
                    if (findTilesVm[0].AzColorTagMap_ii == 1)
                    {
                        isValid = true;
                        return isValid;
                    }
                    else
                    {
                        GlobalVar.GetInstance.FindTilesDesignViewModel = findTilesVm;
                        GlobalVar.GetInstance.FindTilesOptions.SearchTag = GlobalVar.GetInstance.FindTilesDesignViewModel[0].Search_Key;
                        isValid = true;
                        return isValid;
                    }
                }
                else
                {

                    GlobalVar.GetInstance.FindTilesDesignViewModel = findTilesVm;
                    isValid = true;
                    return isValid;
                }
            }






        }

        /// <summary>
        /// With no category or subfamily selected, a tapped product opens a details popup.
        /// Otherwise its ids are copied into AllDatafilterOptions and ColorListPage is pushed.
        /// </summary>
        private void ProductListItemView_Tapped(object sender, EventArgs e)
        {
            if (GlobalVar.GetInstance.ProductListOptions.Category_ii == 0 || GlobalVar.GetInstance.ProductListOptions.Subfamily_ii == 0)
            {
                // The sender is cast to Grid, so the handler must be attached to a Grid whose
                // binding context is the tapped product.
                var leftTile = ((Grid)sender)?.BindingContext;
                if (leftTile is ProductsListView)
                {
                    var leftTileResult = leftTile as ProductsListView;
                    PopupNavigation.Instance.PushAsync(new LoadTilesToSpaceDetailsPopupPage(leftTileResult, new ProductsListItemView(), this.Navigation));
                }
            }
            else
            {
                var sampleTile = ((Grid)sender)?.BindingContext;
                if (sampleTile is ProductsListView)
                {
                    var sampleTileResult = sampleTile as ProductsListView;



                    // Records how many items the list currently shows.
                    GlobalVar.GetInstance.tileListCount = ProductsListView.ItemsSource.Cast<ProductsListView>().Count();
                    // Both branches set the same filter fields and flags, clear DesignTwoImg, and
                    // end on ColorListPage. Products with designs reach it through
                    // LoadColorListData.
                    if (sampleTileResult.Designs == null || sampleTileResult.Designs.Length == 0)
                    {
                        GlobalVar.GetInstance.isFromHomePage = false;
                        GlobalVar.GetInstance.HalfColor = false;
                        GlobalVar.GetInstance.AllDatafilterOptions.TileId = sampleTileResult.Tile_ii;
                        GlobalVar.GetInstance.AllDatafilterOptions.CategoryId = sampleTileResult.Category_ii;
                        GlobalVar.GetInstance.AllDatafilterOptions.SubFamilyId = sampleTileResult.Subfamily_ii;
                        GlobalVar.GetInstance.AllDatafilterOptions.SizeId = sampleTileResult.Unit_ii;
                        GlobalVar.GetInstance.AllDatafilterOptions.ProductId = sampleTileResult.Product_ii;
                        GlobalVar.GetInstance.AllDatafilterOptions.ProductLinkId = sampleTileResult.ProductLink;
                        GlobalVar.GetInstance.AllDatafilterOptions.RangeLinkId = sampleTileResult.RangeLink_ii;
                        GlobalVar.GetInstance.ColorsFilter = sampleTileResult.Title;
                        GlobalVar.GetInstance.AllDatafilterOptions.DesignTwoImg = "";

                        // The push is not awaited, so the handler returns while navigation is
                        // still running.
                        Navigation.PushAsync(new ColorListPage());
                    }
                    else
                    {
                        GlobalVar.GetInstance.AllDatafilterOptions.TileId = sampleTileResult.Tile_ii;
                        GlobalVar.GetInstance.AllDatafilterOptions.CategoryId = sampleTileResult.Category_ii;
                        GlobalVar.GetInstance.AllDatafilterOptions.SubFamilyId = sampleTileResult.Subfamily_ii;
                        GlobalVar.GetInstance.AllDatafilterOptions.SizeId = sampleTileResult.Unit_ii;
                        GlobalVar.GetInstance.AllDatafilterOptions.ProductId = sampleTileResult.Product_ii;
                        GlobalVar.GetInstance.AllDatafilterOptions.ProductLinkId = sampleTileResult.ProductLink;
                        GlobalVar.GetInstance.AllDatafilterOptions.RangeLinkId = sampleTileResult.RangeLink_ii;
                        GlobalVar.GetInstance.ColorsFilter = sampleTileResult.Title;
                        GlobalVar.GetInstance.AllDatafilterOptions.DesignTwoImg = "";

                        GlobalVar.GetInstance.isFromHomePage = false;
                        GlobalVar.GetInstance.HalfColor = false;

                        var designTiles = sampleTileResult.Designs;

                        LoadColorListData(designTiles);

                    }


                }
            }


        }



        /*********************** Method to load Half & half Design ***************** */
        private async void LoadColorListData(TileDesignView[] designTiles)
        {
            // Pushes a ColorListPage with no arguments. The caller has already written the tile,
            // category and range ids into AllDatafilterOptions.
            Navigation.PushAsync(new ColorListPage());


        }



        private async void ProductsListViewScrolled(object sender, ItemsViewScrolledEventArgs e)
        {


        }

        /// <summary>
        /// Special categories were reached by a plain push, so they pop back one page. Other
        /// searches clear the search state: category searches close one modal page, quickshop
        /// closes two, and other searches clear SearchTag and open the find-tile page.
        /// </summary>
        private void CloseClick_Tapped(object sender, EventArgs e)
        {

            if (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "accessories" || GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "focus areas" || (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "colors & patterns" && GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "mosaic (2x2) / hexagon / octagon / penny / a la carte accessories") || (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "colors & patterns" && GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "sample tiles"))
            {
                Navigation.PopAsync();
            }
            else
            {
                GlobalVar.GetInstance.AllDatafilterOptions.IsProductSearchEnabled = false;
                GlobalVar.GetInstance.ProductListOptions.SearchedName = "";
                // The transition flag stays false for category searches and is turned back on for
                // every other search area.
                StoredProcedureData.IsFindTileTransitionAvailable = false;
                if (GlobalVar.GetInstance.ProductListOptions.SearchArea == "Category")
                    Navigation.PopModalAsync();
                else
                {
                    StoredProcedureData.IsFindTileTransitionAvailable = true;
                    if (GlobalVar.GetInstance.ProductListOptions.From == "quickshop")
                    {
                        Navigation.PopModalAsync(); // goes to family
                        Navigation.PopModalAsync(); // goes to subfamily
                    }
                    else
                    {
                        GlobalVar.GetInstance.FindTilesOptions.SearchTag = "";
                        NavigationService.NavigateToFindTilePage(true);
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the list toward the product finder. Outside category searches it sets
        /// IsProductFinderKeyOn, which changes both the sorting and the accent lookups in
        /// Load_ProductListData on the next load.
        /// </summary>
        private void ProductFinder_Tapped(object sender, EventArgs e)
        {

            if (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "accessories" || GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "focus areas" || (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "colors & patterns" && GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "mosaic (2x2) / hexagon / octagon / penny / a la carte accessories") || (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "colors & patterns" && GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "sample tiles"))
            {
                Navigation.PopAsync();
            }
            else
            {

                GlobalVar.GetInstance.AllDatafilterOptions.IsProductSearchEnabled = false;
                GlobalVar.GetInstance.ProductListOptions.SearchedName = "";



                if (GlobalVar.GetInstance.ProductListOptions.SearchArea == "Category")
                {

                    Navigation.PopModalAsync();
                }
                else
                {
                    GlobalVar.GetInstance.FindTilesOptions.IsProductFinderKeyOn = true;
                    StoredProcedureData.IsFindTileTransitionAvailable = true;
                    if (GlobalVar.GetInstance.ProductListOptions.From == "quickshop")
                    {
                        // Quickshop entries were opened as two modal pages, so both are closed.
                        // Other entries close one.
                        Navigation.PopModalAsync(); // goes to family
                        Navigation.PopModalAsync(); // goes to subfamily
                    }
                    else
                    {
                        Navigation.PopModalAsync();
                    }
                }
            }
        }


        /// <summary>
        /// Category searches ignore the tap entirely. Quickshop enables product search only in
        /// AllDatafilterOptions before closing two modal pages, while other entries enable it in
        /// both option objects and open the find-tile page.
        /// </summary>
        private void SearchTapped(object sender, EventArgs e)
        {
            if (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "accessories" || GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "focus areas" || (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "colors & patterns" && GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "mosaic (2x2) / hexagon / octagon / penny / a la carte accessories") || (GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle.ToLower() == "colors & patterns" && GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString.ToLower() == "sample tiles"))
            {
                Navigation.PopAsync();
            }
            else
            {
                if (GlobalVar.GetInstance.ProductListOptions.SearchArea == "Category")
                    return;

                if (GlobalVar.GetInstance.ProductListOptions.From == "quickshop")
                {
                    GlobalVar.GetInstance.AllDatafilterOptions.IsProductSearchEnabled = true;
                    Navigation.PopModalAsync(); // goes to family
                    Navigation.PopModalAsync(); // goes to subfamily
                }
                else
                {
                    GlobalVar.GetInstance.FindTilesOptions.IsProductSearchEnabled = true;
                    GlobalVar.GetInstance.AllDatafilterOptions.IsProductSearchEnabled = true;
                    NavigationService.NavigateToFindTilePage(true);
                }
            }
        }






        /// <summary>
        /// Returns the shared category title, except for four backsplash &amp; wall subfamilies.
        /// For example, "Backsplash &amp; Wall" with "Subway" returns "Subway", with "Other Shape"
        /// returns "Other Shapes", and with "Grid" returns "Backsplash &amp; Wall".
        /// </summary>
        public string GetPageTitle()
        {
            string SubfamilyNameString = GlobalVar.GetInstance.ProductListOptions.SubfamilyNameString;
            string CategoryAZTitle = GlobalVar.GetInstance.ProductListOptions.CategoryAZTitle;

            // The category test ignores case, but the subfamily Contains check does not. So
            // "subway" in lower case falls through to the category title.
            if (CategoryAZTitle.ToLower() == "backsplash & wall" && new[] { "Mosaic", "Subway", "Step", "Other Shape" }.Contains(SubfamilyNameString))
            {
                if (SubfamilyNameString.ToLower() == "other shape") return "Other Shapes";
                else return SubfamilyNameString;
            }
            else
                return CategoryAZTitle;
        }
    }



}
