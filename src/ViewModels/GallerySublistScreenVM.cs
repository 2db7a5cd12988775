/*
 * Drives a screen that shows the sub-items of one gallery category as a carousel, with details, an
 * indicator strip and favourite toggles. Construction starts GetGallerySubist, which downloads the
 * sub-list, drops blank and duplicate entries, fills ProductsList, marks stored favourites and
 * then loads the first item's details through GetProductDetails. Each later carousel move runs
 * findIndicatorPosition and GetProductDetails again for the item now shown. Both network methods
 * share one progress popup and one retry counter, and both treat a non-success HTTP status as a
 * failure that can be retried. Favourites are written to and read back from the local store
 * through TableCreation, keyed by an id with braces and spaces trimmed.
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
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DorraLio.ViewModels
{
    /// <summary>
    /// Inherits the bound properties it sets, such as ProductsList, ProductDetail and the
    /// visibility flags, from ProductsModel.
    /// </summary>
    public class GallerySublistScreenVM : ProductsModel
    {
        #region Data Memebers
        private ProductType productType;
        public ProductBO product = new ProductBO();
        private GalleryBO galleryCategory;

        /// <summary>
        /// Supplies the fallback image for addFavouriteProducts when the product detail has no
        /// square image.
        /// </summary>
        public GalleryPhoto galleryPhoto = new GalleryPhoto();
        bool isGallery;
        public bool isSubGallery;
        /// <summary>
        /// One popup instance shared by both network methods. Its IsProgressBarVisible flag, not
        /// the popup stack, decides whether to push it, so nested and retried calls push it at most
        /// once.
        /// </summary>
        private Popup_ProgressBar progressBar = new Popup_ProgressBar();
        List<GalleryPhoto> galleryPhotosAPI;
        public List<ProductType> AllproductCategoryList = new List<ProductType>();
        /// <summary>
        /// Counts consecutive failed requests for whichever network method is running. Both methods
        /// reset it to zero on success or when giving up, which limits a call to three retries,
        /// four requests in total.
        /// </summary>
        private int retrycount = 0;
        /// <summary>
        /// Copied into the url of favourites saved by addFavouriteProducts.
        /// </summary>
        public string url;
        #endregion

        #region Constructor
        public GallerySublistScreenVM(ProductType productType)
        {
            try
            {
                Displayname = true;
                this.productType = productType;
                // The load is started without awaiting, so the constructor returns before
                // ProductsList is filled. Failures inside the load are caught and logged there,
                // not by the catch below.
                GetGallerySubist(productType.id);

                // The favourite command toggles the whole gallery category, not the item currently
                // shown in the carousel.
                FavouriteIconClicked = new Command(Fav_gallery_iconTapped);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// Saves the product whose details are shown as a non-gallery favourite, then swaps the add
        /// and remove buttons. The stored image is the detail's square image or, when that src is
        /// blank, galleryPhoto.mediaUrl, and Image_url repeats the same value.
        /// </summary>
        public void addFavouriteProducts()
        {
            try
            {
                FavoriteBO fav = new FavoriteBO();
                fav.displayName = this.ProductDetail?.displayName;
                fav.productId = this.ProductDetail?.productId;
                fav.key = this.ProductDetail?.key;
                fav.productCategory = this.ProductDetail?.category;
                fav.isGallery = false;
                fav.url = url;
                fav.media_url = !string.IsNullOrWhiteSpace(this.ProductDetail?.squareImage?.src) ? this.ProductDetail?.squareImage?.src : galleryPhoto.mediaUrl;
                fav.Product_Image_hight = 0;
                // Unlike the lines above, this reads ProductDetail without a null check, so with
                // no details loaded it throws, the catch logs it and nothing is stored.
                fav.newProducts = ProductDetail.newProduct;
                fav.Image_url = fav.media_url;

                new TableCreation().DB_storeFavProducts(fav);
                add_fav_Isvisible = false;
                remove_fav_IsVisible = true;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Deletes the shown product's favourite by its trimmed id, so "{AB12 }" becomes "AB12",
        /// the same form used when favourites are checked. It then shows the add button again.
        /// </summary>
        public void removeFav()
        {
            try
            {
                string id = ProductDetail?.productId.TrimStart('{', ' ').TrimEnd('}', ' ');
                new TableCreation().DeleteFavItem(id);
                add_fav_Isvisible = true;
                remove_fav_IsVisible = false;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Toggles the screen's gallery category as a favourite. Adding stores it with isGallery
        /// true and its square image, and removing deletes it by trimmed id. In both paths isFav is
        /// then re-read from the store, so it matches what was actually saved.
        /// </summary>
        private void Fav_gallery_iconTapped(object obj)
        {
            try
            {
                ProductType gallery = productType;
                if (isFav == false)
                {
                    FavoriteBO fav = new FavoriteBO();
                    fav.displayName = gallery.displayName;
                    fav.key = gallery.key;
                    fav.productId = gallery.id;
                    fav.Product_Image_hight = 0;
                    fav.url = productType?.url;
                    fav.Image_url = gallery.squareImage.imageUrl;
                    fav.media_url = gallery.squareImage.src;
                    if (isFav == false)
                    {
                        isFav = true;
                    }
                    else
                    {
                        isFav = false;
                    }
                    fav.isGallery = true;
                    new TableCreation().DB_storeFavProducts(fav);
                    isFav = new TableCreation().CheckFavBO(gallery.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                }
                else
                {
                    new TableCreation().DeleteFavItem(gallery.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                    isFav = new TableCreation().CheckFavBO(gallery.id.TrimStart('{', ' ').TrimEnd('}', ' '));

                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion

        #region API Methods
        /// <summary>
        /// Loads the sub-list for category id and then the first item's details. When the device is
        /// offline nothing is requested and ProductsList keeps its value. A non-success status
        /// throws the marker exception, which the inner catch turns into a recursive retry; any
        /// other exception, or a fourth failure, is rethrown to the outer catch and logged.
        /// </summary>
        public async Task GetGallerySubist(string id)
        {
            try
            {
                CheckInternetConnectivity internetConnectivity  = new CheckInternetConnectivity();
                if (internetConnectivity.CheckInternetConnection())
                
                {
                    try
                    {
                        // Shown only if not already visible, so a recursive retry does not push a
                        // second popup.
                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(progressBar, true);
                        }
                        var httpClient = new System.Net.Http.HttpClient();
                        var response = await httpClient.GetAsync(Constant.sub_Category_url + id);
                        if (response.IsSuccessStatusCode)
                        {
                            retrycount = 0;
                            GallerySubBO subGallery = JsonConvert.DeserializeObject<GallerySubBO>(await response.Content.ReadAsStringAsync());

                            // Keeps entries with a non-blank productId and displayName, then keeps
                            // one entry per productId, the first one seen. Ids A, B, A give A (its
                            // first copy) and B.
                            var uniqueProducts = subGallery.galleryImages
                                                 .Where(p => (!string.IsNullOrWhiteSpace(p.productId) && !string.IsNullOrWhiteSpace(p.displayName)))
                                               .GroupBy(p => p.productId)
                                              .Select(group => group.FirstOrDefault())
                                              .ToList();
                            this.ProductsList = new System.Collections.ObjectModel.ObservableCollection<ProductBO>(uniqueProducts);

                            ProductsList.ForEach(x =>
                            {
                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    // A src containing "http" is kept as it is. Any other value,
                                    // such as a relative path, is prefixed with App.site_url.
                                    x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                                // Each item's favourite flag comes from the local store. productId
                                // cannot be blank here because of the filter above.
                                x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' '));
                            });

                            if (ProductsList != null && ProductsList.Count > 0)
                            {
                                findIndicatorPosition(ProductsList[0]);

                                // The command is created only for a non-empty list. It records the
                                // old and new positions before calling findIndicatorPosition,
                                // which compares them to tell a backward swipe from a forward one,
                                // and then loads details for the item now shown.
                                CarouselPositionChangedCommand = new Command(async () =>
                                {
                                    PreviousPosition = CurrentPosition;
                                    CurrentPosition = CarouselImagePosition;
                                    findIndicatorPosition(ProductsList[CarouselImagePosition]);
                                    Displayname = true;
                                    var currentProduct = ProductsList[CarouselImagePosition];

                                    await GetProductDetails(currentProduct.productId);
                                });
                            }
                            // The first item's details load while the progress popup is still up.
                            // GetProductDetails sees it visible, does not push another, and
                            // removes it when done, so the finally below then finds nothing to
                            // hide.
                            if (ProductsList.Count > 0)
                                await GetProductDetails(ProductsList?.FirstOrDefault()?.productId?.ToString());
                        }
                        else
                            throw new Exception("DorraLio_APIFailed");
                    }
                    catch (Exception ex)
                    {
                        // Only the marker from a non-success status is retried. retrycount becomes
                        // 1, 2 and 3 on the three retries, so the fourth failure falls to the else
                        // branch.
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
            finally
            {
                // Runs on every exit, including offline and after logging, and removes the popup
                // only if this call or its retries still mark it visible.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }
            }


        }
        /// <summary>
        /// Chooses which of five indicator slots marks the item and which indicator grid layout to
        /// show. With five or fewer items the slot is the item's index and one grid sized by the
        /// count is used. With more, the first two and last two items keep their own slots and
        /// grids, and every middle item sits in slot 2. For eight items, index 0 gives 0, 1 gives
        /// 1, 5 gives 2, 6 gives 3 and 7 gives 4.
        /// </summary>
        private void findIndicatorPosition(ProductBO productBO)
        {
            int position = ProductsList.Count <= 5 ? ProductsList.IndexOf(productBO) : 2;
            if (ProductsList.IndexOf(productBO) == ProductsList.Count - 1 && ProductsList.Count > 5)
            {
                position = 4;
                IndicatorGRID = IndicatorGrids.GetGrid35777();
            }
            else if ((ProductsList.IndexOf(productBO) == ProductsList.Count - 2) && ProductsList.Count > 5)
            {
                position = 3;
                IndicatorGRID = IndicatorGrids.GetGrid35775();
            }
            else if (ProductsList.IndexOf(productBO) == 1 && ProductsList.Count > 5)
            {
                position = 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
            }
            else if (ProductsList.IndexOf(productBO) == 0 && ProductsList.Count > 5)
            {
                position = 0;
                IndicatorGRID = IndicatorGrids.GetGrid77753();
            }
            else if (ProductsList.Count > 5)
            {
                position = 2;
                IndicatorGRID = IndicatorGrids.GetGrid35753();
            }
            else
            {
                IndicatorGRID = IndicatorGrids.GetGrid55555(ProductsList?.Count ?? 0, position);
            }

            // When the computed slot equals the current one while moving backward, as when
            // stepping back between two middle items, the indicator is nudged one slot left with a
            // different grid and restored 250 ms later, so the move still shows. The forward
            // branch mirrors this to the right.
            if ((IndicatorPosition == position && PreviousPosition > CurrentPosition))
            {
                IndicatorPosition -= 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
                // The delay runs on a separate task so the UI thread is not blocked. The restore
                // is sent back with BeginInvokeOnMainThread because it changes bound properties.
                Task task = new Task(() =>
                {
                    System.Threading.Thread.Sleep(250);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IndicatorPosition += 1;
                        IndicatorGRID = IndicatorGrids.GetGrid35753();
                    });
                });
                task.Start();
            }
            else if ((IndicatorPosition == position && PreviousPosition < CurrentPosition))
            {
                IndicatorPosition += 1;
                IndicatorGRID = IndicatorGrids.GetGrid35775();
                Task task = new Task(() =>
                {
                    System.Threading.Thread.Sleep(250);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IndicatorPosition -= 1;
                        IndicatorGRID = IndicatorGrids.GetGrid35753();
                    });
                });
                task.Start();
            }
            else
            {
                // With no repeat of the same slot, the indicator simply moves to the computed
                // slot.
                IndicatorPosition = position;
            }
        }

        /// <summary>
        /// Fetches details for one item by its trimmed key and binds the details, the description,
        /// the colour variations and the favourite buttons. It shares the progress popup and retry
        /// counter with GetGallerySubist and retries a non-success status up to three times in the
        /// same recursive way. A null body shows an unavailable message, and a final failure shows
        /// the same message as an alert and blanks the shown name.
        /// </summary>
        public async Task GetProductDetails(string productkey)
        {
            try
            {
                Displayname = true;
                CheckInternetConnectivity internetConnectivity = new CheckInternetConnectivity();
                if (internetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(progressBar, true);
                        }
                        var httpClient = new System.Net.Http.HttpClient();
                        var url = Constant.Product_Detailsforsublist_API_Url + productkey.TrimStart('{', ' ').TrimEnd('}', ' ');
                        var response = await httpClient.GetAsync(url);
                        if (response.IsSuccessStatusCode)
                        {
                            retrycount = 0;
                            Product productDetailResult = JsonConvert.DeserializeObject<Product>(await response.Content.ReadAsStringAsync());

                            if (productDetailResult != null)
                            {

                                // On tablets the second and third detail columns are swapped
                                // before binding. Phones bind the response unchanged.
                                if (Device.Idiom == TargetIdiom.Phone)
                                {
                                    ProductDetail = productDetailResult;
                                }
                                else
                                {

                                    string col = productDetailResult.productDetailsCol2;
                                    string col1 = productDetailResult.productDetailsCol3;
                                    productDetailResult.productDetailsCol2 = col1;
                                    productDetailResult.productDetailsCol3 = col;
                                    ProductDetail = productDetailResult;
                                }


                                // The plain description is set first and is replaced by the
                                // gallery top and bottom texts when either is present, top then
                                // bottom when both are. With none of the three, GalleryDesc keeps
                                // its previous value.
                                if (!string.IsNullOrWhiteSpace(ProductDetail.description))
                                {
                                    GalleryDesc = ProductDetail.description;
                                }
                                // These defaults are overwritten by the store check at the end of
                                // this block.
                                add_fav_Isvisible = true;
                                remove_fav_IsVisible = false;

                                if (!string.IsNullOrWhiteSpace(ProductDetail.galleryBottomDescription) && !string.IsNullOrWhiteSpace(ProductDetail.galleryTopDescription))
                                {
                                    GalleryDesc = ProductDetail.galleryTopDescription + ProductDetail.galleryBottomDescription;
                                }
                                else if (string.IsNullOrWhiteSpace(ProductDetail.galleryBottomDescription) && !string.IsNullOrWhiteSpace(ProductDetail.galleryTopDescription))
                                {
                                    GalleryDesc = ProductDetail.galleryTopDescription;
                                }
                                else if (!string.IsNullOrWhiteSpace(ProductDetail.galleryBottomDescription) && string.IsNullOrWhiteSpace(ProductDetail.galleryTopDescription))
                                {
                                    GalleryDesc = ProductDetail.galleryBottomDescription;
                                }

                                variations = ProductDetail.variations?.ToList();

                                variations?.ForEach(x =>
                                {
                                    if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                    {
                                        x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                    }
                                    // Each variation's image height is 15.5% of the longer screen
                                    // side, so 800 by 400 gives 124.
                                    x.Product_Image_hight = (App.screen_height > App.screen_width ? (App.screen_height * 0.155) : (App.screen_width * 0.155));
                                    // Grouping shows only for a variation with more than one
                                    // nested variation.
                                    x.groupingVisibilty = x.variations?.Count > 1 ? true : false;
                                });

                                if (variations == null || variations.Count < 1)
                                {
                                    variations = new List<Variation>();
                                    IsavailablecolorVisible = false;
                                    HideAvailableColorVisiblity = true;
                                }
                                else
                                {
                                    IsavailablecolorVisible = true;
                                    HideAvailableColorVisiblity = false;

                                    // Sets the height of the colour grid at three per row. Seven
                                    // variations give 2 full rows plus a partial one, so 3 rows
                                    // times CollectionItemHeight. Six give exactly 2 rows, and up
                                    // to 3 give one row.
                                    int fullRows = variations.Count / 3;
                                    int remainder = (variations.Count % 3);
                                    if (variations.Count <= 3) {

                                        AvailableColorHeight = CollectionItemHeight;

                                    } else { 
                                        
                                         AvailableColorHeight = CollectionItemHeight * ((remainder == 0) ? fullRows : (fullRows+ 1));
                                     }
                                }

                                var check = new TableCreation().CheckFavBO(productkey.TrimStart('{', ' ').TrimEnd('}', ' '));
                                add_fav_Isvisible = check ? false : true;
                                remove_fav_IsVisible = check ? true : false;
                            }
                            else
                            {
                                HideAvailableColorVisiblity = true;
                                // iOS gets a modal alert. Other platforms get a short toast
                                // through the IMessage service.
                                if (Device.RuntimePlatform == "iOS")
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Oops!", "This product is unavailable on our mobile app. Please visit our website at " + App.site_url + " for more information about this product.", "OK");
                                else
                                    DependencyService.Get<IMessage>().ShortAlert("Oops! This product is unavailable on our mobile app. Please visit our website at " + App.site_url + " for more information about this product.");
                            }
                        }
                        else
                            throw new Exception("DorraLio_APIFailed");
                    }
                    catch (Exception ex)
                    {
                        // Uses the same marker test as GetGallerySubist. The counter is shared and
                        // starts from whatever the last success or give-up path reset it to.
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            Displayname = true;
                            retrycount++;
                            await GetProductDetails(productkey);
                        }
                        else
                        {
                            retrycount = 0;
                            HideAvailableColorVisiblity = true;
                            // The alert is not awaited, so the name is cleared and hidden at once.
                            _ = Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Oops!", "This product is unavailable on our mobile app. Please visit our website at " + App.site_url + " for more information about this product.", "OK");
                            ProductDetail.displayName = "";
                            Displayname = false;
                        }
                    }
                }
                // Runs whether or not the device is online, and clears every popup on the stack,
                // not only the progress bar.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                    }
                }
            }
            catch (Exception ex)
            {

                // On an unexpected exception the popup is removed by itself before logging, so the
                // screen is not left covered by it.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        #endregion
    }
}
