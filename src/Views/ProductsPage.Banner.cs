/*
 * Builds, in code, the item template for the product page's banners, with no XAML involved. Each
 * item becomes a single-cell grid that layers a cached remote image, a translucent dark overlay,
 * and a centered stack of headline, secondary headline and call-to-action button. Every view is
 * bound to properties of the item's binding context. Colors, fonts and the upper-casing converter
 * come from FindResource, which checks the page's resources before the application's. Button
 * clicks go to the page's Primary_cta_Button_Clicked handler.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    public partial class ProductsPage : ContentPage
    {
        private DataTemplate LoadBannerTemplate()
        {
            // The factory lambda runs for each realized item, so every banner gets its own view
            // tree, bindings and click subscription.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(-2),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Padding = new Thickness(0)
                };
                // There is one star row and every child is placed in row 0, so the children
                // overlap in the same cell. Later children draw on top, which makes the add order
                // (image, overlay, content) the stacking order.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // Failed loads retry up to 3 times, 600 ms apart. The "loading" file is used as
                // both the loading and the error placeholder. DownsampleToViewSize decodes the
                // image at the view's size rather than its full resolution.
                var image = new CachedImage
                {
                    Margin = new Thickness(-2),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CacheDuration = TimeSpan.FromDays(50),
                    RetryCount = 3,
                    Aspect = Aspect.AspectFill,
                    LoadingPlaceholder = ImageSource.FromFile("loading"),
                    ErrorPlaceholder = ImageSource.FromFile("loading"),
                    RetryDelay = 600,
                    DownsampleToViewSize = true
                };
                Grid.SetRow(image, 0);
                // The dotted path reads imageUrl from the item's image property, not from the item
                // itself.
                image.SetBinding(CachedImage.SourceProperty, new Binding("image.imageUrl"));
                grid.Children.Add(image);

                // Added after the image, this full-cell layer at 0.6 opacity darkens the picture
                // beneath the white text.
                var overlay = new StackLayout
                {
                    BackgroundColor = (Color)FindResource("az_black_text_color"),
                    Margin = new Thickness(-2),
                    Opacity = 0.6,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(overlay, 0);
                grid.Children.Add(overlay);

                var content = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(content, 0);

                // The converter is looked up once per template instance and shared by the headline
                // and the button, both passing "u" as the parameter.
                var upperCaseConverter = (IValueConverter)FindResource("LowerToUpper");

                var headline = new Label
                {
                    FontSize = 34,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    MaxLines = 2,
                    VerticalOptions = LayoutOptions.Start,
                    FontFamily = (string)FindResource("Montserrat-Bold"),
                    Margin = new Thickness(10, 0, 11, 0),
                    TextColor = Color.White
                };
                headline.SetBinding(Label.TextProperty, new Binding("headline", converter: upperCaseConverter, converterParameter: "u"));
                content.Children.Add(headline);

                var secondaryHeadline = new Label
                {
                    Margin = new Thickness(10, 8, 11, 0),
                    FontSize = 17,
                    TextColor = Color.White
                };
                secondaryHeadline.SetBinding(Label.TextProperty, new Binding("secondaryHeadline"));
                // Visibility follows the item's secondaryHeadlineVisiblity property, spelled
                // exactly as the binding path requires.
                secondaryHeadline.SetBinding(VisualElement.IsVisibleProperty, new Binding("secondaryHeadlineVisiblity"));
                content.Children.Add(secondaryHeadline);

                var primaryCtaButton = new Button
                {
                    Margin = new Thickness(0, 16, 0, 0),
                    BorderColor = Color.White,
                    CornerRadius = 0,
                    WidthRequest = 194,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 44,
                    BorderWidth = 2,
                    FontFamily = (string)FindResource("Arial-Regular"),
                    TextColor = Color.White,
                    BackgroundColor = Color.Transparent,
                    FontSize = 13
                };
                primaryCtaButton.SetBinding(Button.TextProperty, new Binding("primaryCta.text", converter: upperCaseConverter, converterParameter: "u"));
                // All banner buttons subscribe the same page handler, so the sender is the only
                // thing that tells which banner was tapped.
                primaryCtaButton.Clicked += Primary_cta_Button_Clicked;
                content.Children.Add(primaryCtaButton);

                // The content is added last so it renders above the overlay.
                grid.Children.Add(content);
                return grid;
            });
        }

        private object FindResource(string key)
        {
            // The page's own dictionary is checked first, so a page-level key overrides an
            // application-level key with the same name. The null check lets a page without local
            // resources fall straight through to the application's.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
