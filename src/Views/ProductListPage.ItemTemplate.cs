/*
 * Builds, in code, one cell of the product list: a two-row grid with the product image, and a NEW
 * badge and a favourite button layered over that image, with the name below. Bindings read each
 * item's squareImage.imageUrl, isNew, NewicHeight, isFav and displayName, plus
 * CollectionItemHeight from the element named productsListPage. Taps on the cell and on the
 * favourite button go to the owning ProductListPage's handlers. Fonts, colours and the converter
 * come from StaticResource, which searches parentValues and then the application resources.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using FFImageLoading.Forms;

namespace DorraLio.Views
{
    public partial class ProductListPage : ContentPage
    {
        private sealed partial class ProductItemTemplate
        {
            /// <summary>
            /// The list page that owns the template; its named element and its tap handlers are
            /// wired into every cell built.
            /// </summary>
            internal ProductListPage root;
            /// <summary>
            /// The elements StaticResource searches for resources, in order, before the
            /// application's; the first one holding the key wins.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Creates new controls on every call, so no control is shared between cells; returns
            /// the outer grid.
            /// </summary>
            internal object LoadDataTemplate()
            {
                TapGestureRecognizer productTap = new TapGestureRecognizer ();
                CachedImage cachedImage = new CachedImage ();
                Image newIcon = new Image ();
                Label newLabel = new Label ();
                Grid newBadgeGrid = new Grid ();
                TapGestureRecognizer favTap = new TapGestureRecognizer ();
                Image favCircle = new Image ();
                Image favCircleOutline = new Image ();
                Label heartLabel = new Label ();
                Grid favIconGrid = new Grid ();
                Grid favRowsGrid = new Grid ();
                Grid imageGrid = new Grid ();
                Label nameLabel = new Label ();
                Grid itemGrid = new Grid ();

                if (cachedImage.StyleId == null) {
                    cachedImage.StyleId = "imgitems";
                }

                itemGrid.Padding = new Thickness (3d, 0d);
                // The cell height follows CollectionItemHeight on the binding context of the
                // element named productsListPage, so all cells share one height; the 150 below is
                // the minimum request.
                itemGrid.SetBinding (VisualElement.HeightRequestProperty, new Binding ("BindingContext.CollectionItemHeight", source: root.FindByName ("productsListPage")));
                itemGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                itemGrid.MinimumHeightRequest = 150d;
                itemGrid.RowSpacing = 6d;
                itemGrid.VerticalOptions = LayoutOptions.Start;
                productTap.NumberOfTapsRequired = 1;
                // One tap on the cell goes to the page's ProductTappedEvent.
                productTap.Tapped += root.ProductTappedEvent;
                itemGrid.GestureRecognizers.Add (productTap);
                // Two auto-sized rows: the image block in row 0 and the name in row 1.
                itemGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

                // imageGrid has a single auto row, so the image, the badge and the favourite layer
                // share one cell and overlap in the order they are added.
                Grid.SetRow (imageGrid, 0);
                imageGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                imageGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                imageGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

                cachedImage.Aspect = Aspect.AspectFit;
                // Downloaded images are cached for 14 days; the app icon shows while an image
                // loads and when loading fails.
                cachedImage.CacheDuration = TimeSpan.FromDays (14);
                cachedImage.ErrorPlaceholder = ImageSource.FromFile ("dorralio_app_icon");
                // Height is bound to the image's own Width, keeping the image area square, e.g. a
                // 180-wide image gets a 180-high box.
                cachedImage.SetBinding (VisualElement.HeightRequestProperty, new Binding ("Width", source: cachedImage));
                cachedImage.HorizontalOptions = LayoutOptions.FillAndExpand;
                cachedImage.LoadingPlaceholder = ImageSource.FromFile ("dorralio_app_icon");
                cachedImage.SetBinding (CachedImage.SourceProperty, new Binding ("squareImage.imageUrl"));
                cachedImage.VerticalOptions = LayoutOptions.StartAndExpand;
                imageGrid.Children.Add (cachedImage);

                newBadgeGrid.HorizontalOptions = LayoutOptions.Start;
                // The badge shows only for items whose isNew is true.
                newBadgeGrid.SetBinding (VisualElement.IsVisibleProperty, new Binding ("isNew"));
                newBadgeGrid.VerticalOptions = LayoutOptions.Start;

                newIcon.Aspect = Aspect.AspectFit;
                newIcon.SetBinding (VisualElement.HeightRequestProperty, new Binding ("NewicHeight"));
                newIcon.HorizontalOptions = LayoutOptions.Start;
                newIcon.Source = ImageSource.FromFile ("ic_new");
                newIcon.VerticalOptions = LayoutOptions.Start;
                // Width and height both bind NewicHeight, so the badge icon stays square at the
                // size the item supplies.
                newIcon.SetBinding (VisualElement.WidthRequestProperty, new Binding ("NewicHeight"));
                newBadgeGrid.Children.Add (newIcon);

                // Margin and font size are set only for phone and tablet; on any other idiom
                // neither is set, and the label keeps its defaults.
                if (Device.Idiom == TargetIdiom.Phone) {
                    newLabel.Margin = new Thickness (4d, 10d, 0d, 0d);
                } else if (Device.Idiom == TargetIdiom.Tablet) {
                    newLabel.Margin = new Thickness (6d, 15d, 0d, 0d);
                }
                // The casts throw if the resource holds a value of another type, and that
                // exception is not caught in this method.
                newLabel.FontFamily = (string) StaticResource ("Montserrat-SemiBold");
                if (Device.Idiom == TargetIdiom.Phone) {
                    newLabel.FontSize = 9d;
                } else if (Device.Idiom == TargetIdiom.Tablet) {
                    newLabel.FontSize = 15d;
                }
                newLabel.Text = "NEW";
                newLabel.TextColor = Color.White;
                newBadgeGrid.Children.Add (newLabel);
                imageGrid.Children.Add (newBadgeGrid);

                // Bound to the same image Width, so the favourite layer covers the whole square
                // image; its star rows split it 22% to 78%, which puts the button in the top 22%.
                favRowsGrid.SetBinding (VisualElement.HeightRequestProperty, new Binding ("Width", source: cachedImage));
                favRowsGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                favRowsGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                favRowsGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (.22d, GridUnitType.Star) });
                favRowsGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (.78d, GridUnitType.Star) });

                Grid.SetRow (favIconGrid, 0);
                favIconGrid.Padding = new Thickness (0d, 4d, 4d, 0d);
                favIconGrid.HorizontalOptions = LayoutOptions.EndAndExpand;
                favIconGrid.VerticalOptions = LayoutOptions.Start;
                // This recognizer sits on the favourite grid, and its taps go to the page's
                // Fav_products_iconTapped.
                favTap.Tapped += root.Fav_products_iconTapped;
                favIconGrid.GestureRecognizers.Add (favTap);

                favCircle.HorizontalOptions = LayoutOptions.FillAndExpand;
                favCircle.VerticalOptions = LayoutOptions.FillAndExpand;
                favCircle.Source = new FontImageSource {
                    FontFamily = (string) StaticResource ("Font-Awesome-5-Pro-Solid"),
                    Glyph = "\uF111",
                    Color = (Color) StaticResource ("dorralio_blue")
                };

                // Two triggers on isFav set the fill: True gives the dorralio_blue fill at full
                // opacity, False a gray (155, 155, 155) fill at opacity 0.35.
                DataTrigger isFavTrigger = new DataTrigger (typeof (Image));
                isFavTrigger.Binding = new Binding ("isFav");
                isFavTrigger.Value = "True";
                isFavTrigger.Setters.Add (new Setter {
                    Property = Image.SourceProperty,
                    Value = new FontImageSource {
                        FontFamily = (string) StaticResource ("Font-Awesome-5-Pro-Solid"),
                        Glyph = "\uF111",
                        Color = (Color) StaticResource ("dorralio_blue")
                    }
                });
                isFavTrigger.Setters.Add (new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
                favCircle.Triggers.Add (isFavTrigger);

                DataTrigger notFavTrigger = new DataTrigger (typeof (Image));
                notFavTrigger.Binding = new Binding ("isFav");
                notFavTrigger.Value = "False";
                notFavTrigger.Setters.Add (new Setter {
                    Property = Image.SourceProperty,
                    Value = new FontImageSource {
                        FontFamily = (string) StaticResource ("Font-Awesome-5-Pro-Solid"),
                        Glyph = "\uF111",
                        Color = Color.FromRgb (155, 155, 155)
                    }
                });
                notFavTrigger.Setters.Add (new Setter { Property = VisualElement.OpacityProperty, Value = 0.35 });
                favCircle.Triggers.Add (notFavTrigger);
                favIconGrid.Children.Add (favCircle);

                favCircleOutline.HorizontalOptions = LayoutOptions.FillAndExpand;
                // A white light-weight glyph at 0.7 opacity, added after the fill so it is drawn
                // above it.
                favCircleOutline.Opacity = .7;
                favCircleOutline.VerticalOptions = LayoutOptions.FillAndExpand;
                favCircleOutline.Source = new FontImageSource {
                    FontFamily = (string) StaticResource ("Font-Awesome-5-Pro-Light"),
                    Glyph = "\uF111",
                    Color = Color.White
                };
                favIconGrid.Children.Add (favCircleOutline);

                // The heart label is added last, so it is drawn on top of the fill and the
                // outline, centred in the same cell.
                heartLabel.FontFamily = (string) StaticResource ("Font-Awesome-5-Pro-Solid");
                heartLabel.FontSize = 11d;
                heartLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                heartLabel.HorizontalTextAlignment = TextAlignment.Center;
                heartLabel.Text = "\uF004";
                heartLabel.TextColor = Color.White;
                heartLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                heartLabel.VerticalTextAlignment = TextAlignment.Center;
                favIconGrid.Children.Add (heartLabel);

                favRowsGrid.Children.Add (favIconGrid);
                imageGrid.Children.Add (favRowsGrid);
                itemGrid.Children.Add (imageGrid);

                Grid.SetRow (nameLabel, 1);
                nameLabel.FontFamily = (string) StaticResource ("Montserrat-SemiBold");
                nameLabel.FontSize = 14d;
                nameLabel.HeightRequest = 50d;
                nameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
                nameLabel.MaxLines = 2;
                // The name goes through the LowerToUpper converter and sits in a fixed 50-high
                // box; text beyond two lines is cut at the end.
                nameLabel.SetBinding (Label.TextProperty, new Binding ("displayName", converter: (IValueConverter) StaticResource ("LowerToUpper")));
                nameLabel.TextColor = (Color) StaticResource ("az_black_text_color");
                nameLabel.VerticalOptions = LayoutOptions.Start;
                itemGrid.Children.Add (nameLabel);
                return itemGrid;
            }

            /// <summary>
            /// Searches each parentValues element's Resources and then
            /// Application.Current.Resources. A key found nowhere throws KeyNotFoundException,
            /// which LoadDataTemplate doesn't catch, so one missing key fails the whole cell.
            /// </summary>
            private object StaticResource (string key)
            {
                object value;
                // Entries that are not VisualElements are skipped by the as-cast.
                foreach (object parent in parentValues) {
                    VisualElement element = parent as VisualElement;
                    if (element != null && element.Resources != null && element.Resources.TryGetValue (key, out value)) {
                        return value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out value)) {
                    return value;
                }
                throw new KeyNotFoundException ("StaticResource not found for key " + key);
            }
        }
    }
}
