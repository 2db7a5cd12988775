/*
 * Builds the visual tree for one entry of a color list: a square cached image stacked above a
 * centered, uppercased name inside a two-row grid. Most bindings resolve against each entry's own
 * binding context, while the cell height comes from the binding context of AvaliableColorList. The
 * root grid is returned.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace DorraLio.Views
{
    public partial class GallerySublistScreen : ContentPage
    {
        private object LoadDataTemplate()
        {
            // The image fills its box, cropping as needed, stays cached for 14 days, and shows the
            // app icon both while loading and when loading fails.
            CachedImage productImage = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                CacheDuration = new TimeSpan(14, 0, 0, 0),
                ErrorPlaceholder = "dorralio_app_icon",
                LoadingPlaceholder = "dorralio_app_icon",
                VerticalOptions = LayoutOptions.Start,
            };
            // Width and height bind to the same Product_Image_hight value, which keeps the image
            // square.
            productImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("Product_Image_hight"));
            // The source is read through the nested path squareImage.imageUrl on each entry.
            productImage.SetBinding(CachedImage.SourceProperty, new Binding("squareImage.imageUrl"));
            productImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("Product_Image_hight"));

            Grid imageGrd = new Grid
            {
                Margin = new Thickness(10, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,

                Children =
                {
                    productImage
                }
            };
            // Both this grid and the root grid bind IsVisible to Displayname.
            imageGrd.SetBinding(VisualElement.IsVisibleProperty, new Binding("Displayname"));
            Grid.SetRow(imageGrd, 0);

            Label nameLbl = new Label
            {
                FontFamily = (String)Application.Current.Resources["Montserrat-SemiBold"],
                FontSize = 14,
                HeightRequest = 40,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                Margin = new Thickness(10, 0, 0, 0),
                TextColor = (Color)Application.Current.Resources["az_black_text_color"],
                VerticalTextAlignment = TextAlignment.Start
            };
            // The LowerToUpper converter comes from application resources and receives "u" as its
            // parameter.
            nameLbl.SetBinding(Label.TextProperty, new Binding("displayName", converter: (IValueConverter)Application.Current.Resources["LowerToUpper"], converterParameter: "u"));
            Grid.SetRow(nameLbl, 1);

            Grid mainGrd = new Grid
            {
                Padding = new Thickness(4, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 8,
                VerticalOptions = LayoutOptions.Start,

                RowDefinitions =
                    {
                        new RowDefinition
                        {
                            // Both rows are Auto, so each row takes its content's height: the
                            // image size, then the 40-unit label.
                            Height = new GridLength(1, GridUnitType.Auto)
                        },
                        new RowDefinition
                        {
                            Height = new GridLength(1, GridUnitType.Auto)
                        }
                    },

                Children =
                    {
                        imageGrd,
                        nameLbl
                    }
            };
            // The source is AvaliableColorList, not the entry, so every cell shares one
            // CollectionItemHeight.
            mainGrd.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.CollectionItemHeight", source: AvaliableColorList));
            mainGrd.SetBinding(VisualElement.IsVisibleProperty, new Binding("Displayname"));

            return mainGrd;
        }
    }
}
