using System;
using Xamarin.Forms;
using DorraLio.BO;
using System.Linq;
using DorraLio.ViewModels;
using Rg.Plugins.Popup.Services;
using DorraLio.Common;
using FFImageLoading.Forms;
using Stormlion.PhotoBrowser;

namespace DorraLio.Views
{
    public partial class GallerySublistScreen : ContentPage
    {
        /// <summary>
        /// Builds the item template for the banner list: each item becomes a Grid holding one
        /// CachedImage, and the Grid also carries the tap handler, so tapping any item goes to
        /// BannerImageTapped.
        /// </summary>
        DataTemplate CreateBannerImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                var tapGesture = new TapGestureRecognizer();
                // Hooking the tap on the Grid rather than the image lets the handler read the item
                // from the Grid's BindingContext.
                tapGesture.Tapped += BannerImageTapped;
                grid.GestureRecognizers.Add(tapGesture);

                // The negative margin lets the image bleed 2 units past the Grid's edges, and
                // AspectFill crops it to cover the cell. A failed load is retried up to 3 times,
                // 600 ms apart, with the same placeholder shown while loading and on error.
                var imgitems = new CachedImage
                {
                    StyleId = "imgitems",
                    Margin = new Thickness(-2),
                    Aspect = Aspect.AspectFill,
                    CacheDuration = TimeSpan.FromDays(50),
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = "loading",
                    LoadingPlaceholder = "loading",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RetryCount = 3,
                    RetryDelay = 600
                };
                // The path is resolved against each item's binding context, so every item must
                // expose squareImage.imageUrl.
                imgitems.SetBinding(CachedImage.SourceProperty, "squareImage.imageUrl");
                grid.Children.Add(imgitems);

                return grid;
            });
        }

        /// <summary>
        /// Opens a full-screen photo browser over the whole product list, starting at the tapped
        /// product.
        /// </summary>
        async void BannerImageTapped(object sender, EventArgs e)
        {
            try
            {
                 
                if (sender is Grid grid)
                {
                    // The Grid inherits the list item as its BindingContext, which is why the cast
                    // to ProductBO gives the tapped product.
                    ProductBO tappedProduct = (ProductBO)grid.BindingContext;
                    var productsList = (BindingContext as GallerySublistScreenVM)?.ProductsList;
                    // IndexOf returns -1 when the product is not found in the list.
                    var index = viewModel.ProductsList.IndexOf(tappedProduct);
                    // Photos are built in list order, so the index found above points at the same
                    // product in the browser.
                    var photos = productsList.Select(product => new Photo()
                    {
                        Title = product.displayName,
                        URL = product.squareImage.imageUrl,
                        Subtitle = ""
                    }).ToList();
                     new PhotoBrowser
                    {
                        // Any action button press closes the browser.
                        Photos = photos,
                        StartIndex = index,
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
                        ActionButtonPressed = (pressedIndex) => PhotoBrowser.Close()
               
                    }.Show();
                }
             
            }
            catch (Exception ex)
            {
                // Any exception in the handler is written out here and does not leave the handler.
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
