/*
 * Builds the view for one product category cell in code. It is a two-row grid with a cached image
 * above a name label, both sized from the bound item's Product_Image_hight, and a single tap on it
 * is routed to the page's ProductCategoryTappedEvent. FindResource looks styles up in
 * parentValues, then the page, then the application, so root must be set before LoadDataTemplate
 * runs.
 */
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using PCLStorage;
using DorraLio.CustomControl;
using FFImageLoading.Forms;

namespace DorraLio.Views
{
    public partial class HomePage : ContentPage
    {
        private sealed class ProductCategoryTemplate
        {
            internal object[] parentValues;
            internal HomePage root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Start,
                    RowSpacing = 0d,
                    VerticalOptions = LayoutOptions.Start
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The handler is read from root here, so a null root fails as soon as the template
                // is built.
                tapGesture.Tapped += root.ProductCategoryTappedEvent;
                grid.GestureRecognizers.Add(tapGesture);

                // A failed load retries three times, 600 apart, before the error placeholder
                // appears. It shows the same "loading" image as the placeholder used while
                // loading.
                var image = new CachedImage
                {
                    Margin = new Thickness(0d, 0d, 0d, 6d),
                    Aspect = Aspect.AspectFill,
                    CacheDuration = TimeSpan.FromDays(50),
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = ImageSource.FromFile("loading"),
                    LoadingPlaceholder = ImageSource.FromFile("loading"),
                    RetryCount = 3,
                    RetryDelay = 600
                };
                Grid.SetRow(image, 0);
                image.SetBinding(VisualElement.HeightRequestProperty, "Product_Image_hight");
                image.SetBinding(CachedImage.SourceProperty, "squareImage.imageUrl");
                image.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
                grid.Children.Add(image);

                var nameLabel = new Label();
                Grid.SetRow(nameLabel, 1);
                nameLabel.FontFamily = (string)FindResource("Montserrat-SemiBold");
                nameLabel.FontSize = 14d;
                nameLabel.SetBinding(Label.TextProperty, new Binding("displayName",
                    converter: (IValueConverter)FindResource("LowerToUpper"),
                    converterParameter: "u"));
                nameLabel.TextColor = (Color)FindResource("az_black_text_color");
                nameLabel.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
                grid.Children.Add(nameLabel);

                return grid;
            }

            /// <summary>
            /// The first match wins: any VisualElement in parentValues, in array order, then the
            /// page, then the application. The final indexer throws if the key exists nowhere.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                if (root != null && root.Resources.TryGetValue(key, out var rootValue))
                    return rootValue;
                return Application.Current.Resources[key];
            }
        }

        private sealed partial class SecondaryItemTemplate
        {
            internal object[] parentValues;
            internal HomePage root;
        }
    }
}
