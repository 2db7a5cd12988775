/*
 * Builds in code the visual template for one entry of the home page's new-product list.
 * CreateNewProductItem assembles a three-row grid. The first row layers two cached product images
 * under a "NEW" badge and a favourite toggle, and the rows below hold the name and category
 * labels. Every shown value comes from a binding against the item's BindingContext, so the
 * returned view works for any object that exposes those property paths. Fonts, colours and the
 * text converter are fetched by key through LookupStaticResource, which checks the page's own
 * dictionary before the application's.
 */
using DorraLio.CustomControl;
using DorraLio.ViewModels;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using HtmlAgilityPack;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Returns the resource stored under key, looking first in this page's Resources and then
        /// in the application-wide dictionary; the fallback uses the indexer, so a key found in
        /// neither place raises an exception instead of returning null.
        /// </summary>
        private object LookupStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private View CreateNewProductItem()
        {
            var itemGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            // Three auto-sized rows: row 0 holds the images and their overlays, row 1 the name and
            // row 2 the category. Children added without Grid.SetRow default to row 0, which is
            // how the badge and favourite grids end up stacked over the images.
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // A single tap anywhere on the item raises newProductTappedEvent.
            var itemTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            itemTap.Tapped += newProductTappedEvent;
            itemGrid.GestureRecognizers.Add(itemTap);

            var imagesLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 1
            };

            // Both images share one cache policy: kept for 50 days, decoded at their on-screen
            // size, and retried up to three times with a 600 ms pause, showing the "loading" image
            // while pending or after failure.
            var itemImage = new CachedImage
            {
                StyleId = "imgitem",
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromDays(50),
                DownsampleToViewSize = true,
                ErrorPlaceholder = "loading",
                LoadingPlaceholder = "loading",
                RetryCount = 3,
                RetryDelay = 600
            };
            // Height and width are both bound to Product_Image_hight, so the main image is always
            // square.
            itemImage.SetBinding(VisualElement.HeightRequestProperty, "Product_Image_hight");
            itemImage.SetBinding(CachedImage.SourceProperty, "squareImage.imageUrl");
            itemImage.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
            imagesLayout.Children.Add(itemImage);

            var secondaryImage = new CachedImage
            {
                Margin = new Thickness(0, 0, 0, 0),
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromDays(50),
                DownsampleToViewSize = true,
                ErrorPlaceholder = "loading",
                LoadingPlaceholder = "loading",
                RetryCount = 3,
                RetryDelay = 600
            };
            secondaryImage.SetBinding(VisualElement.HeightRequestProperty, "Product_Image_hight");
            // The secondary image shares the main image's height but takes its own width from
            // secondary_Product_Image_width, and its source comes from the src path rather than
            // imageUrl.
            secondaryImage.SetBinding(CachedImage.SourceProperty, "secondarySquareImage.src");
            secondaryImage.SetBinding(VisualElement.WidthRequestProperty, "secondary_Product_Image_width");
            imagesLayout.Children.Add(secondaryImage);

            itemGrid.Children.Add(imagesLayout);

            // The casts on looked-up resources throw if the stored value has a different type, so
            // each key must hold a string font name or a Color as used here.
            var nameLabel = new Label
            {
                Margin = new Thickness(0, 6, 0, 2),
                FontFamily = (string)LookupStaticResource("Montserrat-SemiBold"),
                FontSize = 14,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                TextColor = (Color)LookupStaticResource("az_black_text_color")
            };
            // The display name passes through the LowerToUpper converter resource with parameter
            // "u"; MaxLines 2 with tail truncation caps long names at two lines.
            nameLabel.SetBinding(Label.TextProperty, new Binding("displayName",
                converter: (IValueConverter)LookupStaticResource("LowerToUpper"),
                converterParameter: "u"));
            Grid.SetRow(nameLabel, 1);
            itemGrid.Children.Add(nameLabel);

            var categoryLabel = new Label
            {
                FontFamily = (string)LookupStaticResource("Arial-Regular"),
                FontSize = 10,
                TextColor = (Color)LookupStaticResource("az_black_text_color")
            };
            categoryLabel.SetBinding(Label.TextProperty, new Binding("categoryName",
                converter: (IValueConverter)LookupStaticResource("LowerToUpper"),
                converterParameter: "u"));
            Grid.SetRow(categoryLabel, 2);
            itemGrid.Children.Add(categoryLabel);

            // Left in row 0, the badge sits over the top-left corner of the images and is shown
            // only while newProduct is true.
            var newBadgeGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            newBadgeGrid.SetBinding(VisualElement.IsVisibleProperty, "newProduct");

            var newBadgeImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Start,
                Source = "ic_new",
                VerticalOptions = LayoutOptions.Start
            };
            newBadgeImage.SetBinding(VisualElement.HeightRequestProperty, "NewicHeight");
            newBadgeImage.SetBinding(VisualElement.WidthRequestProperty, "NewicHeight");
            newBadgeGrid.Children.Add(newBadgeImage);

            // The label shares a cell with the ic_new image, and its margin moves the text onto
            // the badge; OnIdiom gives phones a 4,8 offset at size 9 and tablets a 6,15 offset at
            // size 15.
            var newBadgeLabel = new Label
            {
                Margin = new OnIdiom<Thickness> { Phone = new Thickness(4, 8, 0, 0), Tablet = new Thickness(6, 15, 0, 0) },
                FontFamily = (string)LookupStaticResource("Montserrat-SemiBold"),
                FontSize = new OnIdiom<double> { Phone = 9, Tablet = 15 },
                Text = "NEW",
                TextColor = Color.White
            };
            newBadgeGrid.Children.Add(newBadgeLabel);

            itemGrid.Children.Add(newBadgeGrid);

            var favouriteGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // Binding the overlay's height to the main image's rendered Width makes it cover the
            // same square; with a 200-unit image the star rows split it into 44 and 156 units,
            // which keeps the icon in the top strip.
            favouriteGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: itemImage));
            favouriteGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.22, GridUnitType.Star) });
            favouriteGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.78, GridUnitType.Star) });

            var favouriteIconGrid = new Grid
            {
                Padding = new Thickness(0, 4, 4, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(favouriteIconGrid, 0);

            // This gesture is attached only to the icon cell, so Fav_new_products_iconTapped
            // handles taps on the icon area.
            var favouriteTap = new TapGestureRecognizer();
            favouriteTap.Tapped += Fav_new_products_iconTapped;
            favouriteIconGrid.GestureRecognizers.Add(favouriteTap);

            var favouriteImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = (string)LookupStaticResource("Font-Awesome-5-Pro-Solid"),
                    Glyph = "\uF111",
                    Color = (Color)LookupStaticResource("dorralio_blue")
                }
            };
            // The isFav triggers switch the filled circle between the themed blue at full opacity
            // and grey at 0.35; when isFav matches neither value, the blue source set above and
            // the default opacity stay in place.
            favouriteImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("isFav"),
                Value = "True",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = new FontImageSource
                        {
                            FontFamily = (string)LookupStaticResource("Font-Awesome-5-Pro-Solid"),
                            Glyph = "\uF111",
                            Color = (Color)LookupStaticResource("dorralio_blue")
                        }
                    },
                    new Setter { Property = VisualElement.OpacityProperty, Value = 1d }
                }
            });
            favouriteImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("isFav"),
                Value = "False",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = new FontImageSource
                        {
                            FontFamily = (string)LookupStaticResource("Font-Awesome-5-Pro-Solid"),
                            Glyph = "\uF111",
                            Color = Color.FromRgb(155, 155, 155)
                        }
                    },
                    new Setter { Property = VisualElement.OpacityProperty, Value = 0.35 }
                }
            });
            favouriteIconGrid.Children.Add(favouriteImage);

            // Added after the solid circle, this image is drawn on top of it as a white
            // light-weight outline of the same glyph at 0.9 opacity.
            var favouriteOutlineImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.9,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = (string)LookupStaticResource("Font-Awesome-5-Pro-Light"),
                    Glyph = "\uF111",
                    Color = Color.White
                }
            };
            favouriteIconGrid.Children.Add(favouriteOutlineImage);

            // The heart label is added last, so it renders above both circles, centred in the cell
            // in white.
            var heartLabel = new Label
            {
                FontFamily = (string)LookupStaticResource("Font-Awesome-5-Pro-Solid"),
                FontSize = 11,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "\uF004",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            favouriteIconGrid.Children.Add(heartLabel);

            favouriteGrid.Children.Add(favouriteIconGrid);
            itemGrid.Children.Add(favouriteGrid);

            // Returned with no BindingContext set here; its bindings resolve once one is assigned
            // to the grid or inherited from its parent.
            return itemGrid;
        }
    }
}
