/*
 * Loads product, category, banner and gallery data over HTTP, deserializes the JSON with
 * Newtonsoft, fixes up image URLs and layout heights, and publishes the results through properties
 * inherited from ProductsModel. The constructor overload chooses the path: the bool one sets a
 * font size and loads the tabbed category page, a string id or a gallery-URL ProductType loads a
 * gallery sub-list, a GalleryBO loads a gallery list, and any other ProductType loads its
 * products. Each fetch checks connectivity and throws a marker exception on a non-success status,
 * which its own catch retries by calling itself, counted in the one shared retrycount field.
 * Errors are logged through ExceptionHandling.writeExceptionData and are not passed back to
 * callers, and a single progress popup is pushed and removed around the requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.Models;
using DorraLio.Views.Popup;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DorraLio.ViewModels
{
    public class ProductsViewModel : ProductsModel
    {
        /// <summary>
        /// One popup instance serves every fetch method; its IsProgressBarVisible flag records
        /// whether it is on the popup stack, so nested or chained calls push it at most once and
        /// skip removing it when it is already hidden.
        /// </summary>
        Popup_ProgressBar progressBar = new Popup_ProgressBar();
        /// <summary>
        /// Holds the full list from GetProductCategoryList; the tile and slab tabs each build a new
        /// filtered list from it with ToList, so this list itself is never narrowed by tab
        /// switching.
        /// </summary>
        public List<ProductType> AllproductCategoryList = new List<ProductType>();
        /// <summary>
        /// Filled by GetOuterLimitProductList; the outer-limit tab filters it, and onPageLoad
        /// appends it to the sub-category list.
        /// </summary>
        public List<ProductType> OuterproductCategoryList = new List<ProductType>();
        /// <summary>
        /// Set only by the ProductType constructor; GetProductsList(false) reads its key, so that
        /// path needs this field set.
        /// </summary>
        private ProductType productType;
        private GalleryBO galleryCategory;
        private bool isGallery;
        private List<ProductType> productTypes;
        /// <summary>
        /// Shared by every fetch method: it is reset to 0 on success or on final failure, and
        /// incremented before each retry. Because the check is retrycount &lt; 3, one request can
        /// be sent at most four times: failures at 0, 1 and 2 each retry, and the fourth failure at
        /// 3 resets the counter and rethrows.
        /// </summary>
        int retrycount;

        /// <summary>
        /// Sizes the category font from the screen width in pixels, for example 720 gives 14 and
        /// 1440 gives 16, then starts the page load. onPageLoad is async void, so the constructor
        /// returns before any data arrives, and the properties fill in later.
        /// </summary>
        public ProductsViewModel(bool isProductList = false)
        {
            try
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                var screenWidth = mainDisplayInfo.Width;
                if (screenWidth <= 480)
                {
                    ProductCategoryFontSize = 13;
                }
                else if (screenWidth <= 1080)
                {
                    ProductCategoryFontSize = 14;
                }
                else
                {
                    ProductCategoryFontSize = 16;
                }
                onPageLoad(isProductList);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Starts the gallery sub-list fetch without awaiting it; the returned Task is dropped, and
        /// its failures are logged inside GetGallerySubist.
        /// </summary>
        public ProductsViewModel(string id)
        {
            GetGallerySubist(id);
        }
        /// <summary>
        /// No try/catch here, so a null productType or a null url throws out of the constructor.
        /// Line breaks are removed before HTMLToText runs; otherwise it would turn them into
        /// spaces, so "a\nb" becomes "ab" rather than "a b".
        /// </summary>
        public ProductsViewModel(ProductType productType)
        {
            if (!string.IsNullOrWhiteSpace(productType.description)) {
                description = HTMLToText(productType.description.Trim().Replace("\n", string.Empty).Replace("\r", string.Empty));
                DescriptionVisibleState = true;
            }
            else
            {
                DescriptionVisibleState = false;
            }
            this.productType = productType;
            // The url decides the loader: commercial and inspiration-by-room URLs load a sub-list
            // by id, browse-by-material loads a gallery list by key, and every other url loads the
            // category's products.
            if (productType.url.Contains("gallery/commercial") || productType.url.Contains("gallery/inspiration-by-room"))
            {
                GetGallerySubist(productType.id);
            }
            else if (productType.url.Contains("gallery/browse-by-material"))
            {
                GetGalleryList(productType.key);
            }
            else
            {
                onProductsPageLoad();
            }
        }

        /// <summary>
        /// Fetches the gallery sub-category for id and replaces ProductsList with its images, one
        /// entry per productId, each with a resolved image URL and a favourite flag.
        /// </summary>
        public async Task GetGallerySubist(string id)
        {
            try
            {
                CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();
                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        // Pushed only when not already visible, so a retry that re-enters this
                        // method does not stack a second popup.
                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await PopupNavigation.Instance.PushAsync(progressBar, true);
                        }
                        var client = new System.Net.Http.HttpClient();
                        var response = await client.GetAsync(Constant.sub_Category_url + id);
                        if (response.IsSuccessStatusCode)
                        {
                            retrycount = 0;
                            var content = await response.Content.ReadAsStringAsync();
                            var root = JsonConvert.DeserializeObject<GallerySubBO>(content);
                            // Items missing a productId or a displayName are dropped; grouping by
                            // productId then keeps the first item of each group in response order,
                            // so productIds A, A, B yield the first A and then B.
                            var galleryImages = root.galleryImages.Where(p => !string.IsNullOrWhiteSpace(p.productId) && !string.IsNullOrWhiteSpace(p.displayName)).GroupBy(p => p.productId)
                           .Select(g => g.FirstOrDefault())
                           .ToList();
                            ProductsList = new System.Collections.ObjectModel.ObservableCollection<ProductBO>(galleryImages);
                            ProductsList.ForEach(x =>
                            {
                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    // A src containing "http" anywhere is used as it is; otherwise
                                    // it is treated as site-relative, so "/img/x.jpg" becomes
                                    // App.site_url + "/img/x.jpg".
                                    x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                                // Braces and spaces are trimmed from both ends before the local
                                // favourites lookup, so "{ABC}" is checked as "ABC".
                                x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' '));
                            });
                        }
                        else
                        {
                            // The catch below recognises this message and retries only for it;
                            // network or JSON exceptions are rethrown at once and logged.
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The retry awaits a recursive call. On the last failure, the innermost
                        // call rethrows to its own outer catch, which logs it; each caller's await
                        // then completes normally, so the error is logged once.
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetGallerySubist(id);
                        }
                        else
                        {
                            retrycount = 0;
                            throw ex;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            // Runs after success or a logged failure. In a retry chain the innermost call hides
            // the popup first, and the outer calls find the flag already false. The stack-count
            // check skips removal when no popup is on the stack.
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
        /// Stores the gallery arguments and starts loading the list for galleryCategory.category;
        /// the load is not awaited.
        /// </summary>
        public ProductsViewModel(GalleryBO galleryCategory, bool isGallery)
        {
            try
            {
                this.isGallery = isGallery;
                this.galleryCategory = galleryCategory;
                onGalleryPageLoad(galleryCategory);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Performs no fetch: it exposes the given list directly as productCategoryList.
        /// </summary>
        public ProductsViewModel(List<ProductType> productTypes)
        {
            this.productTypes = productTypes;
            productCategoryList = productTypes;
        }
        /// <summary>
        /// async void wrapper, so its caller cannot await it; it uses the gallery's category as the
        /// key for GetGalleryList.
        /// </summary>
        public async void onGalleryPageLoad(GalleryBO galleryCategory)
        {
            try
            {
                await GetGalleryList(galleryCategory.category);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Maps three fixed keys to their own endpoints; any other key is appended to the gallery
        /// sub-category URL, and its items are marked as gallery favourites. The result replaces
        /// productCategoryList.
        /// </summary>
        public async Task GetGalleryList(string key)
        {
            try
            {
                CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();
                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        var client = new System.Net.Http.HttpClient();
                        string url;
                        bool isProduct = false;
                        if (key.Equals("browse-by-material"))
                        {
                            url = Constant.Browse_Material_API_Url;
                        }
                        else if (key.Equals("inspiration-by-room"))
                        {
                            url = Constant.inspiration_by_room_API_Url;
                        }
                        else if (key.Equals("commercial"))
                        {
                            url = Constant.commercial_API_Url;
                        }
                        else
                        {
                            url = Constant.gallery_subcategoey_API_Url + key;
                            // Only the key-suffixed sub-category URL counts as a product list; the
                            // three fixed gallery endpoints leave IsGalleryFav as deserialized.
                            isProduct = true;
                        }
                        var response = await client.GetAsync(url);
                        if (response.IsSuccessStatusCode)
                        {
                            retrycount = 0;
                            var content = await response.Content.ReadAsStringAsync();
                            productCategoryList = JsonConvert.DeserializeObject<List<ProductType>>(content);
                            productCategoryList.ForEach(x =>
                            {
                                if (isProduct)
                                {
                                    x.IsGalleryFav = true;
                                }
                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                                // The id is trimmed of surrounding braces and spaces before the
                                // favourites lookup, the same as the productId in the other
                                // loaders.
                                x.isFav = new TableCreation().CheckFavBO(x?.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                            });
                        }
                        else
                        {
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (Exception ex)
                    {
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetGalleryList(key);
                            // Returning here is what stops the code below from resetting the
                            // counter and rethrowing after a retry that has already handled the
                            // outcome.
                            return;
                        }
                        retrycount = 0;
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Loads the products for the category held in productType; it is started from the
        /// ProductType constructor without being awaited.
        /// </summary>
        public async void onProductsPageLoad()
        {
            try
            {
                await GetProductsList(false);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// The order matters for the tabbed page. GetOuterLimitProductList must run before
        /// GetSubCategoryList, because the sub-category list appends OuterproductCategoryList.
        /// productCategoryList briefly holds the outer-limit list, is then cleared, and is refilled
        /// by GetProductCategoryList. The tab commands are assigned only after every awaited load
        /// finishes.
        /// </summary>
        public async void onPageLoad(bool isProductList = false)
        {
            try
            {
                if (!isProductList)
                {
                    TileTabTextColor = Color.Black;
                    SlabTabtextColor = Color.Gray;
                    OuterLimitTabtextColor = Color.Gray;
                    IsTileSelected = true;
                    IsTileBorderLineVisible = false;
                    IsSlabBorderLineVisible = true;
                    IsOuterLimitBorderLineVisible = true;
                    await GetProductBanner();
                    await GetOuterLimitProductList();
                    await GetSubCategoryList(GetOuterproductCategoryList());

                    // Clears the outer-limit list that GetOuterLimitProductList left in
                    // productCategoryList before the category fetch replaces it.
                    productCategoryList = null;
                    await GetProductCategoryList();

                    // Tiles are the default tab, matching the black tile text and the hidden tile
                    // border set above.
                    productCategoryList = AllproductCategoryList.Where(x => x.isTile == true).ToList();


                    SelectTileCommand = new Command(SelectTileCommandClick);
                    SelectSlabCommand = new Command(SelectSlabCommandClick);
                    SelectOuterCommand = new Command(SelectOuterLimitCommandClick);
                }
                else
                {
                    // With isProductList set, only the new-products list is loaded; the tab
                    // colours and commands are left unset.
                    await GetProductsList(true);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Each tab handler uses the same pattern: the chosen tab gets black text and a hidden
        /// border line, the other two get gray text and a visible border line, and then
        /// productCategoryList is rebuilt for that tab. Slabs are the categories whose isTile is
        /// false.
        /// </summary>
        void SelectSlabCommandClick(object obj)
        {
            try
            {
                SlabTabtextColor = Color.Black;
                TileTabTextColor = Color.Gray;
                OuterLimitTabtextColor = Color.Gray;
                IsSlabSelected = true;
                IsTileSelected = false;
                IsOuterLimitSelected = false;
                IsSlabBorderLineVisible = false;
                IsTileBorderLineVisible = true;
                IsOuterLimitBorderLineVisible = true;
                productCategoryList = AllproductCategoryList.Where(x => x.isTile == false).ToList();
            }
            catch (Exception ex)
            {


            }
        }
        /// <summary>
        /// Restores the default tile view from AllproductCategoryList, keeping only items whose
        /// isTile is true.
        /// </summary>
        void SelectTileCommandClick(object obj)
        {
            try
            {
                TileTabTextColor = Color.Black;
                SlabTabtextColor = Color.Gray;
                OuterLimitTabtextColor = Color.Gray;
                IsTileSelected = true;
                IsSlabSelected = false;
                IsOuterLimitSelected = false;
                IsTileBorderLineVisible = false;
                IsSlabBorderLineVisible = true;
                IsOuterLimitBorderLineVisible = true;
                productCategoryList = AllproductCategoryList.Where(x => x.isTile == true).ToList();
            }
            catch (Exception ex)
            {


            }
        }
        /// <summary>
        /// Keeps only outer-limit items whose url splits on '/' into exactly five parts. A leading
        /// slash adds an empty first part, so "/a/b/c/d" gives five parts and is kept, while
        /// "/a/b/c" gives four and is dropped.
        /// </summary>
        void SelectOuterLimitCommandClick(object obj)
        {
            try
            {
                TileTabTextColor = Color.Gray;
                SlabTabtextColor = Color.Gray;
                OuterLimitTabtextColor = Color.Black;
                IsOuterLimitSelected = true;
                IsSlabSelected = false;
                IsTileSelected = false;
                IsOuterLimitBorderLineVisible = false;
                IsTileBorderLineVisible = true;
                IsSlabBorderLineVisible = true;
                productCategoryList = OuterproductCategoryList.Where(x => x.url.Split('/').Length == 5).ToList();
            }
            catch (Exception ex)
            {


            }
        }
        /// <summary>
        /// Returns the field itself rather than a copy, so GetSubCategoryList appends the current
        /// outer-limit items.
        /// </summary>
        public List<ProductType> GetOuterproductCategoryList()
        {
            return OuterproductCategoryList;
        }
        /// <summary>
        /// Loads the product categories into productSubCategoryList and appends the given
        /// outer-limit items after them. If the response deserializes to null, the ForEach is
        /// skipped, AddRange throws, and the error is logged without a retry.
        /// </summary>
        public async Task GetSubCategoryList(List<ProductType> outerproductCategoryList)
        {
            try
            {
                CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();
                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        var client = new System.Net.Http.HttpClient();
                        var response = await client.GetAsync(Constant.Product_Category_API_Url);

                        if (response.IsSuccessStatusCode)
                        {
                            retrycount = 0;
                            var content = await response.Content.ReadAsStringAsync();
                            productSubCategoryList = JsonConvert.DeserializeObject<List<ProductType>>(content);
                            productSubCategoryList?.ForEach(x =>
                            {
                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                                // The image height is 21.5% of the larger screen dimension, and
                                // NewicHeight is 35% of that: with a height of 800 and a width of
                                // 400 this gives 172 and 60.2.
                                x.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.215 : App.screen_width * 0.215;
                                x.NewicHeight = (x.Product_Image_hight) * 0.35;
                                x.description = HTMLToText(x.description);
                            });

                            productSubCategoryList.AddRange(outerproductCategoryList);
                        }
                        else
                        {
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (Exception ex)
                    {
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            // The retry re-reads OuterproductCategoryList rather than reusing the
                            // parameter.
                            await GetSubCategoryList(GetOuterproductCategoryList());
                        }
                        else
                        {
                            retrycount = 0;
                            throw ex;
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
        /// Null input returns null. Whitespace is collapsed first, so the newlines added later
        /// before br and p tags survive into the result. Entities are decoded before tags are
        /// stripped, so "&amp;lt;b&amp;gt;" becomes "&lt;b&gt;" and is then removed. For example,
        /// "&lt;p class='x'&gt;A&amp;amp;B&lt;br&gt;C&lt;/p&gt;" becomes "\nA&amp;B\nC".
        /// </summary>
        public string HTMLToText(string HTMLCode)
        {
            if (HTMLCode == null) return null;
            // Remove new lines since they are not visible in HTML  
            HTMLCode = HTMLCode.Replace("\n", " ");
            // Remove tab spaces  
            HTMLCode = HTMLCode.Replace("\t", " ");
            // Remove multiple white spaces from HTML  
            HTMLCode = System.Text.RegularExpressions.Regex.Replace(HTMLCode, @"\s+", " ");
            // Remove HEAD tag  
            HTMLCode = System.Text.RegularExpressions.Regex.Replace(HTMLCode, "<head.*?</head>", ""
                                , System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            // Remove any JavaScript  
            HTMLCode = System.Text.RegularExpressions.Regex.Replace(HTMLCode, "<script.*?</script>", ""
              , System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            // Replace special characters like &, <, >, " etc.  
            System.Text.StringBuilder sbHTML = new System.Text.StringBuilder(HTMLCode);
            // Note: There are many more special characters, these are just  
            // most common. You can add new characters in this arrays if needed  
            string[] OldWords = {"&nbsp;", "&amp;", "&quot;", "&lt;",
   "&gt;", "&reg;", "&copy;", "&bull;", "&trade;","&#39;",
   "&#038;", "&#8211;"};
            // Paired by index with OldWords, so both arrays must keep the same length and order.
            // Replacement runs in array order, so "&amp;lt;" first becomes "&lt;" and then "<".
            string[] NewWords = { " ", "&", "\"", "<", ">", "®", "©", "•", "™", "'", "&", "–" };
            for (int i = 0; i < OldWords.Length; i++)
            {
                sbHTML.Replace(OldWords[i], NewWords[i]);
            }
            // Check if there are line breaks (<br>) or paragraph (<p>)  
            sbHTML.Replace("<br>", "\n<br>");
            // Only "<br>" and "<br " get a newline; a form such as "<br/>" is removed by the final
            // strip without a line break.
            sbHTML.Replace("<br ", "\n<br ");
            // Only paragraph tags with attributes match "<p "; a bare "<p>" gets no newline.
            sbHTML.Replace("<p ", "\n<p ");
            // Finally, remove all HTML tags and return plain text  
            return System.Text.RegularExpressions.Regex.Replace(
                     sbHTML.ToString(), @"<[^>]*>", "");
        }

        /// <summary>
        /// Chooses the new-products URL or the category-items URL built from productType.key; the
        /// second path needs the ProductType constructor to have set productType. Every item is
        /// enriched first, and duplicates are then removed by displayName rather than by productId,
        /// keeping the first item of each name. Items with a blank displayName are dropped.
        /// </summary>
        public async Task GetProductsList(bool isNew = false)
        {
            try
            {
                CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();
                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await PopupNavigation.Instance.PushAsync(progressBar, true);
                        }
                        var client = new System.Net.Http.HttpClient();
                        string url = "";
                        if (isNew)
                        {
                            url = Constant.New_Products_API_Url;
                        }
                        else
                        {
                            url = Constant.Product_Category_Items_API_Url + productType.key;
                        }

                        var response = await client.GetAsync(url);

                        if (response.IsSuccessStatusCode)
                        {
                            retrycount = 0;
                            var content = await response.Content.ReadAsStringAsync();
                            // If the body deserializes to null, the ObservableCollection
                            // constructor throws ArgumentNullException, which is not retried and
                            // is logged.
                            var products = new System.Collections.ObjectModel.ObservableCollection<ProductBO>(JsonConvert.DeserializeObject<List<ProductBO>>(content));
                            products.ForEach(x =>
                            {
                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                                // The null-conditional call passes null to the favourites check
                                // when productId is missing, instead of throwing.
                                x.isFav = new TableCreation().CheckFavBO(x.productId?.TrimStart('{', ' ').TrimEnd('}', ' '));

                                x.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.215 : App.screen_width * 0.215;
                                x.NewicHeight = (x.Product_Image_hight) * 0.35;
                            });

                            /**************** Removing repetative products from list - START *********************/
                            var productBOs = products.Where(p => !string.IsNullOrWhiteSpace(p.displayName)).GroupBy(p => p.displayName)
                              .Select(g => g.FirstOrDefault())
                              .ToList();
                            /**************** Removing repetative products from list - END *********************/
                            ProductsList = new System.Collections.ObjectModel.ObservableCollection<ProductBO>(productBOs);
                        }
                        else
                        {
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (Exception ex)
                    {
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetProductsList(isNew);
                        }
                        else
                        {
                            retrycount = 0;
                            throw ex;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            // The same hide step as in GetGallerySubist: in a retry chain the innermost call
            // removes the popup, and the outer calls skip removal.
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
        /// Loads the products-page banner and its slides. On success the popup stays visible for
        /// the loaders that follow; it is hidden here only on a final failure.
        /// </summary>
        public async Task GetProductBanner()
        {
            try
            {
                CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();

                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    if (!progressBar.IsProgressBarVisible)
                    {
                        progressBar.IsProgressBarVisible = true;
                        await PopupNavigation.Instance.PushAsync(progressBar, true);
                    }
                    try
                    {
                        var client = new System.Net.Http.HttpClient();
                        var response = await client.GetAsync(App.APIURL + "/api/v1/mobi/getproductspagebanner");

                        if (response.IsSuccessStatusCode)
                        {
                            retrycount = 0;
                            var content = await response.Content.ReadAsStringAsync();
                            ProductBanner = JsonConvert.DeserializeObject<HomePageBanners>(content);
                            // ToList copies the slides into the slides property; a null slides
                            // collection throws and is logged.
                            slides = ProductBanner.slides.ToList();

                            slides.ForEach(x =>
                            {
                                if (!string.IsNullOrWhiteSpace(x.image?.src))
                                {
                                    x.image.imageUrl = Convert.ToString(x.image.src).Contains("http") ? x.image?.src : App.site_url + x.image?.src;
                                }
                                // The secondary headline is shown only when the slide has a
                                // secondaryCta.
                                x.secondaryHeadlineVisiblity = x.secondaryCta == null ? false : true;
                            });
                        }
                        else
                        {
                            throw new Exception("DorraLio_APIFailed");
                        }
                        // Leaving here on success skips the catch-block cleanup; the popup is left
                        // visible on purpose for the next loader to remove.
                        return;
                    }
                    catch (Exception ex)
                    {
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetProductBanner();
                            return;
                        }
                        retrycount = 0;
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when the error is not retried or the retries are used up, so the
                // popup opened above is removed before logging.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Loads every product type into productCategoryList and keeps the same list as
        /// AllproductCategoryList for the tile and slab tab filters. It hides the popup on success.
        /// </summary>
        public async Task GetProductCategoryList()
        {
            try
            {
                CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();

                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        var client = new System.Net.Http.HttpClient();
                        var response = await client.GetAsync(Constant.getproducttypesandholders_API_Url);

                        if (response.IsSuccessStatusCode)
                        {
                            retrycount = 0;
                            var content = await response.Content.ReadAsStringAsync();
                            productCategoryList = JsonConvert.DeserializeObject<List<ProductType>>(content);
                            productCategoryList?.ForEach(x =>
                            {
                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                                x.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.215 : App.screen_width * 0.215;
                                x.NewicHeight = (x.Product_Image_hight) * 0.35;
                            });

                            // Both fields refer to one list instance; the tab filters use ToList,
                            // so later tab changes never modify it.
                            AllproductCategoryList = productCategoryList;
                        }
                        else
                        {
                            throw new Exception("DorraLio_APIFailed");
                        }

                        // Removes a popup left open by an earlier loader, such as
                        // GetProductBanner; in onPageLoad it is usually already hidden by
                        // GetOuterLimitProductList.
                        if (progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = false;
                            if (PopupNavigation.Instance.PopupStack.Count > 0)
                            {
                                await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetProductCategoryList();
                            return;
                        }
                        retrycount = 0;
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Loads the outer-limit categories through productCategoryList and keeps that list as
        /// OuterproductCategoryList, which GetSubCategoryList and the outer-limit tab read. It
        /// hides the popup on success.
        /// </summary>
        public async Task GetOuterLimitProductList()
        {
            try
            {
                CheckInternetConnectivity checkInternetConnectivity = new CheckInternetConnectivity();

                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        var client = new System.Net.Http.HttpClient();
                        var response = await client.GetAsync(Constant.Outerlimit_API_Url);

                        if (response.IsSuccessStatusCode)
                        {
                            retrycount = 0;
                            var content = await response.Content.ReadAsStringAsync();
                            productCategoryList = JsonConvert.DeserializeObject<List<ProductType>>(content);
                            productCategoryList?.ForEach(x =>
                            {
                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                                x.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.215 : App.screen_width * 0.215;
                                x.NewicHeight = (x.Product_Image_hight) * 0.35;
                            });

                            OuterproductCategoryList = productCategoryList;
                        }
                        else
                        {
                            throw new Exception("DorraLio_APIFailed");
                        }

                        // In onPageLoad this is the first step after GetProductBanner, so it is
                        // the one that normally removes the banner's popup.
                        if (progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = false;
                            if (PopupNavigation.Instance.PopupStack.Count > 0)
                            {
                                await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetOuterLimitProductList();
                            return;
                        }
                        retrycount = 0;
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

    }
}
