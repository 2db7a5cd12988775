/*
 * Fetches one product's details for a gallery detail screen and turns them into bound state:
 * description text, a carousel photo list with the product's square image first, colour
 * variations, favorite flags and a page-indicator layout. Both constructors start
 * GetProductDetails without awaiting it, so this state fills in after construction returns.
 * GetProductDetails shows a progress popup, requests the product JSON over HTTP, calls itself
 * again after an unsuccessful status up to three times, and closes the popup when done.
 * findIndicatorPosition picks the indicator grid and dot position for the visible photo. The
 * carousel position command, created once the photos are loaded, reruns it after each move.
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.Models;
using DorraLio.Views.Popup;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DorraLio.ViewModels
{
    public class GalleryDetailPageVM : ProductsModel
    {
        /// <summary>
        /// Filled from the API with null entries dropped and the square image moved to the front.
        /// </summary>
        public List<GalleryPhoto> galleryPhotosAPI;
        public string url;
        /// <summary>
        /// Counts retries across the recursive calls of GetProductDetails; it is reset only when
        /// the retries are given up.
        /// </summary>
        int retrycount;
        public ProductBO product = new ProductBO();
        /// <summary>
        /// The IsProgressBarVisible flag keeps a retry from pushing this popup a second time. The
        /// innermost call closes it, and the outer calls then find the flag already false.
        /// </summary>
        private Popup_ProgressBar progressBar = new Popup_ProgressBar();

        #region Constructor
        /// <summary>
        /// galleryPhoto is filled from the product passed in before the details request starts. A
        /// null squareImage throws here, and the exception is logged, so GetProductDetails is then
        /// never called.
        /// </summary>
        public GalleryDetailPageVM(ProductBO product)
        {
            try
            {
                this.product = product;
                galleryPhoto = new GalleryPhoto();
                galleryPhoto.imageUrl = product.squareImage.imageUrl;
                galleryPhoto.mediaTitle = product.displayName;
                galleryPhoto.mediaUrl = product.squareImage.src;

                GetProductDetails(product.productId);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        public GalleryPhoto galleryPhoto = new GalleryPhoto();

        public GalleryDetailPageVM(string productkey)
        {
            GetProductDetails(productkey);
        }


        /// <summary>
        /// Every outcome ends in the popup cleanup: success, missing detail, retries exhausted, or
        /// no connectivity, where nothing else runs.
        /// </summary>
        public async Task GetProductDetails(string productkey)
        {

            try
            {
                Displayname = true;
                CheckInternetConnectivity connectionCheck = new CheckInternetConnectivity();
                if (connectionCheck.CheckInternetConnection())
                {
                    try
                    {

                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await PopupNavigation.Instance.PushAsync(progressBar);
                        }
                        var client = new System.Net.Http.HttpClient();
                        // Braces and spaces are trimmed from the key, so "{ABC}" requests
                        // ".../ABC"; the same trimmed key is used for the favorite check.
                        string Api_url = Constant.Product_Detailsforsublist_API_Url + productkey.TrimStart('{', ' ').TrimEnd('}', ' ');
                        var response = await client.GetAsync(Api_url);
                        if (response.IsSuccessStatusCode)
                        {
                            var result = await response.Content.ReadAsStringAsync();
                            var detail = JsonConvert.DeserializeObject<BO.Product>(result);
                            if (detail != null)
                            {

                                // Phones get productDetailsCol2 and productDetailsCol3 swapped;
                                // tablets keep the API order.
                                if (Device.Idiom == TargetIdiom.Tablet)
                                    ProductDetail = detail;
                                else
                                {
                                    var temp = detail.productDetailsCol2;
                                    detail.productDetailsCol2 = detail.productDetailsCol3;
                                    detail.productDetailsCol3 = temp;
                                    ProductDetail = detail;
                                }

                                // The plain description is only a fallback; any non-blank gallery
                                // top or bottom text below overrides it. When both are present
                                // they are joined with no separator.
                                if (!String.IsNullOrWhiteSpace(ProductDetail.description))
                                {
                                    GalleryDesc = ProductDetail.description;
                                }
                                // These defaults hold until the stored favorite check near the end
                                // replaces them.
                                add_fav_Isvisible = true;
                                remove_fav_IsVisible = false;

                                if (!String.IsNullOrWhiteSpace(ProductDetail.galleryBottomDescription) && !String.IsNullOrWhiteSpace(ProductDetail.galleryTopDescription))
                                {
                                    GalleryDesc = ProductDetail.galleryTopDescription + ProductDetail.galleryBottomDescription;
                                }
                                else if (String.IsNullOrWhiteSpace(ProductDetail.galleryBottomDescription) && !String.IsNullOrWhiteSpace(ProductDetail.galleryTopDescription))
                                {
                                    GalleryDesc = ProductDetail.galleryTopDescription;
                                }
                                else if (!String.IsNullOrWhiteSpace(ProductDetail.galleryBottomDescription) && String.IsNullOrWhiteSpace(ProductDetail.galleryTopDescription))
                                {
                                    GalleryDesc = ProductDetail.galleryBottomDescription;
                                }

                                // Null entries are dropped; a missing galleryPhotos list stays
                                // null and is replaced by an empty list below.
                                galleryPhotosAPI = ProductDetail.galleryPhotos?.Where(x => x != null)?.ToList();
                                // Only the last photo whose mediaUrl matches the square image is
                                // removed. If the image appears twice, one copy stays in the list
                                // along with the one inserted at the front.
                                if (ProductDetail.squareImage != null && galleryPhotosAPI != null && galleryPhotosAPI.Where(x => x != null && x.mediaUrl == ProductDetail.squareImage.src).Any())
                                {
                                    galleryPhotosAPI?.Remove(galleryPhotosAPI.Where(x => x != null && x.mediaUrl == ProductDetail.squareImage.src).LastOrDefault());
                                }
                                if (galleryPhotosAPI == null)
                                {
                                    galleryPhotosAPI = new List<GalleryPhoto>();
                                }
                                if (ProductDetail.squareImage != null)
                                {
                                    var gallery = new GalleryPhoto()
                                    {

                                        imageUrl = ProductDetail.squareImage.imageUrl,
                                        mediaTitle = ProductDetail.squareImage?.title,
                                        mediaUrl = ProductDetail.squareImage.src,
                                        mediaAlt = ProductDetail.squareImage?.alt

                                    };
                                    // The square image always becomes photo 0, so the carousel
                                    // opens on it.
                                    galleryPhotosAPI.Insert(0, gallery);
                                }

                                galleryPhotos = galleryPhotosAPI;

                                if (galleryPhotos != null && galleryPhotos.Count > 0)
                                {
                                    CarouselViewVisiblity = true;
                                    // With a single photo, neither the indicator nor the
                                    // position-changed command is set up.
                                    if (galleryPhotos.Count > 1 && galleryPhotos.Count != 0)
                                    {
                                        findIndicatorPosition(galleryPhotos[0]);

                                        // PreviousPosition and CurrentPosition are updated before
                                        // the indicator is recomputed, because
                                        // findIndicatorPosition compares them to tell the
                                        // direction of movement.
                                        CarouselPositionChangedCommand = new Command(() =>
                                        {
                                            PreviousPosition = CurrentPosition;
                                            CurrentPosition = CarouselImagePosition;
                                            findIndicatorPosition(galleryPhotos[CarouselImagePosition]);
                                        });
                                    }
                                }
                                else
                                {
                                    CarouselViewVisiblity = false;
                                }

                                variations = ProductDetail.variations?.ToList();
                                variations?.ForEach(x =>
                                {
                                    if (!String.IsNullOrWhiteSpace(x.squareImage?.src))
                                    {
                                        // A src containing "http" anywhere is treated as absolute;
                                        // otherwise App.site_url is prefixed, so "/img/a.png"
                                        // becomes site_url + "/img/a.png".
                                        x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                    }
                                    // Variation images use 15.5% of the larger screen side; for
                                    // 800 that is 124.
                                    x.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.155 : App.screen_width * 0.155;
                                    // Grouping shows only when a variation has more than one
                                    // sub-variation; a null list gives false.
                                    x.groupingVisibilty = x.variations?.Count > 1 ? true : false;
                                });
                                // An empty or missing list is normalised to an empty list so
                                // bindings never see null.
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
                                }
                                var check = new TableCreation().CheckFavBO(productkey.TrimStart('{', ' ').TrimEnd('}', ' '));
                                add_fav_Isvisible = !check;
                                remove_fav_IsVisible = check;
                            }
                            else
                            {
                                // A successful response that deserialises to null shows the
                                // "unavailable" message as an alert on iOS and as a short toast
                                // elsewhere.
                                HideAvailableColorVisiblity = true;
                                if (Device.RuntimePlatform == "iOS")

                                    await Application.Current.MainPage.DisplayAlert("Oops!", "This product is unavailable on our mobile app. Please visit our website at " + App.site_url + " for more information about this product.", "OK");
                                else
                                    DependencyService.Get<IMessage>().ShortAlert("Oops! This product is unavailable on our mobile app. Please visit our website at " + App.site_url + " for more information about this product.");
                            }

                        }

                        else
                        {
                            // This marker message lets the catch block below tell an HTTP failure
                            // status apart from other exceptions.
                            throw new System.Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (System.Exception e)
                    {
                        // Only the marker exception is retried. Network or JSON errors go straight
                        // to the alert, as does the fourth failed status (retrycount 0, 1 and 2
                        // each allow one more call).
                        if (retrycount < 3 && e.Message.Equals("DorraLio_APIFailed"))
                        {
                            Displayname = true;
                            retrycount++;
                            await GetProductDetails(productkey);
                        }
                        else
                        {
                            retrycount = 0;
                            HideAvailableColorVisiblity = true;
                            // The alert is not awaited, so the name is cleared and hidden while it
                            // is still showing.
                            Application.Current.MainPage.DisplayAlert("Oops!", "This product is unavailable on our mobile app. Please visit our website at " + App.site_url + " for more information about this product.", "OK");
                            ProductDetail.displayName = "";
                            Displayname = false;
                        }
                    }
                }

                // PopAllAsync clears every popup on the stack, not only the progress bar.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;

                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error path removes only this progress popup and leaves any other popups
                // open.
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;

                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(progressBar);
                    }
                }
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// For up to five photos, the dot index equals the photo index. For more, five dots are
        /// shown and the position depends on where the photo sits: 0 for the first, 1 for the
        /// second, 4 for the last, 3 for the second-to-last, and 2 otherwise. With 8 photos, index
        /// 6 gives position 3.
        /// </summary>
        void findIndicatorPosition(GalleryPhoto galleryPhoto)
        {
            int indexPosition = galleryPhotos.Count <= 5 ? galleryPhotos.IndexOf(galleryPhoto) : 2;

            if (galleryPhotos.IndexOf(galleryPhoto) == galleryPhotos.Count - 1 && galleryPhotos.Count > 5)
            {
                indexPosition = 4;

                IndicatorGRID = IndicatorGrids.GetGrid35777();
            }
            else if (galleryPhotos.IndexOf(galleryPhoto) == galleryPhotos.Count - 2 && galleryPhotos.Count > 5)
            {
                indexPosition = 3;
                IndicatorGRID = IndicatorGrids.GetGrid35775();
            }
            else if (galleryPhotos.IndexOf(galleryPhoto) == 1 && galleryPhotos.Count > 5)
            {
                indexPosition = 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
            }
            else if (galleryPhotos.IndexOf(galleryPhoto) == 0 && galleryPhotos.Count > 5)
            {
                indexPosition = 0;

                IndicatorGRID = IndicatorGrids.GetGrid77753();
            }
            else if (galleryPhotos.Count > 5)
            {
                indexPosition = 2;
                IndicatorGRID = IndicatorGrids.GetGrid35753();
            }
            else
            {
                IndicatorGRID = IndicatorGrids.GetGrid77777(galleryPhotos?.Count ?? 0, indexPosition);
            }

            // When the computed position equals the current one and the move was backwards, the
            // indicator steps back one with another grid. After 250 ms it is restored to the same
            // position with the middle grid. This happens in the middle of a long list, where the
            // position stays 2.
            if (IndicatorPosition == indexPosition && PreviousPosition > CurrentPosition)
            {
                IndicatorPosition -= 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
                // The sleep runs on a pool thread, and the property changes are marshalled back to
                // the UI thread.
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
            else if (IndicatorPosition == indexPosition && PreviousPosition < CurrentPosition)
            {
                // This is the forward counterpart: one step ahead, then back after 250 ms.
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
                // In every other case the indicator simply jumps to the computed position.
                IndicatorPosition = indexPosition;
            }


        }
        #endregion
    }
}
