/*
 * Builds in code the visual tree of one "view more" result card. CreateViewMoreItemView makes sure
 * the page has a name scope holding ProductFinderResultPage under that name, then passes the page
 * as the only parent value to ViewMoreItemTemplate. LoadDataTemplate then builds a two-row Grid:
 * an image area with a badge and a favourite button laid over it, and below that the product name.
 * Bindings without an explicit source resolve against each card's BindingContext. The card height
 * binds to the page's BindingContext through FindReference, and fonts, colours and the converter
 * come through FindResource.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DorraLio.Views
{
    public partial class ProductFinderResults : ContentPage
    {
        // "view all" item of ResultView: the page is the root of the template's parent values, named as its layout names it
        private object CreateViewMoreItemView()
        {
            // The name is registered only when the page has no scope yet. If a scope already
            // exists without "ProductFinderResultPage", FindReference throws
            // InvalidOperationException while the card's height binding is being built.
            if (NameScope.GetNameScope(this) == null)
            {
                NameScope.SetNameScope(this, new NameScope());
                NameScope.GetNameScope(this).RegisterName("ProductFinderResultPage", ProductFinderResultPage);
            }
            return new ViewMoreItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
        }

        private sealed partial class ViewMoreItemTemplate
        {
            /// <summary>
            /// Ordered objects searched by FindReference and FindResource; CreateViewMoreItemView
            /// puts only the page here.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var itemGrid = new Grid();
                // Every call gets a fresh scope, so each generated card can register "imgitems"
                // without clashing with the other cards.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(itemGrid, nameScope);

                var itemImage = new CachedImage();
                nameScope.RegisterName("imgitems", itemImage);
                // The StyleId takes the registered name only when nothing has set it before.
                if (itemImage.StyleId == null)
                    itemImage.StyleId = "imgitems";

                // Item card
                itemGrid.Padding = new Thickness(3, 0);
                // The path starts at the referenced object's BindingContext, so every card takes
                // its height from the page-level ResultViewItemHeight rather than from the item.
                itemGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.ResultViewItemHeight", source: FindReference("ProductFinderResultPage")));
                itemGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                itemGrid.RowSpacing = 6;
                itemGrid.VerticalOptions = LayoutOptions.Start;

                var openDetailsTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // There is no source, so the command resolves on the card's own BindingContext; a
                // tap anywhere on the card that no inner recognizer handles invokes it.
                openDetailsTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenItemDetailsCommand");
                itemGrid.GestureRecognizers.Add(openDetailsTap);

                // Both rows size to their content: row 0 holds the image area and row 1 holds the
                // name label.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Image area
                var imageAreaGrid = new Grid();
                // imageAreaGrid defines no rows or columns, so the image, the badge and the
                // favourite area all share one cell and are drawn over each other in the order
                // they are added.
                Grid.SetRow(imageAreaGrid, 0);
                imageAreaGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                imageAreaGrid.VerticalOptions = LayoutOptions.Start;

                itemImage.Aspect = Aspect.AspectFill;
                itemImage.CacheDuration = TimeSpan.FromDays(14);
                itemImage.ErrorPlaceholder = ImageSource.FromFile("dorralio_app_icon");
                // The height follows the image's own rendered width to keep it square. For
                // example, a width of 160 gives a height request of 160.
                itemImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: itemImage));
                itemImage.HorizontalOptions = LayoutOptions.FillAndExpand;
                itemImage.LoadingPlaceholder = ImageSource.FromFile("dorralio_app_icon");
                // The loading and error placeholders above fill the cell while the source from
                // squareImage.imageUrl is loading or when it fails.
                itemImage.SetBinding(CachedImage.SourceProperty, "squareImage.imageUrl");
                itemImage.VerticalOptions = LayoutOptions.StartAndExpand;
                imageAreaGrid.Children.Add(itemImage);

                // "NEW" badge
                var newBadgeGrid = new Grid { HorizontalOptions = LayoutOptions.Start };
                // The badge shows only while the item's newProducts value is true.
                newBadgeGrid.SetBinding(VisualElement.IsVisibleProperty, "newProducts");
                newBadgeGrid.VerticalOptions = LayoutOptions.Start;

                var newBadgeImage = new Image { Aspect = Aspect.AspectFill };
                // Width and height both bind to NewicHeight, so the badge image is always square.
                newBadgeImage.SetBinding(VisualElement.HeightRequestProperty, "NewicHeight");
                newBadgeImage.HorizontalOptions = LayoutOptions.Start;
                newBadgeImage.Source = "ic_new";
                newBadgeImage.VerticalOptions = LayoutOptions.Start;
                newBadgeImage.SetBinding(VisualElement.WidthRequestProperty, "NewicHeight");
                newBadgeGrid.Children.Add(newBadgeImage);

                // OnIdiom picks phone or tablet values, nudging the text inside the badge graphic.
                // FindResource throws KeyNotFoundException if the font key is missing.
                var newBadgeLabel = new Label
                {
                    Margin = new OnIdiom<Thickness> { Phone = new Thickness(4, 10, 0, 0), Tablet = new Thickness(6, 15, 0, 0) },
                    FontFamily = (string)FindResource("Montserrat-SemiBold"),
                    FontSize = new OnIdiom<double> { Phone = 9, Tablet = 15 },
                    Text = "NEW",
                    TextColor = Color.White
                };
                newBadgeGrid.Children.Add(newBadgeLabel);
                imageAreaGrid.Children.Add(newBadgeGrid);

                // Favourite button
                var favouriteAreaGrid = new Grid();
                // This height uses the same width binding as the image, so the overlay is exactly
                // as tall as the square picture.
                favouriteAreaGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: itemImage));
                favouriteAreaGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                favouriteAreaGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                // With star heights of 0.22 and 0.78 and an area 160 high, row 0 is about 35.2 and
                // row 1 about 124.8. The button sits in that top strip.
                favouriteAreaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.22, GridUnitType.Star) });
                favouriteAreaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.78, GridUnitType.Star) });

                var favouriteButtonGrid = new Grid();
                Grid.SetRow(favouriteButtonGrid, 0);
                // EndAndExpand pushes the button right, and the padding keeps it 4 units from the
                // top and right edges.
                favouriteButtonGrid.Padding = new Thickness(0, 4, 4, 0);
                favouriteButtonGrid.HorizontalOptions = LayoutOptions.EndAndExpand;
                favouriteButtonGrid.VerticalOptions = LayoutOptions.Start;

                var favouriteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // This recognizer sits on the inner button grid, so taps on the button invoke
                // FavouriteItemCommand on the item.
                favouriteTap.SetBinding(TapGestureRecognizer.CommandProperty, "FavouriteItemCommand");
                favouriteButtonGrid.GestureRecognizers.Add(favouriteTap);

                var favouriteImage = new Image
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Source = new FontImageSource
                    {
                        FontFamily = (string)FindResource("Font-Awesome-5-Pro-Solid"),
                        Glyph = "\uF111",
                        Color = (Color)FindResource("dorralio_blue")
                    }
                };

                // When IsFavourite matches "True", the fill takes the blue resource colour at full
                // opacity.
                var favouriteTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("IsFavourite"), Value = "True" };
                favouriteTrigger.Setters.Add(new Setter
                {
                    Property = Image.SourceProperty,
                    Value = new FontImageSource
                    {
                        FontFamily = (string)FindResource("Font-Awesome-5-Pro-Solid"),
                        Glyph = "\uF111",
                        Color = (Color)FindResource("dorralio_blue")
                    }
                });
                favouriteTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
                favouriteImage.Triggers.Add(favouriteTrigger);

                // When IsFavourite matches "False", the fill turns grey and fades to 0.35 opacity.
                var notFavouriteTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("IsFavourite"), Value = "False" };
                notFavouriteTrigger.Setters.Add(new Setter
                {
                    Property = Image.SourceProperty,
                    Value = new FontImageSource
                    {
                        FontFamily = (string)FindResource("Font-Awesome-5-Pro-Solid"),
                        Glyph = "\uF111",
                        Color = Color.FromHex("#9B9B9B")
                    }
                });
                notFavouriteTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.35 });
                favouriteImage.Triggers.Add(notFavouriteTrigger);
                // The fill, the ring and the heart share one cell, drawn in the order they are
                // added, so the heart is on top.
                favouriteButtonGrid.Children.Add(favouriteImage);

                var favouriteRingImage = new Image
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Opacity = 0.7,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Source = new FontImageSource
                    {
                        FontFamily = (string)FindResource("Font-Awesome-5-Pro-Light"),
                        Glyph = "\uF111",
                        Color = Color.White
                    }
                };
                // The light-weight glyph in white at 0.7 opacity is drawn as a ring over the solid
                // fill.
                favouriteButtonGrid.Children.Add(favouriteRingImage);

                var heartLabel = new Label
                {
                    FontFamily = (string)FindResource("Font-Awesome-5-Pro-Solid"),
                    FontSize = 11,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "\uF004",
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                favouriteButtonGrid.Children.Add(heartLabel);

                favouriteAreaGrid.Children.Add(favouriteButtonGrid);
                imageAreaGrid.Children.Add(favouriteAreaGrid);
                itemGrid.Children.Add(imageAreaGrid);

                // Product name
                var nameLabel = new Label();
                Grid.SetRow(nameLabel, 1);
                nameLabel.FontFamily = (string)FindResource("Montserrat-SemiBold");
                nameLabel.FontSize = 14;
                // A fixed height of 50 with at most two lines and tail truncation keeps every
                // card's name block the same size.
                nameLabel.HeightRequest = 50;
                nameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
                nameLabel.MaxLines = 2;
                // The displayName text passes through the "LowerToUpper" converter resource before
                // it is shown.
                nameLabel.SetBinding(Label.TextProperty, new Binding("displayName", converter: (IValueConverter)FindResource("LowerToUpper")));
                nameLabel.TextColor = (Color)FindResource("az_black_text_color");
                nameLabel.VerticalOptions = LayoutOptions.Start;
                itemGrid.Children.Add(nameLabel);

                return itemGrid;
            }

            /// <summary>
            /// Scans parentValues in order and returns the first object found under the name in any
            /// BindableObject's name scope. Values that are not bindable, or that have no scope,
            /// are skipped. If nothing matches, it throws InvalidOperationException.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        var scope = NameScope.GetNameScope(bindable);
                        var found = scope?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                throw new InvalidOperationException("Cannot find the object referenced by " + name);
            }

            /// <summary>
            /// Checks each parent that provides resources, in order, skipping any whose dictionary
            /// has not been created yet. It returns the first hit.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    if (value is IResourcesProvider provider && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                // If no parent holds the key, application-wide resources are tried next. If the
                // key is missing there too, KeyNotFoundException is thrown.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appResource))
                    return appResource;
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
