/*
 * Loads the home screen: a banner carousel, featured categories with their products, new releases,
 * trending items and the user's stored favorites. The constructor starts a load that it does not
 * await. That load fetches the home page JSON and then reads favorites from local storage, which
 * refreshes the favorite flags the fetch just set. One progress popup covers the fetch and is
 * removed on success or after the retries run out. Selecting a featured category marks it and
 * rebuilds the visible product list, and the carousel command drives the same five-dot indicator
 * logic as the gallery screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.Models;
using DorraLio.Views.Popup;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DorraLio.ViewModels
{
    public class HomeViewModel : HomeModel
    {
        public bool ReachedLastFeaturedIndex = false;
        /// <summary>
        /// Retry counter for GetHomePageDetails; it goes back to 0 only when the retries run out.
        /// </summary>
        private int retrycount;
        /// <summary>
        /// Pushed and removed by GetHomePageDetails; IsProgressBarVisible stops a retry from
        /// pushing it again.
        /// </summary>
        private Popup_ProgressBar progressBar = new Popup_ProgressBar();

        public HomeViewModel()
        {
            // This try only sees what onPageLoad throws before its first await; later failures are
            // logged inside onPageLoad and its callees.
            try
            {
                onPageLoad();
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }

        /// <summary>
        /// Favorites are read after the fetch so that getFavoriteProducts can refresh isFav on the
        /// lists the fetch just created; Position is reset to 0 once everything is in place.
        /// </summary>
        private async void onPageLoad()
        {
            try
            {
                await GetHomePageDetails();
                getFavoriteProducts();
                Position = 0;
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }

        private void findIndicatorPosition(Banners slide)
        {
            int newIndicatorPosition = slides.Count <= 5 ? slides.IndexOf(slide) : 2;
            if (slides.IndexOf(slide) == slides.Count - 1 && slides.Count > 5)
            {
                newIndicatorPosition = 4;
                IndicatorGRID = IndicatorGrids.GetGrid35777();
            }
            else if (slides.IndexOf(slide) == slides.Count - 2 && slides.Count > 5)
            {
                newIndicatorPosition = 3;
                IndicatorGRID = IndicatorGrids.GetGrid35775();
            }
            else if (slides.IndexOf(slide) == 1 && slides.Count > 5)
            {
                newIndicatorPosition = 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
            }
            else if (slides.IndexOf(slide) == 0 && slides.Count > 5)
            {
                newIndicatorPosition = 0;
                IndicatorGRID = IndicatorGrids.GetGrid77753();
            }
            else if (slides.Count > 5)
            {
                newIndicatorPosition = 2;
                IndicatorGRID = IndicatorGrids.GetGrid35753();
            }
            else
            {
                IndicatorGRID = IndicatorGrids.GetGrid77777(slides?.Count ?? 0, newIndicatorPosition);
            }

            if (IndicatorPosition == newIndicatorPosition && PreviousPosition > CurrentPosition)
            {
                IndicatorPosition = IndicatorPosition - 1;
                IndicatorGRID = IndicatorGrids.GetGrid57753();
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
            else if (IndicatorPosition == newIndicatorPosition && PreviousPosition < CurrentPosition)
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

            else IndicatorPosition = newIndicatorPosition;
        }

        /// <summary>
        /// Builds the two favorites rows from local storage, looked up by localized titles from the
        /// app resources. A non-empty result gets a View all label and sizes taken from the larger
        /// screen side. A null or empty result gets Add now and a row height of 0, which collapses
        /// the row. The method then re-reads the favorite flag of every new-release and trending
        /// product, so calling it again refreshes those flags.
        /// </summary>
        public void getFavoriteProducts()
        {
            try
            {
                // The resource indexer throws for a missing key, which lands in the catch and
                // skips the rest of the method.
                string productsTitle = Application.Current.Resources["cta_favourite_products"].ToString();

                var favoriteProducts = new TableCreation().GetFavoriteBO(productsTitle);
                if (favoriteProducts != null && favoriteProducts.Count > 0)
                {
                    FavProductHeight = App.screen_height * 0.3;
                    FavProductsCTA = "View all  ";
                    // Portrait uses the height and landscape the width, i.e. the larger side. With
                    // 800 by 400: image 800 * 0.215 = 172, heart area 172 * 0.15 = 25.8, heart
                    // icon 25.8 * 0.45 = 11.61, new badge 172 * 0.35 = 60.2 and row 800 * 0.3 =
                    // 240.
                    if (App.screen_height > App.screen_width)
                    {
                        favoriteProducts.ForEach(x =>
                        {
                            x.Product_Image_hight = App.screen_height * 0.215;
                            x.FavHeight = x.Product_Image_hight * 0.15;
                            x.Heart_icon_Height = x.FavHeight * 0.45;
                            x.NewicHeight = x.Product_Image_hight * 0.35;
                        });
                        FavProductHeight = App.screen_height * 0.3;
                    }
                    else
                    {
                        favoriteProducts.ForEach(x =>
                        {
                            x.Product_Image_hight = App.screen_width * 0.215;
                            x.FavHeight = x.Product_Image_hight * 0.15;
                            x.Heart_icon_Height = x.FavHeight * 0.45;
                            x.NewicHeight = x.Product_Image_hight * 0.35;
                        });

                         FavProductHeight = App.screen_width * 0.3;
                    }
                    favProductsList = new ObservableCollection<FavoriteBO>(favoriteProducts);
                }
                else
                {
                    FavProductsCTA = "Add now  ";
                    FavProductHeight = 0;
                }

                string galleriesTitle = Application.Current.Resources["cta_favourite_galleries"].ToString();

                var favoriteGalleries = new TableCreation().GetFavoriteBO(galleriesTitle);
                // The galleries row follows the same sizing and empty-state rules as the products
                // row above.
                if (favoriteGalleries != null && favoriteGalleries.Count > 0)
                {
                    FavGalleryCTA = "View all  ";
                    if (App.screen_height > App.screen_width)
                    {
                        FavGalleryHeight = App.screen_height * 0.3;
                        favoriteGalleries.ForEach(x =>
                        {
                            x.Product_Image_hight = App.screen_height * 0.215;
                            x.FavHeight = x.Product_Image_hight * 0.15;
                            x.Heart_icon_Height = x.FavHeight * 0.45;
                            x.NewicHeight = x.Product_Image_hight * 0.35;
                        });
                    }
                    else
                    {
                        FavGalleryHeight = App.screen_width * 0.3;
                        favoriteGalleries.ForEach(x =>
                        {
                            x.Product_Image_hight = App.screen_width * 0.215;
                            x.FavHeight = x.Product_Image_hight * 0.15;
                            x.Heart_icon_Height = x.FavHeight * 0.45;
                            x.NewicHeight = x.Product_Image_hight * 0.35;
                        });

                    }
                    favGallerylist = new ObservableCollection<FavoriteBO>(favoriteGalleries);                   
                } 
                else
                {
                    FavGalleryCTA = "Add now  ";
                    FavGalleryHeight = 0;
                }
                // Both lists stay null until GetHomePageDetails fills them, so these checks let
                // this method run before or without that fetch.
                if (newproductsList != null)
                    newproductsList.ForEach(x =>
                    {
                        // Ids may arrive wrapped in braces and spaces, so { ABC } is trimmed to
                        // ABC before the lookup; each item opens its own TableCreation.
                        x.isFav = new TableCreation().CheckFavBO(x.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                    });
                if (trendingNowList != null)
                    trendingNowList.ForEach(x =>
                    {
                        x.isFav = new TableCreation().CheckFavBO(x.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                    });
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }

        /// <summary>
        /// Fetches the home JSON, then prepares and publishes each section in order: slides and
        /// carousel, featured categories, new releases and trending. A non-success status throws
        /// the retry message, which is retried up to three times by recursion while the popup stays
        /// visible. After that, or on any other error, the outer catch removes the popup and logs.
        /// Without a connection, nothing is requested or shown.
        /// </summary>
        private async Task GetHomePageDetails()
        {
            try
            {
                var checkInternetConnectivity = new CheckInternetConnectivity();
                if (checkInternetConnectivity.CheckInternetConnection())
                {
                    try
                    {
                        if (!progressBar.IsProgressBarVisible)
                        {
                            progressBar.IsProgressBarVisible = true;
                            await PopupNavigation.Instance.PushAsync(progressBar, true);
                        }

                        HttpClient client = new HttpClient();
                        HttpResponseMessage response = await client.GetAsync(Constant.Home_API_Url);
                        if (response.IsSuccessStatusCode)
                        {
                            // The popup is removed before parsing, so a failure while preparing
                            // the sections is only logged.
                            if (progressBar.IsProgressBarVisible)
                            {
                                progressBar.IsProgressBarVisible = false;
                                if (PopupNavigation.Instance.PopupStack.Count > 0)
                                {
                                    await PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                                }
                            }
                            var content = await response.Content.ReadAsStringAsync();
                            var homePageItems = JsonConvert.DeserializeObject<HomePageBO>(content);

                            slides = homePageItems.homePageBanner.slides.ToList();
                            slides.ForEach(x =>
                            {
                                if (!string.IsNullOrWhiteSpace(x.image?.src))
                                {
                                    x.image.imageUrl = Convert.ToString(x.image.src).Contains("http") ? x.image?.src : App.site_url + x.image?.src;
                                }
                                // Unlike the gallery banner, visibility here depends on the
                                // secondary headline text being non-blank.
                                x.secondaryHeadlineVisiblity = string.IsNullOrWhiteSpace(x.secondaryHeadline) ? false : true;
                            });
                            if (slides.Count > 0)
                            {
                                findIndicatorPosition(slides[0]);
                                // PreviousPosition and CurrentPosition are updated before
                                // findIndicatorPosition runs, because it compares them to decide
                                // the nudge direction.
                                CarouselPositionChangedCommand = new Command(() =>
                                {
                                    PreviousPosition = CurrentPosition;
                                    CurrentPosition = CarouselImagePosition;
                                    findIndicatorPosition(slides[CarouselImagePosition]);
                                });
                            }
                            homePageItems.featureCategoriesList.ForEach(x =>
                            {
                                // Each category tab is one third of the screen width.
                                x.FeaturedProductTypeWidth = App.screen_width * 0.33;
                            });
                            FeaturedCategoriesList = homePageItems.featureCategoriesList;
                            // The first category is selected at load, which also fills
                            // FeaturedProductsList and description.
                            if (FeaturedCategoriesList.Count > 0)
                                ReloadProductsType(FeaturedCategoriesList[0]);
                            // primaryCta.text is read without null checks, so a response without
                            // newProducts or its CTA throws here and the later sections are not
                            // prepared.
                            NewProductCTA = homePageItems.newProducts.primaryCta.text;
                            homePageItems?.newProducts.productsList?.ForEach(x =>
                            {
                                // Favorite flags come from local storage by the trimmed id, the
                                // same way getFavoriteProducts refreshes them later.
                                x.isFav = new TableCreation().CheckFavBO(x.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                                // New releases use 0.29 of the larger screen side, with a heart
                                // area 0.113 of that: 800 by 400 gives 232, then 26.216, an icon
                                // of 11.7972 and a badge of 58.
                                x.Product_Image_hight = App.screen_height > App.screen_width ? (App.screen_height * 0.29) : App.screen_width * 0.29;
                                x.secondary_Product_Image_width = App.screen_height > App.screen_width ? (App.screen_height * 0.14) : App.screen_width * 0.14;
                                x.secondary_Product_Image_width = App.screen_height * 0.14;
                                x.FavHeight = x.Product_Image_hight * 0.113;
                                x.Heart_icon_Height = x.FavHeight * 0.45;
                                x.NewicHeight = x.Product_Image_hight * 0.25;
                            });
                            // The ObservableCollection is built from the prepared items, so the
                            // bound view receives a new collection.
                            newproductsList = new ObservableCollection<ProductsList>(homePageItems.newProducts.productsList);
                            // A missing headline or description becomes an empty string rather
                            // than null.
                            newReleasesheadline = homePageItems.newProducts?.headline ?? string.Empty;
                            newReleasesdescription = homePageItems.newProducts?.description ?? string.Empty;
                            TrendNowCTA = homePageItems.trendingNow.primaryCta.text;
                            homePageItems?.trendingNow.productsList?.ForEach(x =>
                            {
                                x.isFav = new TableCreation().CheckFavBO(x.id.TrimStart('{', ' ').TrimEnd('}', ' '));
                                if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                                {
                                    x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src;
                                }
                                // Trending items use the same 0.215, 0.15, 0.45 and 0.35 ratios as
                                // the favorites rows.
                                x.Product_Image_hight = App.screen_height > App.screen_width ? (App.screen_height * 0.215) : App.screen_width * 0.215;
                                x.FavHeight = x.Product_Image_hight * 0.15;
                                x.Heart_icon_Height = x.FavHeight * 0.45;
                                x.NewicHeight = x.Product_Image_hight * 0.35;
                            });
                            trendingNowList = new ObservableCollection<ProductsList>(homePageItems.trendingNow.productsList);
                            trendnowheadline = homePageItems.trendingNow?.headline ?? string.Empty;
                            trendingNowdescription = homePageItems.trendingNow?.description ?? string.Empty;
                        }
                        else
                        {
                            throw new Exception("DorraLio_APIFailed");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each retry re-enters the whole method; the popup is already visible, so
                        // it is not pushed again.
                        if (retrycount < 3 && ex.Message.Equals("DorraLio_APIFailed"))
                        {
                            retrycount++;
                            await GetHomePageDetails();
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
        /// Clears every selection, then marks each category whose headline equals the tapped one,
        /// so matching is by headline rather than by instance. The selected underline is 3 units
        /// high on iOS and 2 elsewhere.
        /// </summary>
        public void ReloadProductsType(FeatureCategoriesList category)
        {
            try
            {
                FeaturedCategoriesList.Where(x => x.IsSelected).ForEach(x =>
                {
                    x.IsSelected = false;
                });
                FeaturedCategoriesList.Where(x => x.headline == category.headline).ForEach(x =>
                {
                    x.BottomLineHeight = Device.RuntimePlatform == Device.iOS ? 3 : 2;
                    x.IsSelected = true;
                });
                ReloadProductList(category);
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }

        /// <summary>
        /// Publishes the chosen category's description and products. The list property is cleared
        /// while image URLs and heights are filled in and then set back, so anything bound to it
        /// sees a change from null to the prepared list.
        /// </summary>
        private void ReloadProductList(FeatureCategoriesList category)
        {
            try
            {
                description = category.description;
                FeaturedProductsList = category?.featuredProductsList;
                var featuredProducts = FeaturedProductsList;
                FeaturedProductsList = null;
                featuredProducts?.ForEach(x =>
                {
                    // Relative image sources get the App.site_url prefix, and any source
                    // containing http is kept as-is.
                    if (!string.IsNullOrWhiteSpace(x.squareImage?.src))
                    {
                        x.squareImage.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ?
                        x.squareImage?.src : App.site_url + x.squareImage?.src;
                    }
                    // Sized from the larger screen side: 800 by 400 gives 172.
                    x.Product_Image_hight = App.screen_height > App.screen_width ? App.screen_height * 0.215 : App.screen_width * 0.215;
                });
                FeaturedProductsList = featuredProducts;
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }
    }
}
