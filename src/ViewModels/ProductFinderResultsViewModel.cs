/*
 * Fetches catalog results from a web API and shapes them into category groups for a results
 * screen, either from a set of finder filters or from a free-text keyword with Product and Gallery
 * tabs. Each constructor stores the navigation object and starts one fetch without awaiting it.
 * The fetch fills SearchResults and ResultsCollection later. SearchResults holds the whole
 * response, and the tab handlers and view-all handlers filter it again and again without a new
 * request. Commands attached to each item and group lead back into the favourite, detail and
 * expand methods. GoBack first leaves an expanded category before it leaves the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using DorraLio.Models;
using DorraLio.BO;
using DorraLio.Common;
using Newtonsoft.Json;
using System.Net.Http;
using DorraLio.Views.Popup;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System.Web;
using DorraLio.Views;

namespace DorraLio.ViewModels
{
    public class ProductFinderResultsViewModel : FinderResultsModel
    {
        #region "Class members"
        /// <summary>
        /// Set only by the keyword constructor; GoBack reads it to decide whether to restore the
        /// search key or the finder heading.
        /// </summary>
        public bool isSearch;
        /// <summary>
        /// Raw keyword; a blank or null value suppresses every no-results message below, because
        /// each check begins with IsNullOrWhiteSpace(key).
        /// </summary>
        public string key;
        private INavigation currentNavObj;
        /// <summary>
        /// One popup instance serves every fetch, and its IsProgressBarVisible flag is what keeps a
        /// retry from pushing it a second time.
        /// </summary>
        private Popup_ProgressBar progressBar = new Popup_ProgressBar();
        /// <summary>
        /// Full deserialized response; ResultsCollection and ViewMoreItemsCollection are always
        /// built by filtering this list, never from each other.
        /// </summary>
        public List<ProductFinderResultsBO> SearchResults;

        /// <summary>
        /// Counts failed API attempts and is shared by both fetch methods; it is cleared only in
        /// the branch that gives up.
        /// </summary>
        private int retrycount;
        #endregion

        #region "Constructor/Destructor"
        /// <summary>
        /// Finder mode: the seven filter strings go straight into the query string, so none may be
        /// null, or ToLower fails inside the fetch.
        /// </summary>
        public ProductFinderResultsViewModel(INavigation navigation, string selectedColors, string selectedFinishes, string selectedProductTypes, string selectedRecommendedUses, string selectedSlabThickness, string selectedTileSizes, string selectedTileShapes)
        {
            try
            {
                // directly set heading title
                ViewMoreCategoryName = "PRODUCT FINDER";

                currentNavObj = navigation;
                // GoBack decides at tap time whether this closes an expanded category or the page
                // itself.
                CloseCommand = new Command(() => GoBack());

                //Get Results
                GetProductFinderResults(selectedColors, selectedFinishes, selectedProductTypes, selectedRecommendedUses, selectedSlabThickness, selectedTileSizes, selectedTileShapes);
            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }

        /// <summary>
        /// Keyword mode; IsGalleryKeyword only decides whether the gallery tab colors are applied
        /// before the request is sent.
        /// </summary>
        public ProductFinderResultsViewModel(INavigation navigation, string searchkey, bool IsGalleryKeyword)
        {
            try
            {
                key = searchkey;
                // A null searchkey throws here, and the catch skips every later step, including
                // the commands and the fetch.
                ViewMoreCategoryName = key.ToUpper();

                isSearch = true;
                currentNavObj = navigation;
                CloseCommand = new Command(() => GoBack());

                ProductCommand = new Command(ProductTapClick);
                GalleryCommand = new Command(GalleryTapClick);

                // The tab whose background is white counts as selected; these values start with
                // Products selected, the same state ProductTapClick sets.
                GalleryTabBgColor = Color.Black;
                GalleryTabtextColor = Color.White;
                ProductsTabBgColor = Color.White;
                ProductsTabTextColor = Color.Black;

                // Not awaited; see the fetch for how the tab state set above picks which subset is
                // shown first.
                GetSearchResults(searchkey, IsGalleryKeyword);

            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }

        /// <summary>
        /// Switches to the Products tab by regrouping the cached SearchResults, so no network call
        /// is made.
        /// </summary>
        private void ProductTapClick(object obj)
        {
            try
            {
                GalleryTabBgColor = Color.Black;
                GalleryTabtextColor = Color.White;
                ProductsTabBgColor = Color.White;
                ProductsTabTextColor = Color.Black;

                // When there is nothing cached, ResultsCollection keeps whatever it held before,
                // and the message check below acts on that earlier value.
                if (SearchResults != null && SearchResults.Count > 0)
                {
                    //map property data
                    ResultsCollection = SearchResults.Where(x => x.isProduct).GroupBy(x => x.categoryId).Select(productGroup => new GroupedProductFinderResults((productGroup.Take(showCount)).ToList())
                    {
                        // Each group comes from at least one item, so FirstOrDefault cannot be
                        // null here; the name is taken from the first item in the group.
                        CategoryName = productGroup.FirstOrDefault().categoryName,

                        DisplayAllRecordsCommand = new Command(() => DisplayAllFilterResultsForSearch(productGroup.Key)),

                        viewallVisiblity = (productGroup?.Count() ?? 0) > showCount
                    })?.ToList();
                }

                // The message appears only when a keyword exists and the Products subset produced
                // no groups.
                if (!string.IsNullOrWhiteSpace(key) && (ResultsCollection == null || ResultsCollection.Count == 0))
                {
                    noresulttext = "Sorry, your search for '" + key + "' returned no results for Products. \n \nPlease go back and enter a different keyword or use our Product Finder to track down what you’re looking for.";
                    searchnoresultVisiblity = true;
                    HideProdFinder = false;
                }
                else
                {
                    searchnoresultVisiblity = false;
                    HideProdFinder = true;
                }

            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }
        /// <summary>
        /// Expands one category of search results; the tab colors, not a parameter, decide whether
        /// gallery or product items are listed.
        /// </summary>
        private void DisplayAllFilterResultsForSearch(string CategoryID)
        {
            try
            {
                // Clearing the title and disabling tabs makes the expanded list look like its own
                // screen until GoBack reverses both.
                ViewMoreCategoryName = string.Empty;
                isTabEnabled = false;
                if (GalleryTabBgColor == Color.White)
                {
                    // Grouping by displayName and keeping the first item removes duplicate titles;
                    // for example, three items named "Oak" become one entry.
                    ViewMoreItemsCollection = SearchResults.Where(x => (x.categoryId.Equals(CategoryID, StringComparison.OrdinalIgnoreCase) && x.isGallery)).GroupBy(p => p.displayName).Select(g => g.FirstOrDefault())?.ToList();
                }
                else
                {
                    ViewMoreItemsCollection = SearchResults.Where(x => (x.categoryId.Equals(CategoryID, StringComparison.OrdinalIgnoreCase) && x.isProduct)).GroupBy(p => p.displayName).Select(g => g.FirstOrDefault())?.ToList();
                }

                // If no item matched, FirstOrDefault is null and this throws; the catch logs it
                // and ShowMoreResults stays false, so the view does not change.
                ViewMoreCategoryName = ViewMoreItemsCollection.FirstOrDefault().categoryName.ToUpper();

                ShowMoreResults = true;
            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }
        /// <summary>
        /// Mirror of ProductTapClick for items flagged isGallery; public because GetSearchResults
        /// calls it to preselect the tab.
        /// </summary>
        public void GalleryTapClick(object obj)
        {
            try
            {
                GalleryTabBgColor = Color.White;
                GalleryTabtextColor = Color.Black;
                ProductsTabBgColor = Color.Black;
                ProductsTabTextColor = Color.White;

                // With nothing cached, the previous ResultsCollection is left untouched, as in the
                // Products handler.
                if (SearchResults != null && SearchResults.Count > 0)
                {
                    //map property data
                    ResultsCollection = SearchResults.Where(x => x.isGallery).GroupBy(x => x.categoryId).Select(productGroup => new GroupedProductFinderResults((productGroup.Take(showCount)).ToList())
                    {
                        CategoryName = productGroup.FirstOrDefault().categoryName,

                        DisplayAllRecordsCommand = new Command(() => DisplayAllFilterResultsForSearch(productGroup.Key)),

                        viewallVisiblity = (productGroup?.Count() ?? 0) > showCount
                    })?.ToList();
                }

                // The same empty-result test as in the Products handler, applied to the gallery
                // subset.
                if (!string.IsNullOrWhiteSpace(key) && (ResultsCollection == null || ResultsCollection.Count == 0))
                {
                    noresulttext = "Sorry, your search for '" + key + "' returned no results for Galleries. \n \nPlease go back and enter a different keyword or use our Product Finder to track down what you’re looking for.";
                    searchnoresultVisiblity = true;
                    HideProdFinder = false;
                }
                else
                {
                    searchnoresultVisiblity = false;
                    HideProdFinder = true;
                }

            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }
        /// <summary>
        /// Keyword fetch: it sends one GET, builds grouped results for the active tab and retries
        /// after a non-success status.
        /// </summary>
        public async Task GetSearchResults(string SearchKey, bool IsGalleryKeyword)
        {
            try
            {
                // Tabs are re-enabled on every attempt, including recursive retries.
                isTabEnabled = true;
                if (!IsGalleryKeyword)
                {
                    // Runs before any data exists, so in practice it only switches the tab colors
                    // to the gallery state; that state later sends the branch at the
                    // white-background check to the gallery subset.
                    GalleryTapClick(null);
                    // GalleryTapClick may have just shown the no-results text for the still-empty
                    // list, so it is hidden again until real data arrives.
                    searchnoresultVisiblity = false;
                }
                
                var checkInternet = new CheckInternetConnectivity();
                // With no connection the method skips the request completely and only runs the
                // popup cleanup below, leaving earlier results in place.
                if (checkInternet.CheckInternetConnection())
                {
                    try
                    {
                        // On a retry the popup is still showing from the first attempt, so this
                        // check prevents a second push.
                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await PopupNavigation.Instance.PushAsync(progressBar, true);
                        }

                        HttpClient clientcall = new HttpClient();

                        //Send search key request with encode to handle special character
                        var response = await clientcall.GetAsync(Constant.Search_API_Url + HttpUtility.UrlEncode(SearchKey));

                        if (response.IsSuccessStatusCode)
                        {
                            // Deserializing a body of "null" gives null, which the next check
                            // treats the same as an empty list.
                            SearchResults = JsonConvert.DeserializeObject<List<ProductFinderResultsBO>>(await response.Content.ReadAsStringAsync());
                            if (SearchResults != null && SearchResults.Count > 0)
                            {
                                SearchResults.ForEach(product =>
                                {
                                    // Items without an image keep their default sizes and
                                    // imageUrl, but they still get their commands below.
                                    if (product.squareImage != null && !string.IsNullOrWhiteSpace(product.squareImage.src))
                                    {
                                        // Absolute sources are used as they are; relative ones are
                                        // prefixed, so "/media/a.jpg" becomes App.site_url +
                                        // "/media/a.jpg".
                                        if (Convert.ToString(product.squareImage.src).Contains("http"))
                                        {
                                            product.squareImage.imageUrl = product.squareImage?.src;
                                        }
                                        else
                                        {
                                            product.squareImage.imageUrl = App.site_url + product.squareImage?.src;
                                        }

                                        //then calculate the product square image height and width, based on the screen orientation
                                        product.Product_Image_hight = App.screen_height>App.screen_width?App.screen_height * 0.215: App.screen_width * 0.215;

                                        //calculate the new icon height and width (in the same place as the SALE, NEW label)
                                        product.NewicHeight = product.Product_Image_hight * 0.35; // 35% of the total product width/height is what we need

                                    }

                                    product.FavouriteItemCommand = new Command(() => FavouriteProduct(product));
                                    // Search items open through the search-aware router, which
                                    // tells products from the several gallery destinations.
                                    product.OpenItemDetailsCommand = new Command(() => DisplayProductDetailforSearch(product));
                                });

                                // A white gallery background means the Gallery tab is active, so
                                // only isGallery items are grouped.
                                if (GalleryTabBgColor == Color.White) //Gallery's true items
                                {
                                    //map property data
                                    ResultsCollection = SearchResults.Where(x => x.isGallery).GroupBy(x => x.categoryId).Select(productGroup => new GroupedProductFinderResults((productGroup.Take(showCount)).ToList())
                                    {
                                        CategoryName = productGroup.FirstOrDefault().categoryName,

                                        DisplayAllRecordsCommand = new Command(() => DisplayAllFilterResultsForSearch(productGroup.Key)),

                                        viewallVisiblity = (productGroup?.Count() ?? 0) > showCount
                                    })?.ToList();
                                }
                                else //Product's true items
                                {
                                    //map property data
                                    ResultsCollection = SearchResults.Where(x => x.isProduct).GroupBy(x => x.categoryId).Select(productGroup => new GroupedProductFinderResults((productGroup.Take(showCount)).ToList())
                                    {
                                        CategoryName = productGroup.FirstOrDefault().categoryName,

                                        DisplayAllRecordsCommand = new Command(() => DisplayAllFilterResultsForSearch(productGroup.Key)),

                                        viewallVisiblity = (productGroup?.Count() ?? 0) > showCount
                                    })?.ToList();
                                }

                                // This text says Products whichever tab was chosen above.
                                if (!string.IsNullOrWhiteSpace(key) && (ResultsCollection == null || ResultsCollection.Count == 0))
                                {
                                    noresulttext = "Sorry, your search for '" + key + "' returned no results for Products. \n \nPlease go back and enter a different keyword or use our Product Finder to track down what you’re looking for.";
                                    searchnoresultVisiblity = true;
                                    HideProdFinder = false;
                                }
                                else
                                {
                                    searchnoresultVisiblity = false;
                                    HideProdFinder = true;
                                }
                            }
                            else
                            {
                                // An empty response replaces any earlier groups so stale results
                                // do not stay on screen.
                                ResultsCollection = new List<GroupedProductFinderResults>();

                                // The collection was just emptied, so only the presence of a key
                                // decides which branch runs.
                                if (!string.IsNullOrWhiteSpace(key) && (ResultsCollection == null || ResultsCollection.Count == 0))
                                {
                                    noresulttext = "Sorry, your search for '" + key + "' returned no results for Products. \n \nPlease go back and enter a different keyword or use our Product Finder to track down what you’re looking for.";
                                    searchnoresultVisiblity = true;
                                    HideProdFinder = false;
                                }
                                else
                                {
                                    searchnoresultVisiblity = false;
                                    HideProdFinder = true;
                                }
                            }
                        }
                        else
                        {
                            // This message string is the marker the catch below compares against
                            // to decide whether a retry is allowed.
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only non-success statuses are retried, at most three times, which allows
                        // four requests in all; network and parsing exceptions go straight to the
                        // failure branch.
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            // The awaited recursive call hides the popup itself, so when control
                            // returns here the visibility flag is already false and the cleanup
                            // below is skipped.
                            await GetSearchResults(SearchKey, IsGalleryKeyword);
                        }
                        else
                        {
                            // Giving up resets the counter so that a later search starts with a
                            // full set of retries.
                            retrycount = 0;

                            ResultsCollection = new List<GroupedProductFinderResults>();

                            if (!string.IsNullOrWhiteSpace(key) && (ResultsCollection == null || ResultsCollection.Count == 0))
                            {
                                noresulttext = "Sorry, your search for '" + key + "' returned no results for Products. \n \nPlease go back and enter a different keyword or use our Product Finder to track down what you’re looking for.";
                                searchnoresultVisiblity = true;
                                HideProdFinder = false;
                            }
                            else
                            {
                                searchnoresultVisiblity = false;
                                HideProdFinder = true;
                            }
                            
                            // An IMessage implementation must be registered with
                            // DependencyService; otherwise Get returns null and the outer catch
                            // logs the resulting exception.
                            DependencyService.Get<IMessage>().ShortAlert("Something went wrong...");
                        }
                    }
                }

                // This cleanup sits inside the outer try, so an exception that escapes the inner
                // handler skips it and leaves the popup on screen.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    // The stack check avoids removing a popup when none is on the stack.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }

            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }
        /// <summary>
        /// Routes a tapped search item by its isProduct flag and then by the shape of its url.
        /// </summary>
        private void DisplayProductDetailforSearch(ProductFinderResultsBO itemSelectedBO)
        {
            try
            {
                if (itemSelectedBO.isProduct)
                {
                    // Unlike DisplayProductDetail, the id is passed without trimming braces or
                    // spaces, and PushAsync is not awaited.
                    currentNavObj.PushAsync(new ProductDetailPage(itemSelectedBO.id));
                }
                else
                {
                    // A null url throws here for non-product items; the catch logs it and nothing
                    // is opened.
                    if (itemSelectedBO.url.Contains("gallery/browse-by-material")) //final gallery screen
                    {
                        currentNavObj.PushAsync(new GalleryDetailsPage(itemSelectedBO.id, true, itemSelectedBO.displayName));
                    }
                    else
                    {
                        // Splitting "/a/b/c/d" on '/' gives five parts, including the leading
                        // empty one, and leads to the product list; any other depth leads to the
                        // sub-gallery screen.
                        if ((itemSelectedBO?.url?.Split('/')).Length == 5) //product list screen
                        {
                            currentNavObj.PushAsync(new ProductListPage(itemSelectedBO.id, true, itemSelectedBO.displayName));
                        }
                        else
                        {
                            currentNavObj.PushAsync(new SubGalleryScreen(itemSelectedBO.id, itemSelectedBO.displayName));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }
        #endregion

        #region "Methods"

        #region "Public"

        /// <summary>
        /// Finder fetch: it runs the same request, retry and popup cycle as the keyword fetch, but
        /// groups every item and uses the finder's detail and expand handlers.
        /// </summary>
        public async Task GetProductFinderResults(string selectedColors, string selectedFinishes, string selectedProductTypes, string selectedRecommendedUses, string selectedSlabThickness, string selectedTileSizes, string selectedTileShapes)
        {
            try
            {
                var checkInternet = new CheckInternetConnectivity();
                if (checkInternet.CheckInternetConnection())
                {
                    try
                    {
                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await PopupNavigation.Instance.PushAsync(progressBar, true);
                        }

                        HttpClient clientcall = new HttpClient();

                        //Send search GET request
                        string URL = App.site_url + "/api/v2/product/productfinder?type=" + selectedProductTypes.ToLower() + "&color=" + selectedColors.ToLower() + "&size=" + selectedTileSizes.ToLower() + "&shape=" + selectedTileShapes.ToLower() + "&thickness=" + selectedSlabThickness.ToLower() + "&use=" + selectedRecommendedUses.ToLower() + "&finish=" + selectedFinishes.ToLower();

                        var response = await clientcall.GetAsync(URL);

                        if (response.IsSuccessStatusCode)
                        {
                            //Convert the response to List of BO
                            SearchResults = JsonConvert.DeserializeObject<List<ProductFinderResultsBO>>(await response.Content.ReadAsStringAsync());
                            if (SearchResults != null && SearchResults.Count > 0)
                            {
                                SearchResults.ForEach(product =>
                                {
                                    if (product.squareImage != null && !string.IsNullOrWhiteSpace(product.squareImage.src))
                                    {
                                        if (Convert.ToString(product.squareImage.src).Contains("http"))
                                        {
                                            product.squareImage.imageUrl = product.squareImage?.src;
                                        }
                                        else
                                        {
                                            product.squareImage.imageUrl = App.site_url + product.squareImage?.src;
                                        }

                                        //then calculate the product square image height and width, based on the screen orientation
                                        product.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.215 : App.screen_width * 0.215;

                                        //calculate the new icon height and width (in the same place as the SALE, NEW label)
                                        product.NewicHeight = product.Product_Image_hight * 0.35; // 35% of the total product width/height is what we need
                                    }

                                    product.FavouriteItemCommand = new Command(() => FavouriteProduct(product));
                                    product.OpenItemDetailsCommand = new Command(() => DisplayProductDetail(product));
                                });

                                //map property data
                                ResultsCollection = SearchResults.GroupBy(x => x.categoryId).Select(productGroup => new GroupedProductFinderResults((productGroup.Take(showCount)).ToList())
                                {
                                    CategoryName = productGroup.FirstOrDefault().categoryName,

                                    DisplayAllRecordsCommand = new Command(() => DisplayAllFilterResults(productGroup.Key)),

                                    viewallVisiblity = (productGroup?.Count() ?? 0) > showCount
                                })?.ToList();
                            }
                            else
                            {
                                //set visibility of empty filter data, when there is no result for selected finder options
                                ShowProductFinderEmptyView = true;
                            }
                        }
                        else
                        {
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (Exception ex)
                    {
                        // As in search, only the API-failure marker is retried, up to three more
                        // attempts.
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetProductFinderResults(selectedColors, selectedFinishes, selectedProductTypes, selectedRecommendedUses, selectedSlabThickness, selectedTileSizes, selectedTileShapes);
                        }
                        else
                        {
                            retrycount = 0;
                            // Rethrowing hands the failure to the outer catch, which only logs it;
                            // finder mode shows no alert, unlike search.
                            throw ex;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}

            // Placed after the outer try-catch, so the popup is removed even when the fetch failed
            // or the filters threw.
            if (progressBar.IsProgressBarVisible)
            {
                progressBar.IsProgressBarVisible = false;
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                }
            }
        }

        /// <summary>
        /// Back has two levels: it first collapses an expanded category, and only when none is open
        /// does it leave the page.
        /// </summary>
        public void GoBack()
        {
            try
            {
                if (ShowMoreResults)
                {
                    //on back, reset data to default
                    ShowMoreResults = false;
                    ViewMoreCategoryName = string.Empty;
                    // An empty list rather than null, so anything that reads the collection after
                    // closing does not get null.
                    ViewMoreItemsCollection = new List<ProductFinderResultsBO>();
                }
                else
                {
                    // A modal stack that is not empty means this page was shown modally, so it
                    // pops the modal; otherwise it pops the navigation stack; neither task is
                    // awaited.
                    if (currentNavObj.ModalStack.Count > 0) { currentNavObj.PopModalAsync(); } else { currentNavObj.PopAsync(); }
                }

                // The heading is restored in both branches, so it is rewritten even while the page
                // is popping.
                if (isSearch)
                {
                    isTabEnabled = true;
                    ViewMoreCategoryName = key.ToUpper();
                }
                else
                {
                    ViewMoreCategoryName = "PRODUCT FINDER";
                }
            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }

        #endregion

        #region "Private"

        /// <summary>
        /// Finder version of expand: it keeps every item of the category, with no tab filter and no
        /// duplicate removal by name.
        /// </summary>
        private void DisplayAllFilterResults(string CategoryID)
        {
            try
            {
                ViewMoreCategoryName = string.Empty;
                isTabEnabled = false;
                // The match ignores case, so "ABC" and "abc" count as one category; a null
                // categoryId on any item throws and the catch logs it.
                ViewMoreItemsCollection = SearchResults.Where(x => (x.categoryId).Equals(CategoryID, StringComparison.OrdinalIgnoreCase))?.ToList();
                // Takes the first non-blank category name and falls back to an empty string, so an
                // empty category does not throw here, unlike the search version.
                ViewMoreCategoryName = (ViewMoreItemsCollection.Where(x => !string.IsNullOrWhiteSpace(x.categoryName)).FirstOrDefault()?.categoryName)?.ToUpper() ?? string.Empty;
                ShowMoreResults = true;
            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }

        private void DisplayProductDetail(ProductFinderResultsBO itemSelectedBO)
        {
            try
            {
                // Trimming turns "{ABC-1}" or " {ABC-1} " into "ABC-1" before the detail page
                // receives it.
                currentNavObj.PushAsync(new ProductDetailPage(itemSelectedBO.id.TrimStart(new[] { '{', ' ' }).TrimEnd(new[] { '}', ' ' })), true);
            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }

        /// <summary>
        /// Toggles a favourite both in the item's flag and in local storage, with the trimmed id as
        /// the storage key.
        /// </summary>
        private void FavouriteProduct(ProductFinderResultsBO product)
        {
            try
            {
                //Set fav, Icon
                product.IsFavourite = !product.IsFavourite;
                var tableCreation = new TableCreation();

                // Existence in storage, not the flag just flipped, decides between deleting and
                // inserting, so the two can drift apart if they were already out of step.
                if (tableCreation.CheckFavBO((product.id).TrimStart(new[] { '{', ' ' }).TrimEnd(new[] { '}', ' ' })))
                {
                    tableCreation.DeleteFavItem((product.id).TrimStart(new[] { '{', ' ' }).TrimEnd(new[] { '}', ' ' }));
                }
                else
                {
                    // The stored record copies both the resolved image URL and the raw source, so
                    // it can be shown later without this response.
                    tableCreation.DB_storeFavProducts(new FavoriteBO()
                    {
                        displayName = product.displayName,
                        productId = product.id.TrimStart(new[] { '{', ' ' }).TrimEnd(new[] { '}', ' ' }),

                        Image_url = product.squareImage?.imageUrl,
                        isGallery = product.isGallery,
                        media_url = product.squareImage?.src,

                        key = product.key,
                        newProducts = product.newProducts,
                        url = product.url,
                        productCategory = product.categoryName,
                    });
                }
            }
            catch (Exception ex)
            {
				ExceptionHandling.writeExceptionData(ex.ToString());
			}
        }

        #endregion

        #endregion
    }
}
