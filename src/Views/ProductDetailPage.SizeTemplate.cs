/*
 * Builds in code the view for one entry of a product's available-sizes list: a two-row Grid with a
 * bordered Frame holding a cached image on top and a name Label below. LoadDataTemplate finds the
 * owning ProductDetailPage among parentValues and uses it to bind the tap command and to look up a
 * text color, then returns the grid to be bound to each item. CreateTrigger makes the DataTriggers
 * that restyle the frame from the item's isSelected and isnotpresent values.
 */
namespace DorraLio.Views
{
    using System;
    using System.Linq;
    using FFImageLoading.Forms;
    using Xamarin.Forms;

    /// <summary>
    /// ProductDetailPage
    /// </summary>
    public partial class ProductDetailPage : ContentPage
    {
        /// <summary>
        /// Template for one entry of the available sizes list.
        /// </summary>
        private sealed partial class AvailableSizeTemplate
        {
            /// <summary>
            /// Only a ProductDetailPage among these objects is used; a null array or one without a
            /// page leaves the page null in LoadDataTemplate.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // With no page found, the tap command binding gets a null source and only
                // application resources are searched for the text color.
                var page = parentValues?.OfType<ProductDetailPage>().FirstOrDefault();

                var grid = new Grid
                {
                    Margin = new Thickness(0, 10, 0, 10),
                    Padding = new Thickness(4, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    MinimumHeightRequest = 150,
                    RowSpacing = 3,
                    VerticalOptions = LayoutOptions.Start
                };
                grid.SetBinding(VisualElement.IsVisibleProperty, "IsavailablesizeImageVisible");
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var tapGesture = new TapGestureRecognizer();
                // The command is read from the BindingContext of the element named StockedSize,
                // not from the list item, while the "." parameter passes the item itself, so the
                // page-level command learns which size was tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.Avaliablesizetapped", source: page?.FindByName<View>("StockedSize")));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(tapGesture);

                var frameSizes = new Frame
                {
                    StyleId = "framesizes",
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 0,
                    HasShadow = false,
                    HeightRequest = 70
                };
                Grid.SetRow(frameSizes, 0);
                frameSizes.SetBinding(VisualElement.IsVisibleProperty, "IsavailablesizeImageVisible");
                // Each pair of triggers covers both values of one item flag, so the border and the
                // background are set whichever way the flag goes.
                frameSizes.Triggers.Add(CreateTrigger("isSelected", "False", Frame.BorderColorProperty, Color.FromHex("#AAAA")));
                frameSizes.Triggers.Add(CreateTrigger("isSelected", "True", Frame.BorderColorProperty, Color.Black));
                frameSizes.Triggers.Add(CreateTrigger("isnotpresent", "True", VisualElement.BackgroundColorProperty, Color.FromHex("#dddddd")));
                frameSizes.Triggers.Add(CreateTrigger("isnotpresent", "False", VisualElement.BackgroundColorProperty, Color.White));

                var imageItem = new CachedImage
                {
                    StyleId = "imgitem",
                    Aspect = Aspect.AspectFill,
                    CacheDuration = TimeSpan.FromDays(14),
                    ErrorPlaceholder = ImageSource.FromFile("dorralio_app_icon"),
                    LoadingPlaceholder = ImageSource.FromFile("dorralio_app_icon"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                Grid.SetRow(imageItem, 0);
                // Binding HeightRequest to the image's own Width makes it ask for a square: an
                // image laid out 100 units wide requests 100 units of height.
                imageItem.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: imageItem));
                imageItem.SetBinding(CachedImage.SourceProperty, "image");

                frameSizes.Content = imageItem;
                grid.Children.Add(frameSizes);

                var sizeName = new Label
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(sizeName, 1);
                sizeName.SetBinding(VisualElement.IsVisibleProperty, "IsavailablesizeImageVisible");
                sizeName.SetBinding(Label.TextProperty, "name");

                object textColor = null;
                // Page resources are tried first, and application resources only when the page is
                // null or lacks the key; a value that is not a Color leaves the label's default
                // text color.
                if (page?.Resources?.TryGetValue("az_black_text_color", out textColor) != true)
                    Application.Current?.Resources?.TryGetValue("az_black_text_color", out textColor);
                if (textColor is Color color)
                    sizeName.TextColor = color;

                grid.Children.Add(sizeName);

                return grid;
            }

            private static DataTrigger CreateTrigger(string path, string value, BindableProperty property, object setterValue)
            {
                // The trigger targets Frame, matching the only element these triggers are added
                // to, and compares the bound value with the given string.
                var trigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding(path),
                    Value = value
                };
                trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
                return trigger;
            }
        }
    }
}
