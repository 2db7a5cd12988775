/*
 * Builds the view for one product-finder result entirely in code, with no XAML, as a two-row grid:
 * the product image with its overlays in row 0 and the product name in row 1. Most bindings use
 * paths relative to the item's BindingContext. The outer height is the exception: it is bound to
 * the page's own view model, so every item gets the same height. GetResource supplies fonts,
 * colours and the converter, looking in the page's resources before the application's. Each call
 * to CreateResultItemView returns a new, unshared view tree.
 */
using DorraLio.Models;
using DorraLio.ViewModels;
using FFImageLoading.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    public partial class ProductFinderResults : ContentPage
    {
       
        /// <summary>
        /// Page-level entries take precedence over application-wide ones with the same key. If
        /// neither dictionary has the key, the application indexer throws, and the cast throws if
        /// the stored value is not a T.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Children added later to the same grid cell draw on top of earlier ones. The order of the
        /// Add calls below therefore sets the stacking: image, then the "new" badge, then the
        /// favourite button.
        /// </summary>
        private object CreateResultItemView()
        {
            var itemGrid = new Grid
            {
                Padding = new Thickness(4, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 150,
                RowSpacing = 8,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            // The source is the page, not the item, so this reads CollectionItemHeight from the
            // page's BindingContext. Every result therefore shares one height.
            itemGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.CollectionItemHeight", source: this));

            var openDetailsTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The path resolves against the item's model, so that model must expose
            // OpenItemDetailsCommand. Tapping the item grid runs it.
            openDetailsTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenItemDetailsCommand");
            itemGrid.GestureRecognizers.Add(openDetailsTap);

            var imageGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            Grid.SetRow(imageGrid, 0);

            var imgitem = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromDays(14),
                ErrorPlaceholder = "dorralio_app_icon",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LoadingPlaceholder = "dorralio_app_icon",
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // Binding the height to the image's own Width keeps the image square. Once layout
            // assigns a width, for example 180, the height request follows to 180.
            imgitem.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: imgitem));
            // Images are cached for fourteen days. The app icon is shown while an image loads and
            // when loading fails.
            imgitem.SetBinding(CachedImage.SourceProperty, "squareImage.imageUrl");
            imageGrid.Children.Add(imgitem);

            var newBadgeGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            // The badge is shown only while the item's newProducts value is true.
            newBadgeGrid.SetBinding(VisualElement.IsVisibleProperty, "newProducts");

            var newBadgeImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Start,
                Source = "ic_new",
                VerticalOptions = LayoutOptions.Start
            };
            // Height and width both come from NewicHeight, so the badge image is square.
            newBadgeImage.SetBinding(VisualElement.HeightRequestProperty, "NewicHeight");
            newBadgeImage.SetBinding(VisualElement.WidthRequestProperty, "NewicHeight");
            newBadgeGrid.Children.Add(newBadgeImage);

            // The label shares the badge grid's cell, so the text sits over the badge image. Its
            // margin and font size differ between phone and tablet.
            var newBadgeLabel = new Label
            {
                Margin = new OnIdiom<Thickness> { Phone = new Thickness(4, 10, 0, 0), Tablet = new Thickness(6, 15, 0, 0) },
                FontFamily = GetResource<string>("Montserrat-SemiBold"),
                FontSize = new OnIdiom<double> { Phone = 9, Tablet = 15 },
                Text = "NEW",
                TextColor = Color.White
            };
            newBadgeGrid.Children.Add(newBadgeLabel);
            imageGrid.Children.Add(newBadgeGrid);

            // favouriteArea has no row set, so it occupies row 0 alongside the image and overlays
            // it. Its height tracks the image width, and the star rows split it about 19% to 81%.
            // With a width of 200 that is roughly 38 and 162 before row spacing, so the button
            // occupies the top band.
            var favouriteArea = new Grid
            {
                Margin = new Thickness(0, 4, 4, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0.19, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(0.81, GridUnitType.Star) }
                }
            };
            favouriteArea.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: imgitem));

            var favouriteButton = new Grid
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(favouriteButton, 0);

            // This recognizer sits on the favourite button and runs the item's
            // FavouriteItemCommand.
            var favouriteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            favouriteTap.SetBinding(TapGestureRecognizer.CommandProperty, "FavouriteItemCommand");
            favouriteButton.GestureRecognizers.Add(favouriteTap);

            var solidFont = GetResource<string>("Font-Awesome-5-Pro-Solid");

            // The two triggers restyle the circle from the item's IsFavourite value. The "True"
            // case gives a blue fill at full opacity. The "False" case gives a fixed RGB colour at
            // 0.35 opacity.
            var favouriteTrueTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsFavourite"),
                Value = "True",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = new FontImageSource
                        {
                            FontFamily = solidFont,
                            Glyph = "\uF111",
                            Color = GetResource<Color>("dorralio_blue")
                        }
                    },
                    new Setter { Property = VisualElement.OpacityProperty, Value = 1d }
                }
            };

            var favouriteFalseTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsFavourite"),
                Value = "False",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = new FontImageSource
                        {
                            FontFamily = solidFont,
                            Glyph = "\uF111",
                            Color = Color.FromRgb(155, 155, 155)
                        }
                    },
                    new Setter { Property = VisualElement.OpacityProperty, Value = 0.35 }
                }
            };

            // This initial blue source applies whenever neither trigger is active.
            var favouriteCircle = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = solidFont,
                    Glyph = "\uF111",
                    Color = GetResource<Color>("dorralio_blue")
                },
                Triggers = { favouriteTrueTrigger, favouriteFalseTrigger }
            };
            favouriteButton.Children.Add(favouriteCircle);

            // A light-weight glyph at 0.7 opacity is layered over the filled circle to draw a
            // white outline.
            var favouriteOutline = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.7,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = GetResource<string>("Font-Awesome-5-Pro-Light"),
                    Glyph = "\uF111",
                    Color = Color.White
                }
            };
            favouriteButton.Children.Add(favouriteOutline);

            // The heart is added last, so it sits centred on top of both circle layers.
            var heartLabel = new Label
            {
                FontFamily = solidFont,
                FontSize = 11,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "\uF004",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            favouriteButton.Children.Add(heartLabel);

            favouriteArea.Children.Add(favouriteButton);
            // Adding the favourite area after the image and badge keeps the button above them.
            imageGrid.Children.Add(favouriteArea);
            itemGrid.Children.Add(imageGrid);

            // The fixed height of 50 and the two-line limit with tail truncation keep every name
            // the same size, so rows stay aligned.
            var nameLabel = new Label
            {
                FontFamily = GetResource<string>("Montserrat-SemiBold"),
                FontSize = 14,
                HeightRequest = 50,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                TextColor = GetResource<Color>("az_black_text_color"),
                VerticalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(nameLabel, 1);
            // displayName passes through the LowerToUpper converter from resources before display.
            nameLabel.SetBinding(Label.TextProperty, new Binding("displayName", converter: GetResource<IValueConverter>("LowerToUpper")));
            itemGrid.Children.Add(nameLabel);

            return itemGrid;
        }
    }
}
