/*
 * Loads the gallery screen's data and turns taps into navigation. The constructor starts a load
 * that it does not await: it fetches the banner carousel first and then the gallery tiles, and
 * each tile then fetches a product category list into inspirationCategory or CommericalCategory.
 * The banner fetch shows a shared progress popup and the tile fetch removes it, so the two must
 * run in that order. The loaders share one retry counter and retry non-success responses by
 * calling themselves. The carousel command and findIndicatorPosition keep a five-dot indicator in
 * step with the visible slide, and banner taps are matched against the two loaded category lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.Models;
using DorraLio.Views;
using DorraLio.Views.Popup;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DorraLio.ViewModels
{
    public class GalleryViewModel : GalleryModel
    {
        private GalleryBO galleryCategory;
        private bool isGallery;
        /// <summary>
        /// Shared by GetGalleryBanner, GetGalleryTiles and GetApiData; each retries while it is
        /// below 3 and sets it back to 0 only when it gives up and rethrows, so a count left by one
        /// loader carries into the next.
        /// </summary>
        private int retrycount;
        public string id;
        private INavigation currentNavigation;
        /// <summary>
        /// One popup instance, pushed by GetGalleryBanner and removed by GetGalleryTiles;
        /// IsProgressBarVisible keeps it from being pushed twice or removed when it is not shown.
        /// </summary>
        private Popup_ProgressBar progressBar = new Popup_ProgressBar();

        /// <summary>
        /// onPageLoad is async void and not awaited, so the constructor returns once the load
        /// reaches its first await, and the bound properties fill in later.
        /// </summary>
        public GalleryViewModel(INavigation navigation)
        {
            currentNavigation = navigation;
            onPageLoad();
            Gallerydetails = new Command(Gallery_listView_Cta_clicked);
            BannerTapped = new Command(GalleryBannerCtaCliked);
        }

        /// <summary>
        /// The tapped tile arrives as the command parameter and opens its sub-gallery; navigation
        /// errors are logged here because an async void handler has no caller to observe them.
        /// </summary>
        public async void Gallery_listView_Cta_clicked(object obj)
        {
            try
            {
                var gallery = obj as ProductType;
                await this.currentNavigation.PushAsync(new SubGalleryScreen(gallery));
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }

        /// <summary>
        /// Looks for a loaded category whose id equals the banner's primary CTA target. A match
        /// opens that category's sub-gallery, and anything else opens GalleryDetailsPage with the
        /// raw target id. If either category list is still null because its fetch has not finished,
        /// building the merged list throws and the tap is only logged.
        /// </summary>
        private void GalleryBannerCtaCliked(object obj)
        {
            try
            {
                var banner = obj as Banners;
                List<ProductType> list = new List<ProductType>(inspirationCategory);
                list.AddRange(CommericalCategory);
                // When both lists hold the same id, FirstOrDefault keeps the inspiration entry
                // because those items are added first.
                var gallery = list.Where(x => x.id == banner.primaryCta.targetId).ToList().FirstOrDefault();
                if (gallery != null)
                {
                    currentNavigation.PushAsync(new SubGalleryScreen(gallery));
                    return;
                }
                currentNavigation.PushAsync(new GalleryDetailsPage(banner.primaryCta.targetId));
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }

        /// <summary>
        /// Banner first, then tiles, because the banner call shows the progress popup and the tile
        /// call removes it. Each callee logs its own failures, so a failed banner load still lets
        /// the tiles load.
        /// </summary>
        private async void onPageLoad()
        {
            try
            {
                await GetGalleryBanner();
                await GetGalleryTiles();
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }

        /// <summary>
        /// Fetches the tile list, sizes each tile, publishes GalleryList and then loads one
        /// category list per tile. With no connection it returns without a request and without
        /// touching the popup.
        /// </summary>
        public async Task GetGalleryTiles()
        {
            try
            {
                var internetConnectivity = new CheckInternetConnectivity();
                if (internetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        
                        HttpClient client = new HttpClient();
                        HttpResponseMessage response = await client.GetAsync(Constant.Gallery_API_Url);
                        if (response.IsSuccessStatusCode)
                        {
                            // The popup is removed before parsing, so the follow-up category
                            // requests run without it.
                            if (progressBar.IsProgressBarVisible)
                            {
                                progressBar.IsProgressBarVisible = false;
                                if (PopupNavigation.Instance.PopupStack.Count > 0)
                                {
                                    await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                                }
                            }

                            string content = await response.Content.ReadAsStringAsync();
                            List<GalleryBO> list =
                              JsonConvert.DeserializeObject<List<GalleryBO>>(content);
                            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                            var height = mainDisplayInfo.Height;
                            var density = mainDisplayInfo.Density;
                            // Tile height is 34% of the screen height in device-independent units:
                            // a 1920-pixel-tall display at density 3 gives 1920 / 3 * 0.34 =
                            // 217.6.
                            var heightRatio = (height / density) * 0.34;
                            list.ForEach(x =>
                            {
                                // Only tiles with a non-blank source get an imageUrl, and the
                                // source is copied as-is, without the site prefix that GetApiData
                                // adds.
                                if (!string.IsNullOrWhiteSpace(x.backgroundImage?.src))
                                {
                                    x.backgroundImage.imageUrl = x.backgroundImage.src;
                                }

                                x.Product_Image_height = heightRatio;
                            });
                            GalleryList = list;
                            // Each tile triggers one awaited request, in sequence. The
                            // inspiration-by-room path loads the inspiration list and every other
                            // url loads the commercial list, so several non-matching tiles fetch
                            // the commercial list again and the last response is kept.
                            foreach (var x in GalleryList)
                            {
                                if (x.url == "/gallery/inspiration-by-room/")
                                {
                                    string url = Constant.inspiration_by_room_API_Url;
                                    await GetApiData(url);
                                }
                                else
                                {
                                    string url = Constant.commercial_API_Url;
                                    await GetApiData(url);
                                }
                            }
                        }
                        else
                        {
                            // The popup is removed before the failure is thrown, so it is already
                            // gone during the retries.
                            if (progressBar.IsProgressBarVisible)
                            {
                                progressBar.IsProgressBarVisible = false;
                                if (PopupNavigation.Instance.PopupStack.Count > 0)
                                {
                                    await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                                }
                            }
                            // This message is the only failure the inner catch retries; any other
                            // exception, such as a network or JSON error, goes straight to the
                            // rethrow branch.
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Up to three recursive retries, so at most four requests. Once the
                        // counter reaches 3 it is reset and the exception is rethrown to the outer
                        // catch, which removes the popup if it is still shown and logs.
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetGalleryTiles();
                        }
                        else
                        {
                            retrycount = 0;
                            throw ex;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }

        /// <summary>
        /// Loads one category list and picks its target by comparing url with the inspiration
        /// constant: that url fills inspirationCategory and any other fills CommericalCategory. A
        /// non-success status leaves both lists unchanged without throwing. Request and parse
        /// exceptions do not carry the retry message, so they reset the shared counter and
        /// propagate to GetGalleryTiles.
        /// </summary>
        public async Task GetApiData(string url)
        {
            try
            {
                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(url);

                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    ObservableCollection<ProductType> productList = JsonConvert.DeserializeObject<ObservableCollection<ProductType>>(content);

                    productList.ForEach(x =>
                    {
                        // Every item loaded here is flagged IsGalleryFav.
                        x.IsGalleryFav = true;
                        if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                        {
                            // Relative sources get the site prefix, so a src of /media/room.jpg
                            // becomes App.site_url + /media/room.jpg, while any src containing
                            // http is used unchanged.
                            x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ?
                          x.squareImage?.src : App.site_url + x.squareImage?.src;
                        }

                        // Uses the larger screen side, so the size is the same in either
                        // orientation: 800 by 400 gives 800 * 0.215 = 172.
                        x.Product_Image_hight = App.screen_height > App.screen_width ? (App.screen_height * 0.215) : App.screen_width * 0.215;
                    });
                    if (url == Constant.inspiration_by_room_API_Url)
                    {
                        inspirationCategory = productList;
                    }
                    else
                    {
                        CommericalCategory = productList;
                    }
                }
            }
            catch (Exception ex)
            {
                if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                {
                    retrycount++;
                    await GetApiData(url);
                }
                else
                {
                    retrycount = 0;
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Maps the slide's index onto a five-dot indicator. With five or fewer slides, the dot is
        /// the index itself and GetGrid77777 receives the count and that index. With more slides,
        /// the first two and last two take dots 0, 1, 3 and 4, and every slide in between sits on
        /// the middle dot 2, each case with its own grid layout.
        /// </summary>
        private void findIndicatorPosition(Banners slide)
        {
            int position = slides.Count <= 5 ? slides.IndexOf(slide) : 2;
            if (slides.IndexOf(slide) == slides.Count - 1 && slides.Count > 5)
            {
                position = 4;
                IndicatorGRID = IndicatorGrids.GetGrid35777();
            }
            else if (slides.IndexOf(slide) == slides.Count - 2 && slides.Count > 5)
            {
                position = 3;
                IndicatorGRID = IndicatorGrids.GetGrid35775();
            }
            else if (slides.IndexOf(slide) == 1 && slides.Count > 5)
            {
                position = 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
            }
            else if (slides.IndexOf(slide) == 0 && slides.Count > 5)
            {
                position = 0;
                IndicatorGRID = IndicatorGrids.GetGrid77753();
            }
            else if (slides.Count > 5)
            {
                position = 2;
                IndicatorGRID = IndicatorGrids.GetGrid35753();
            }
            else
            {
                IndicatorGRID = IndicatorGrids.GetGrid77777(slides?.Count ?? 0, position);
            }

            // When the computed dot equals the current one even though the carousel moved, the dot
            // is shifted by -1 for a backward move or +1 for a forward move and restored 250 ms
            // later. For example, with 8 slides, moving from index 3 to 4 computes dot 2 both
            // times, so IndicatorPosition goes to 3 and then back to 2.
            if (IndicatorPosition == position && PreviousPosition > CurrentPosition)
            {
                IndicatorPosition = IndicatorPosition - 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
                // The delay sleeps on a pool thread, and the restore is sent back through
                // BeginInvokeOnMainThread so the bound properties change on the UI thread.
                Task t = new Task(() =>
                {
                    Thread.Sleep(250);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IndicatorPosition = IndicatorPosition + 1;
                        IndicatorGRID = IndicatorGrids.GetGrid35753();
                    });
                });
                t.Start();
            }
            else if (IndicatorPosition == position && PreviousPosition < CurrentPosition)
            {
                IndicatorPosition = IndicatorPosition + 1;
                IndicatorGRID = IndicatorGrids.GetGrid35775();
                Task t = new Task(() =>
                {
                    Thread.Sleep(250);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IndicatorPosition = IndicatorPosition - 1;
                        IndicatorGRID = IndicatorGrids.GetGrid35753();
                    });
                });
                t.Start();
            }
            else IndicatorPosition = position;
        }

        /// <summary>
        /// Shows the progress popup, fetches the banner from App.APIURL, and prepares the slides
        /// and the carousel command. It never removes the popup itself; GetGalleryTiles does that
        /// afterwards.
        /// </summary>
        public async Task GetGalleryBanner()
        {
            try
            {
                var internetConnectivity = new CheckInternetConnectivity();
                if (internetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        // Retries re-enter this method, and the visibility flag keeps them from
                        // pushing the popup a second time.
                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await PopupNavigation.Instance.PushAsync(progressBar, true);
                        }
                        HttpClient client = new HttpClient();
                        HttpResponseMessage response = await client.GetAsync(App.APIURL + "/api/v1/mobi/getgalleryspagebanner");
                        if (response.IsSuccessStatusCode)
                        {
                            GalleryBanner = JsonConvert.DeserializeObject<HomePageBanners>
                          (await response.Content.ReadAsStringAsync());
                            slides = GalleryBanner.slides.ToList();
                            slides.ForEach(x =>
                            {
                                if (!string.IsNullOrWhiteSpace(x.image?.src))
                                {
                                    x.image.imageUrl = Convert.ToString(x.image.src).Contains("http") ? x.image?.src : App.site_url + x.image?.src;
                                }

                                // Visibility here follows whether a secondary CTA object is
                                // present.
                                x.secondaryHeadlineVisiblity = x.secondaryCta == null ? false : true;
                            });
                            // The command is created only when there is at least one slide, so an
                            // empty banner leaves CarouselPositionChangedCommand and the indicator
                            // unchanged.
                            if (slides.Count > 0)
                            {
                                findIndicatorPosition(slides[0]);
                                CarouselPositionChangedCommand = new Command(() =>
                                {
                                    // Previous and current positions are updated before the
                                    // lookup, because findIndicatorPosition compares them to
                                    // choose the nudge direction.
                                    PreviousPosition = CurrentPosition;
                                    CurrentPosition = CarouselImagePosition;
                                    findIndicatorPosition(slides[CarouselImagePosition]);
                                });
                            }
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
                            await GetGalleryBanner();
                        }
                        else
                        {
                            retrycount = 0;
                            throw ex;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }
    }
}
