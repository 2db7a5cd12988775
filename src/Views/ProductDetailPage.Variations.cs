/*
 * Handlers on the product detail page that open a full-screen photo browser over variation
 * swatches, the photo gallery or the installation gallery, append detail stacks to the page, and
 * share a link through the system share sheet. Three tap handlers pass an event-supplied
 * StackLayout to AddProductDetails, which adds it to mainStack. Each image handler reads the
 * tapped Grid's BindingContext, builds a list of Photo items and shows a PhotoBrowser whose action
 * button closes it. Exceptions are logged through ExceptionHandling.writeExceptionData, except in
 * AddProductDetails, which discards them.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Data;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using DorraLio.ViewModels;
using DorraLio.BO;
using DorraLio.Common;
using Xamarin.Essentials;
using System.Drawing;
using Stormlion.PhotoBrowser;

namespace DorraLio.Views
{
    public partial class ProductDetailPage : ContentPage
    {
        /// <summary>
        /// This handler and the two below it do the same thing: they append the StackLayout carried
        /// in args.detailsStack to the page through AddProductDetails.
        /// </summary>
        private async void SclPDPVariations_tapped(object sender, DetailMyEventArgs args)
        {
            AddProductDetails(args.detailsStack);
        }
        private async void Frame_1_Variations_tapped(object sender, DetailMyEventArgs args)
        {
            AddProductDetails(args.detailsStack);
        }
        private async void fr_Variations_tapped(object sender, DetailMyEventArgs args)
        {
            AddProductDetails(args.detailsStack);
        }
        private async void VariationImage_Tapped(object sender, EventArgs e)
        {
                try
                {
                    // The 'as' cast gives null for any sender that is not a Grid, and then nothing
                    // opens.
                    var grid = sender as Grid;

                    if (grid != null)
                    {
                        // The direct cast throws if the Grid's BindingContext is not a Variation;
                        // the catch below logs that exception.
                        var variation = (Variation)grid.BindingContext;
                        // A variation with no child list gets a one-item list holding itself, so
                        // the browser shows only the tapped swatch.
                        if (variation.variations == null || variation.variations.Count == 0)
                        {
                            variation.variations = new List<Variation>();
                            variation.variations.Add(variation);
                            // A src that contains "http" is used as it is; any other src is
                            // prefixed with App.site_url. For example, "/img/red.jpg" becomes
                            // App.site_url + "/img/red.jpg".
                            variation.variations.ToList().ForEach(x => x.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src);
                        }
                        // This runs on every path, so after the branch above the same URLs are
                        // computed a second time with the same result.
                        variation.variations.ToList().ForEach(x =>
                         x.imageUrl = Convert.ToString(x.squareImage.src).Contains("http") ? x.squareImage?.src : App.site_url + x.squareImage?.src);

                        // The browser always opens on the first colour, with the display name as
                        // title and an empty subtitle.
                        var photobrowser = new PhotoBrowser
                        {
                            Photos = variation.variations.Select(item => new Photo { Title = item.displayName, URL = item.imageUrl, Subtitle = "" }).ToList(),
                            StartIndex = 0,
                            iOS_ZoomPhotosToFill = false,
                            PageTitle = "AVAILABLE COLORS",
                            PageTitleFont = (string)Application.Current.Resources["Montserrat-Medium"],
                            PageTitleFontSize = 17,
                            ImageTitleFont = (string)Application.Current.Resources["Arial-Bold"],
                            ImageTitleFontSize = 17,
                            ImageSubtitleFont = (string)Application.Current.Resources["Arial-Regular"],
                            ImageSubtitleFontSize = 17,
                            CountSummaryFont = (string)Application.Current.Resources["Arial-Regular"],
                            CountSummaryFontSize = 12,
                            EnableGrid = false,
                            ActionButtonPressed = (index) => PhotoBrowser.Close(),
                        };

                        photobrowser.Show();
                    }


                }
                catch (Exception ex)
                {

                    // Failures are logged instead of rethrown, so a bad tap leaves the page as it
                    // was.
                    ExceptionHandling.writeExceptionData(ex.ToString());
                }
            
        }

        private async void GalleryPhoto_Tapped(object sender, EventArgs e)
        {
            try
            {
                var grid = sender as Grid;
                if (grid != null)
                {
                    var currentimg = (DorraLio.BO.GalleryPhoto)grid.BindingContext;

                    // The start index comes from the productDetailViewModel field, while the
                    // photos below come from the page's BindingContext. The index points at the
                    // tapped image only when both refer to the same view model.
                    int CurrentImageIndex = productDetailViewModel.galleryPhotos.IndexOf(currentimg);
                    // Each title is mediaAlt with HTML stripped, or mediaTitle when mediaAlt is
                    // blank or whitespace. Each URL has "/webp/" swapped for "/jpeg/", so
                    // ".../webp/a" becomes ".../jpeg/a".
                    var photobrowser = new PhotoBrowser
                    {
                        Photos = (this.BindingContext as ProductDetailViewModel).galleryPhotos.Select(photo => new Photo { Title = HTMLToText(!string.IsNullOrWhiteSpace(photo.mediaAlt) ? photo.mediaAlt : photo.mediaTitle), URL = photo.imageUrl.Replace("/webp/", "/jpeg/"), Subtitle = "" }).ToList(),
                        StartIndex = CurrentImageIndex,
                        iOS_ZoomPhotosToFill = false,
                        PageTitle = "PHOTO GALLERY",
                        PageTitleFont = (string)Application.Current.Resources["Montserrat-Medium"],
                        PageTitleFontSize = 17,
                        ImageTitleFont = (string)Application.Current.Resources["Arial-Bold"],
                        ImageTitleFontSize = 17,
                        ImageSubtitleFont = (string)Application.Current.Resources["Arial-Regular"],
                        ImageSubtitleFontSize = 17,
                        CountSummaryFont = (string)Application.Current.Resources["Arial-Regular"],
                        CountSummaryFontSize = 12,
                        EnableGrid = false,
                        ActionButtonPressed = (index) => PhotoBrowser.Close(),
                    };

                    photobrowser.Show();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());

            }
            
        }

        /// <summary>
        /// Adds the stack as the last child of mainStack; any exception from the add is discarded
        /// without logging.
        /// </summary>
        private async void AddProductDetails(StackLayout stack)
        {
            try
            {
                mainStack.Children.Add(stack);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shares the given URI through Xamarin.Essentials and logs any failure instead of throwing
        /// it to the caller.
        /// </summary>
        public async Task Send_Intent(string uri)
        {
            try
            {
                var request = new ShareTextRequest
                {
                    Uri = uri,
                };
                // On an iOS tablet the share sheet is anchored to a zero-size rectangle at the
                // horizontal centre of the screen's bottom edge. For example, a 1024 by 768 screen
                // gives (512, 768, 0, 0). Every other device passes Rectangle.Empty.
                request.PresentationSourceBounds = DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet
                   ? new System.Drawing.Rectangle(System.Convert.ToInt32(App.screen_width / 2d), System.Convert.ToInt32(App.screen_height), 0, 0)
                   : System.Drawing.Rectangle.Empty;
                // Awaiting the request here means a failure inside it reaches the catch below.
                await Share.RequestAsync(request);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Works like GalleryPhoto_Tapped, but over the installation gallery, and opens at the
        /// tapped image.
        /// </summary>
        private async void InstallationGalleryImageTapped(object sender, EventArgs e)
        {
            try
            {
                var grid = sender as Grid;

                if (grid != null)
                {
                    var currentimg = (DorraLio.BO.GalleryPhoto)grid.BindingContext;

                    // As in the gallery handler, this index matches the photo list only when the
                    // productDetailViewModel field and the BindingContext are the same view model.
                    int CurrentImageIndex = productDetailViewModel.InstallationGallery.IndexOf(currentimg);
                    var photobrowser = new PhotoBrowser
                    {
                        Photos = (this.BindingContext as ProductDetailViewModel).InstallationGallery.Select(photo => new Photo { Title = HTMLToText(!string.IsNullOrWhiteSpace(photo.mediaAlt) ? photo.mediaAlt : photo.mediaTitle), URL = photo.imageUrl.Replace("/webp/", "/jpeg/"), Subtitle = "" }).ToList(),
                        StartIndex = CurrentImageIndex,
                        iOS_ZoomPhotosToFill = false,
                        PageTitle = "PHOTO GALLERY",
                        PageTitleFont = (string)Application.Current.Resources["Montserrat-Medium"],
                        PageTitleFontSize = 17,
                        ImageTitleFont = (string)Application.Current.Resources["Arial-Bold"],
                        ImageTitleFontSize = 17,
                        ImageSubtitleFont = (string)Application.Current.Resources["Arial-Regular"],
                        ImageSubtitleFontSize = 17,
                        CountSummaryFont = (string)Application.Current.Resources["Arial-Regular"],
                        CountSummaryFontSize = 12,
                        EnableGrid = false,
                        ActionButtonPressed = (index) => PhotoBrowser.Close(),

                    };

                    photobrowser.Show();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());

            }
            
        }
    }
}
