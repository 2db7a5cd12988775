/*
 * Builds the item template for the list of available colors: each item is a grid with a square
 * cached image on top and an uppercased name below, and a tap on it goes to
 * AvaliableColorTappedEvent. The item height comes from the page's binding context, while the
 * image and name come from each item's own data. FindStaticResource supplies fonts, colors and the
 * converter, checking page resources before application resources.
 */
using FFImageLoading.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DorraLio.Views
{
    public partial class GalleryDetailsPage : ContentPage
    {
        private DataTemplate CreateAvailableColorTemplate()
        {
            // The factory lambda runs once per realized item, so each item gets its own controls,
            // name scope and gesture recognizer.
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    Padding = new Thickness(4, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    MinimumHeightRequest = 150,
                    RowSpacing = 8,
                    VerticalOptions = LayoutOptions.Start
                };

                var itemImage = new CachedImage
                {
                    StyleId = "imgitem",
                    Aspect = Aspect.AspectFill,
                    CacheDuration = TimeSpan.FromDays(14),
                    ErrorPlaceholder = ImageSource.FromFile("dorralio_app_icon"),
                    LoadingPlaceholder = ImageSource.FromFile("dorralio_app_icon"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                // A separate scope per item lets "imgitem" be registered again in every item
                // without clashing.
                var nameScope = new NameScope();
                NameScope.SetNameScope(itemGrid, nameScope);
                ((INameScope)nameScope).RegisterName("imgitem", itemImage);

                // The height is read from the page's binding context, not from the item, so all
                // items share one height.
                itemGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.CollectionItemHeight", source: GalleryDetailPage));
                // Row 0 holds the image and row 1 holds the name label.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // Every item shares one handler, so the handler tells items apart by the sender or
                // its context.
                tapGesture.Tapped += AvaliableColorTappedEvent;
                itemGrid.GestureRecognizers.Add(tapGesture);

                var imageGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(imageGrid, 0);

                // Binding height to the image's own width keeps it square: a width of 120 gives a
                // height of 120.
                itemImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: itemImage));
                // Without an explicit source, this path resolves against the item's binding
                // context.
                itemImage.SetBinding(CachedImage.SourceProperty, new Binding("squareImage.imageUrl"));
                imageGrid.Children.Add(itemImage);
                itemGrid.Children.Add(imageGrid);

                var nameLabel = new Label
                {
                    FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                    FontSize = 14,
                    HeightRequest = 50,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,
                    TextColor = (Color)FindStaticResource("az_black_text_color"),
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(nameLabel, 1);
                // The "LowerToUpper" converter is called with the parameter "u".
                nameLabel.SetBinding(Label.TextProperty, new Binding("displayName", converter: (IValueConverter)FindStaticResource("LowerToUpper"), converterParameter: "u"));
                itemGrid.Children.Add(nameLabel);

                return itemGrid;
            });
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a key defined on the page overrides the
            // application-wide one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
