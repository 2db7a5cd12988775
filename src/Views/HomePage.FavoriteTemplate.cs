/*
 * Builds, in code, the view for one favourite product: a square product photo with the name below
 * it, a "NEW" badge and a favourite icon laid over the photo. FindTemplateResource supplies fonts,
 * colours and converters, looking in the page's resources before the application's. Every data
 * binding is relative, so the view shows whatever item becomes its BindingContext. A tap anywhere
 * on the view goes to FavProductTappedEvent, and a tap on the icon goes to Fav_Product_iconTapped;
 * both are page methods.
 */
using DorraLio.CustomControl;
using DorraLio.Models;
using FFImageLoading.Forms;
using Microsoft.AppCenter.Analytics;
using PCLStorage;
using Rg.Plugins.Popup.Extensions;
using Stormlion.PhotoBrowser;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace DorraLio.Views
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Looks in the page's own resources first, so a page entry overrides an application entry
        /// with the same key. If neither has the key, the application dictionary's indexer throws.
        /// Callers cast the result, so a resource of the wrong type throws InvalidCastException.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Row 0 holds the photo, badge and favourite area stacked on top of each other, because
        /// none of them sets a row. Row 1 holds only the name.
        /// </summary>
        private View CreateFavouriteProductTemplate()
        {
            var root = new Grid
            {
                RowSpacing = 6,
                VerticalOptions = LayoutOptions.Start
            };
            // Both rows are Auto, so the cell's height follows the photo plus the name.
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // This recognizer is on the root, so a tap on any part of the cell raises
            // FavProductTappedEvent.
            var productTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            productTap.Tapped += FavProductTappedEvent;
            root.GestureRecognizers.Add(productTap);

            // Product photo
            var productImage = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromDays(50),
                DownsampleToViewSize = true,
                ErrorPlaceholder = ImageSource.FromFile("loading"),
                LoadingPlaceholder = ImageSource.FromFile("loading"),
                RetryCount = 3,
                RetryDelay = 600
            };
            // Height and width are both bound to Product_Image_hight, which makes the photo
            // square. AspectFill crops the image to fill it.
            productImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("Product_Image_hight"));
            // The "loading" file is shown while the image loads and also if all three retries
            // fail.
            productImage.SetBinding(CachedImage.SourceProperty, new Binding("Image_url"));
            productImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("Product_Image_hight"));
            root.Children.Add(productImage);

            // Product name
            var nameLabel = new Label
            {
                FontFamily = (string)FindTemplateResource("Montserrat-SemiBold"),
                FontSize = 14,
                TextColor = (Color)FindTemplateResource("az_black_text_color")
            };
            // Puts the name in the second row, below the square photo.
            Grid.SetRow(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, new Binding("displayName",
                converter: (IValueConverter)FindTemplateResource("LowerToUpper"),
                converterParameter: "u"));
            // The label is no wider than the photo, so a long name wraps instead of widening the
            // cell.
            nameLabel.SetBinding(VisualElement.WidthRequestProperty, new Binding("Product_Image_hight"));
            root.Children.Add(nameLabel);

            // "New" badge
            var newBadge = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            // The whole badge, label included, is hidden when newProducts is false.
            newBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("newProducts"));

            var newBadgeImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Start,
                Source = ImageSource.FromFile("ic_new"),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // The badge size comes from the photo's laid-out Width, not from the bound request.
            // The converter gets that width with the string "0.35" as its parameter. Width is -1
            // until the first layout, and the binding updates once layout sets it.
            newBadgeImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width",
                converter: (IValueConverter)FindTemplateResource("FavImgConvert"),
                converterParameter: "0.35",
                source: productImage));
            newBadgeImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("newProducts"));
            newBadgeImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width",
                converter: (IValueConverter)FindTemplateResource("FavImgConvert"),
                converterParameter: "0.35",
                source: productImage));
            newBadge.Children.Add(newBadgeImage);

            // On tablets the "NEW" text is larger and moved further in, so it stays on the bigger
            // badge image.
            var isTablet = Device.Idiom == TargetIdiom.Tablet;
            var newBadgeLabel = new Label
            {
                Margin = isTablet ? new Thickness(6, 15, 0, 0) : new Thickness(4, 8, 0, 0),
                FontFamily = (string)FindTemplateResource("Montserrat-SemiBold"),
                FontSize = isTablet ? 15 : 9,
                Text = "NEW",
                TextColor = Color.White
            };
            newBadge.Children.Add(newBadgeLabel);
            root.Children.Add(newBadge);

            // Favourite button
            var favouriteArea = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // The area is as tall as the photo is wide, so it covers the square photo. With a
            // 200-unit photo, the .22 and .78 star rows come to 44 and 156 units, and the icon
            // sits in the 44-unit top row.
            favouriteArea.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: productImage));
            favouriteArea.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.22, GridUnitType.Star) });
            favouriteArea.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.78, GridUnitType.Star) });

            var favouriteIcon = new Grid
            {
                Padding = new Thickness(0, 4, 4, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(favouriteIcon, 0);

            // This is a separate recognizer for the icon, so favouriting runs its own handler,
            // apart from the cell tap.
            var favouriteTap = new TapGestureRecognizer();
            favouriteTap.Tapped += Fav_Product_iconTapped;
            favouriteIcon.GestureRecognizers.Add(favouriteTap);

            var favouriteBackground = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = (string)FindTemplateResource("Font-Awesome-5-Pro-Solid"),
                    Glyph = "\uF111",
                    Color = (Color)FindTemplateResource("dorralio_blue")
                }
            };
            // The filled glyph is shown only when isFav is true, so it marks the favourite state.
            // The ring and heart are always visible.
            favouriteBackground.SetBinding(VisualElement.IsVisibleProperty, new Binding("isFav"));
            favouriteIcon.Children.Add(favouriteBackground);

            var favouriteRing = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.9,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = (string)FindTemplateResource("Font-Awesome-5-Pro-Light"),
                    Glyph = "\uF111",
                    Color = Color.White
                }
            };
            // Grid children added later are drawn on top, so the ring sits over the filled
            // background.
            favouriteIcon.Children.Add(favouriteRing);

            var heartLabel = new Label
            {
                FontFamily = (string)FindTemplateResource("Font-Awesome-5-Pro-Solid"),
                FontSize = 11,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "\uF004",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Added last, so the centred white heart is drawn above both glyph layers.
            favouriteIcon.Children.Add(heartLabel);

            favouriteArea.Children.Add(favouriteIcon);
            // The favourite area is added last to root, so it lies above the photo and the badge
            // in row 0.
            root.Children.Add(favouriteArea);

            return root;
        }
    }
}
