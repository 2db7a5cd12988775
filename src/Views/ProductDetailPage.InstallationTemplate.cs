/*
 * Builds the item template for the product page's installation gallery. Each generated item is a
 * padded grid holding one cached image, whose source and width are bound to the item's data. A tap
 * anywhere on the grid raises InstallationGalleryImageTapped.
 */
using FFImageLoading.Forms;
using PCLStorage;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Stormlion.PhotoBrowser;
using Rg.Plugins.Popup.Services;
namespace DorraLio.Views
{
    public partial class ProductDetailPage : ContentPage
    {
        private DataTemplate CreateInstallationGalleryTemplate()
        {
            // The factory lambda runs once per created item, so every cell gets its own grid,
            // recognizer and image rather than sharing them.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(5),
                    Padding = new Thickness(2, 0)
                };

                // The recognizer sits on the grid, so taps on the grid's padding also count.
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += InstallationGalleryImageTapped;
                grid.GestureRecognizers.Add(tapGesture);

                // The app icon shows while loading and after failure; a failed load is retried up
                // to three times, 600 ms apart.
                var imgitems = new CachedImage
                {
                    StyleId = "imgitems",
                    Aspect = Aspect.AspectFill,
                    CacheDuration = TimeSpan.FromDays(50),
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = "dorralio_app_icon",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    LoadingPlaceholder = "dorralio_app_icon",
                    RetryCount = 3,
                    RetryDelay = 600,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                imgitems.SetBinding(CachedImage.SourceProperty, "imageUrl");
                // Only the width is bound; the height comes from the grid's layout.
                imgitems.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
                grid.Children.Add(imgitems);

                return grid;
            });
        }
    }
}
