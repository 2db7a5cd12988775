/*
 * Builds the photo-viewing and sharing parts of the gallery details page. Two mappers turn either
 * a Variation or a GalleryPhoto into a PhotoBrowser Photo. The banner template makes one grid per
 * carousel item, with a CachedImage bound to imageUrl. Tapping that grid opens the full gallery
 * browser at the tapped photo's position in the view model's galleryPhotos. Tapping a colour grid
 * opens a separate browser over that variation's colour options, and the share method hands a URI
 * to the platform share sheet. Exceptions in these handlers go to
 * ExceptionHandling.writeExceptionData and are not rethrown.
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Stormlion.PhotoBrowser;
using Microsoft.AppCenter.Crashes;
using static DorraLio.Common.ExceptionHandling;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using Xamarin.Essentials;
using Color = System.Drawing.Color;
using Xamarin.Forms;

namespace DorraLio.Views
{
    public partial class GalleryDetailsPage : ContentPage
    {
        #region Dummy Photo Mapper class Object
        /// <summary>
        /// Maps a colour Variation to a browser Photo. A src containing "http" is used as is;
        /// otherwise it is prefixed with App.site_url, so "/img/a.jpg" becomes App.site_url +
        /// "/img/a.jpg". The title is displayName with HTML removed by HTMLToText.
        /// </summary>
        Photo getGalleryPhotoMapper(Variation photoobj)
        {
            return new Stormlion.PhotoBrowser.Photo
            {
                Title = HTMLToText(photoobj.displayName),
                URL = (Convert.ToString(photoobj.squareImage.src).Contains("http")) ? photoobj.squareImage?.src : App.site_url + photoobj.squareImage?.src,
                Subtitle = string.Empty,
            };
        }
        /// <summary>
        /// Maps a GalleryPhoto using its imageUrl unchanged. The title falls back from mediaAlt to
        /// mediaTitle when the alt text is null, empty or whitespace.
        /// </summary>
        Photo getGalleryPhotoMapperItem(GalleryPhoto photoobj)
        {
            return new Stormlion.PhotoBrowser.Photo
            {
                Subtitle = "",
                URL = photoobj.imageUrl,
                Title = HTMLToText(!string.IsNullOrWhiteSpace(photoobj.mediaAlt) ? photoobj.mediaAlt : photoobj.mediaTitle),
            };
        }
        #endregion Dummy Photo Mapper class Object

        #region Banner photo template
        private DataTemplate CreateBannerPhotoTemplate()
        {
            // This factory runs once per rendered item, so each grid gets its own tap recognizer
            // and image instance.
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    Margin = new Thickness(-2),
                };

                // The tap handler reads the grid's BindingContext, which the template root
                // receives from the item, so the grid must stay the element that carries the
                // recognizer.
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += BannerImageCarouselTapped;
                itemGrid.GestureRecognizers.Add(tapGesture);

                // Both the grid and the image use negative margins, which pull the image slightly
                // past the cell edges. The image is cached for 50 days, downsampled to the view
                // size, and retried up to 3 times, 600 ms apart, if loading fails.
                var photoImage = new FFImageLoading.Forms.CachedImage
                {
                    Margin = new Thickness(-2),
                    Aspect = Aspect.AspectFill,
                    CacheDuration = TimeSpan.FromDays(50),
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RetryCount = 3,
                    RetryDelay = 600,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // The imageUrl path matches the GalleryPhoto property that
                // getGalleryPhotoMapperItem uses, so the carousel and the browser show the same
                // URL.
                photoImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "imageUrl");
                itemGrid.Children.Add(photoImage);

                return itemGrid;
            });
        }
        #endregion Banner photo template

        #region Available Color Popup function
        private async void AvaliableColorTappedEvent(object sender, EventArgs e)
        {
            try
            {
                // Only a Grid sender is handled. Its BindingContext must be a Variation, or the
                // cast throws and the catch block logs the error.
                if (sender is Grid tappedItem)
                {
                    Variation tappedVariation = (Variation)(tappedItem).BindingContext;

                    // If Image has zero available colors, add it's own image to options.
                    if (tappedVariation.variations == null || tappedVariation.variations.Count == 0)
                    {
                        // A variation with no colour options gets a one-item list holding itself,
                        // so the browser always has at least one photo to show.
                        tappedVariation.variations = new List<Variation>();
                        tappedVariation.variations.Add(tappedVariation);
                        tappedVariation.variations.ToList().ForEach(x => x.imageUrl = (Convert.ToString(x.squareImage.src).Contains("http")) ? x.squareImage?.src : App.site_url + x.squareImage?.src);
                    }

                    //image url direct fetch from main object
                    tappedVariation.variations.ToList().ForEach(x => x.imageUrl = (Convert.ToString(x.squareImage.src).Contains("http")) ? x.squareImage?.src : App.site_url + x.squareImage?.src);

                    // Every option is mapped through getGalleryPhotoMapper, and StartIndex 0 opens
                    // the browser on the first one. Fonts are read from application resources by
                    // key and cast to string.
                    var photoBrowser = new Stormlion.PhotoBrowser.PhotoBrowser
                    {
                        Photos = tappedVariation.variations.Select(getGalleryPhotoMapper).ToList(),
                        StartIndex = 0,
                        iOS_ZoomPhotosToFill = false
                        ,
                        PageTitle = "AVAILABLE COLORS",
                        PageTitleFont = (string)Application.Current.Resources["Montserrat-Medium"],
                        PageTitleFontSize = 17,
                        ImageTitleFont = (string)Application.Current.Resources["Arial-Bold"],
                        ImageTitleFontSize = 17,
                        ImageSubtitleFont = (string)Application.Current.Resources["Arial-Regular"],
                        ImageSubtitleFontSize = 17,
                        CountSummaryFont = (string)Application.Current.Resources["Arial-Regular"],
                        CountSummaryFontSize = 12,
                        EnableGrid = false
                        ,
                        ActionButtonPressed = index =>
                        {
                            // The action button closes the browser whatever index it is passed.
                            Stormlion.PhotoBrowser.PhotoBrowser.Close();
                        },
                    };

                    photoBrowser.Show();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(Convert.ToString(ex));
            }
        }
        #endregion Available Color Popup function

        #region Gallery PopUp Function
        async void BannerImageCarouselTapped(object sender, EventArgs e)
        {
            try
            {
                if (sender is Grid tappedItem)
                {
                    // IndexOf locates this item in galleryPhotos so the browser opens on it;
                    // tapping the third banner, for example, gives a StartIndex of 2.
                    var tappedPhoto = (GalleryPhoto)(tappedItem).BindingContext;
                    // The page's BindingContext must be a GalleryDetailPageVM; otherwise the
                    // as-cast gives null and the resulting error is logged by the catch block.
                    var photoList = (BindingContext as GalleryDetailPageVM).galleryPhotos;

                    var photoBrowser = new Stormlion.PhotoBrowser.PhotoBrowser
                    {
                        Photos = photoList.Select(getGalleryPhotoMapperItem).ToList(),
                        StartIndex = (BindingContext as GalleryDetailPageVM).galleryPhotos.IndexOf(tappedPhoto),
                        iOS_ZoomPhotosToFill = false
                        ,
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
                        ActionButtonPressed = index =>
                        {
                            Stormlion.PhotoBrowser.PhotoBrowser.Close();
                        },
                    };

                    photoBrowser.Show();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(Convert.ToString(ex));
            }
        }
        #endregion Gallery PopUp Function

        #region On Share tap fuctionality
        /// <summary>
        /// Hands the given URI to the Xamarin.Essentials share sheet.
        /// </summary>
        private async Task OnShareButtonTaped(string uri)
        {
            try
            {
                ShareTextRequest shareTextRequest = new ShareTextRequest();

                shareTextRequest.Uri = uri;

                // On an iOS tablet the share popover is anchored to a zero-size rectangle at half
                // the screen width and the full screen height, which is the bottom centre; a
                // 768x1024 screen gives (384, 1024). All other devices pass Rectangle.Empty.
                shareTextRequest.PresentationSourceBounds = (DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet) ?
                new System.Drawing.Rectangle(Convert.ToInt32(App.screen_width / 2), Convert.ToInt32(App.screen_height), 0, 0) : System.Drawing.Rectangle.Empty;

                // The call is awaited, so a failure from the share request is caught and logged
                // here instead of reaching the caller.
                await Share.RequestAsync(shareTextRequest);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(Convert.ToString(ex));
            }
        }
        #endregion On Share tap fuctionality
    }
}
