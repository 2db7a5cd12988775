/*
 * Builds, in code, the item template for the trending list on the home page: each item is a grid
 * of three auto-sized rows holding a cached product image, an upper-cased display name and a
 * category name. Two overlays share row 0 with the image: a "NEW" badge shown when the item's
 * newProduct is true, and a favourite badge whose look follows the item's isFav value. Sizes come
 * from bindings to the item (Product_Image_hight, NewicHeight), while fonts, colours and the text
 * converter are read from application resources. Taps on the whole item and on the favourite badge
 * go to two handlers on this page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace DorraLio.Views
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// A new DataTemplate is created on each read of this property, so callers that read it
        /// twice get two separate template objects.
        /// </summary>
        private DataTemplate TrendingItemTemplate
        {
            get
            {
                // The list calls this factory once per item view it builds, so every element
                // below, and every gesture handler subscription, is per item rather than shared.
                return new DataTemplate(() =>
                {
                    Grid rootGrid = new Grid();
                    global::FFImageLoading.Forms.CachedImage ffimg = new global::FFImageLoading.Forms.CachedImage();
                    // Each item gets its own name scope, so the name "ffimg" is unique within one
                    // item and can be looked up from that item's root grid without clashing with
                    // other items.
                    INameScope nameScope = new NameScope();
                    NameScope.SetNameScope(rootGrid, nameScope);
                    nameScope.RegisterName("ffimg", ffimg);
                    // The image was just created, so StyleId is null here and gets set to the
                    // registered name.
                    if (ffimg.StyleId == null)
                        ffimg.StyleId = "ffimg";
                    rootGrid.Padding = new Thickness(5, 0);
                    rootGrid.RowSpacing = 0;
                    // All three rows size to their content: image, name, then category.
                    rootGrid.RowDefinitions.Add(new RowDefinition() { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                    rootGrid.RowDefinitions.Add(new RowDefinition() { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                    rootGrid.RowDefinitions.Add(new RowDefinition() { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                    // A single tap anywhere on the item, including over the image and badges
                    // unless they take the tap themselves, raises the page's item tap handler with
                    // the tapped grid as sender.
                    TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.NumberOfTapsRequired = 1;
                    tapGestureRecognizer.Tapped += TrendingNowTappedEvent;
                    rootGrid.GestureRecognizers.Add(tapGestureRecognizer);

                    // Height and width are both bound to Product_Image_hight, so the image is
                    // square; with AspectFill a non-square picture is cropped to fill it.
                    Grid.SetRow(ffimg, 0);
                    ffimg.Aspect = Aspect.AspectFill;
                    // Downloaded images stay in the cache for 50 days, and a failed download is
                    // retried up to three times with a 600 ms pause between attempts before the
                    // error placeholder is shown.
                    ffimg.CacheDuration = TimeSpan.FromDays(50);
                    // The converter turns the string into an image source by name, and the same
                    // source serves both while loading and after a failure.
                    ffimg.ErrorPlaceholder = (Xamarin.Forms.ImageSource)new ImageSourceConverter().ConvertFromInvariantString("loading");
                    ffimg.SetBinding(VisualElement.HeightRequestProperty, "Product_Image_hight");
                    ffimg.HorizontalOptions = LayoutOptions.FillAndExpand;
                    ffimg.LoadingPlaceholder = (Xamarin.Forms.ImageSource)new ImageSourceConverter().ConvertFromInvariantString("loading");
                    ffimg.RetryCount = 3;
                    ffimg.RetryDelay = 600;
                    // Nested path: the URL is read from the item's squareImage object, so an item
                    // whose squareImage is null gives the image no source.
                    ffimg.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, "squareImage.imageUrl");
                    ffimg.VerticalOptions = LayoutOptions.FillAndExpand;
                    ffimg.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
                    rootGrid.Children.Add(ffimg);

                    // Each Application.Current.Resources lookup below throws if the key is missing
                    // and the cast throws if the stored value has another type, so every key must
                    // be defined in the app's resources before the first item is built.
                    global::Xamarin.Forms.Label displayName = new global::Xamarin.Forms.Label();
                    Grid.SetRow(displayName, 1);
                    displayName.Margin = new Thickness(0, 6, 0, 2);
                    displayName.FontFamily = (System.String)Application.Current.Resources["Montserrat-SemiBold"];
                    displayName.FontSize = 14;
                    displayName.LineBreakMode = LineBreakMode.TailTruncation;
                    displayName.MaxLines = 2;
                    // The bound text passes through the app's LowerToUpper converter with
                    // parameter "u"; up to two lines are shown, then the tail is cut with an
                    // ellipsis.
                    displayName.SetBinding(Label.TextProperty, new Binding("displayName",
                        converter: (IValueConverter)Application.Current.Resources["LowerToUpper"],
                        converterParameter: "u"));
                    displayName.TextColor = (Color)Application.Current.Resources["az_black_text_color"];
                    // Binding the label width to the image size keeps text from widening the
                    // column, so long names wrap and truncate at the image edge instead.
                    displayName.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
                    rootGrid.Children.Add(displayName);

                    // Only one line in effect at size 10, cut at the tail, and bound to the same
                    // width as the image so it lines up with the name above.
                    global::Xamarin.Forms.Label categoryName = new global::Xamarin.Forms.Label();
                    Grid.SetRow(categoryName, 2);
                    categoryName.FontFamily = (System.String)Application.Current.Resources["Arial-Regular"];
                    categoryName.FontSize = 10;
                    categoryName.LineBreakMode = LineBreakMode.TailTruncation;
                    categoryName.SetBinding(Label.TextProperty, new Binding("categoryName",
                        converter: (IValueConverter)Application.Current.Resources["LowerToUpper"],
                        converterParameter: "u"));
                    categoryName.TextColor = (Color)Application.Current.Resources["az_black_text_color"];
                    categoryName.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
                    rootGrid.Children.Add(categoryName);

                    {
                        // No row is set on the badge, so it sits in row 0 at the top-left corner
                        // of the image; it is added after the image, so it draws above it.
                        global::Xamarin.Forms.Grid NewTag = new global::Xamarin.Forms.Grid();
                        NewTag.HorizontalOptions = Xamarin.Forms.LayoutOptions.Start;
                        // Shown only while the item's newProduct is true.
                        NewTag.SetBinding(VisualElement.IsVisibleProperty, "newProduct");
                        NewTag.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
                        {
                            global::Xamarin.Forms.Image NewImage = new global::Xamarin.Forms.Image();
                            NewImage.Aspect = Aspect.AspectFill;
                            NewImage.SetBinding(VisualElement.HeightRequestProperty, "NewicHeight");
                            NewImage.HorizontalOptions = Xamarin.Forms.LayoutOptions.Start;
                            NewImage.Source = (Xamarin.Forms.ImageSource)new ImageSourceConverter().ConvertFromInvariantString("ic_new");
                            NewImage.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
                            NewImage.SetBinding(VisualElement.WidthRequestProperty, "NewicHeight");
                            NewTag.Children.Add(NewImage);
                        }
                        {
                            global::Xamarin.Forms.Label NewText = new global::Xamarin.Forms.Label();
                            // The label overlays the ic_new image in the same cell; the per-idiom
                            // margin pushes the text into the badge, for example 4 across and 8
                            // down on a phone, 6 and 15 on a tablet.
                            NewText.Margin = new OnIdiom<Thickness>
                            {
                                Phone = new Thickness(4, 8, 0, 0),
                                Tablet = new Thickness(6, 15, 0, 0),
                            };
                            NewText.FontFamily = (System.String)Application.Current.Resources["Montserrat-SemiBold"];
                            // Font size picked by device idiom, 9 on a phone and 15 on a tablet,
                            // matching the larger tablet margin above.
                            NewText.FontSize = new OnIdiom<double>
                            {
                                Phone = 9,
                                Tablet = 15,
                            };
                            NewText.Text = "NEW";
                            NewText.TextColor = Color.White;
                            NewTag.Children.Add(NewText);
                        }
                        rootGrid.Children.Add(NewTag);
                    }
                    {
                        // Favourite overlay, also in row 0 and added last, so it draws on top of
                        // both the image and the NEW badge.
                        global::Xamarin.Forms.Grid Fav_Grid = new global::Xamarin.Forms.Grid();
                        // Height follows the laid-out Width of the image, making the overlay the
                        // same square as the image; for example, a 150-wide image gives a 150-high
                        // overlay.
                        Fav_Grid.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: ffimg));
                        Fav_Grid.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                        Fav_Grid.VerticalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand;
                        // Star rows split that height 0.22 to 0.78; with a 150 height the top row
                        // is 33 and the lower, empty row 117.
                        Fav_Grid.RowDefinitions.Add(new RowDefinition() { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(".22*") });
                        Fav_Grid.RowDefinitions.Add(new RowDefinition() { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(".78*") });

                        // Holds the favourite badge in the top row, padded 4 from the top and
                        // right edges and pushed to the end (right) of the row.
                        global::Xamarin.Forms.Grid Fav_topGrid = new global::Xamarin.Forms.Grid();
                        Grid.SetRow(Fav_topGrid, 0);
                        Fav_topGrid.Padding = new Thickness(0, 4, 4, 0);
                        Fav_topGrid.HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand;
                        Fav_topGrid.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
                        {
                            // The badge has its own tap recognizer, so taps here go to the
                            // favourite handler rather than only to the item handler.
                            TapGestureRecognizer favTapGestureRecognizer = new TapGestureRecognizer();
                            favTapGestureRecognizer.Tapped += Fav_Trending_iconTapped;
                            Fav_topGrid.GestureRecognizers.Add(favTapGestureRecognizer);
                        }
                        {
                            // The three badge children share one cell and stack in the order
                            // added: this coloured circle first, then the outline image, then the
                            // heart text on top.
                            global::Xamarin.Forms.Image Fav_WishList = new global::Xamarin.Forms.Image();
                            Fav_WishList.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                            Fav_WishList.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                            {
                                // Default source, used until a trigger below sets another one.
                                global::Xamarin.Forms.FontImageSource Fav_WishList_NotFav = new global::Xamarin.Forms.FontImageSource();
                                Fav_WishList_NotFav.FontFamily = (System.String)Application.Current.Resources["Font-Awesome-5-Pro-Solid"];
                                Fav_WishList_NotFav.Glyph = "\uF111";
                                Fav_WishList_NotFav.Color = ((Xamarin.Forms.Color)Application.Current.Resources["dorralio_blue"]);
                                Fav_WishList.Source = Fav_WishList_NotFav;
                            }
                            {
                                // When isFav matches "True", the solid coloured icon is set and
                                // the image is fully opaque.
                                global::Xamarin.Forms.DataTrigger trigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.Image));
                                trigger.Binding = new Binding("isFav");
                                trigger.Value = "True";
                                {
                                    global::Xamarin.Forms.Setter setter = new global::Xamarin.Forms.Setter();
                                    setter.Property = Xamarin.Forms.Image.SourceProperty;
                                    {
                                        global::Xamarin.Forms.FontImageSource Fav_WishList_IsFav = new global::Xamarin.Forms.FontImageSource();
                                        Fav_WishList_IsFav.FontFamily = (System.String)Application.Current.Resources["Font-Awesome-5-Pro-Solid"];
                                        Fav_WishList_IsFav.Glyph = "\uF111";
                                        Fav_WishList_IsFav.Color = ((Xamarin.Forms.Color)Application.Current.Resources["dorralio_blue"]);
                                        setter.Value = Fav_WishList_IsFav;
                                    }
                                    trigger.Setters.Add(setter);
                                }
                                {
                                    global::Xamarin.Forms.Setter setter = new global::Xamarin.Forms.Setter();
                                    setter.Property = Xamarin.Forms.VisualElement.OpacityProperty;
                                    setter.Value = 1.0;
                                    trigger.Setters.Add(setter);
                                }
                                Fav_WishList.Triggers.Add(trigger);
                            }
                            {
                                // When isFav matches "False", the icon is drawn in colour #9B9B9B
                                // at 0.35 opacity; any other value leaves the default source set
                                // above.
                                global::Xamarin.Forms.DataTrigger trigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Xamarin.Forms.Image));
                                trigger.Binding = new Binding("isFav");
                                trigger.Value = "False";
                                {
                                    global::Xamarin.Forms.Setter setter = new global::Xamarin.Forms.Setter();
                                    setter.Property = Xamarin.Forms.Image.SourceProperty;
                                    {
                                        global::Xamarin.Forms.FontImageSource Fav_WishList_NotFavGray = new global::Xamarin.Forms.FontImageSource();
                                        Fav_WishList_NotFavGray.FontFamily = (System.String)Application.Current.Resources["Font-Awesome-5-Pro-Solid"];
                                        Fav_WishList_NotFavGray.Glyph = "\uF111";
                                        Fav_WishList_NotFavGray.Color = Color.FromHex("#9B9B9B");
                                        setter.Value = Fav_WishList_NotFavGray;
                                    }
                                    trigger.Setters.Add(setter);
                                }
                                {
                                    global::Xamarin.Forms.Setter setter = new global::Xamarin.Forms.Setter();
                                    setter.Property = Xamarin.Forms.VisualElement.OpacityProperty;
                                    setter.Value = 0.35;
                                    trigger.Setters.Add(setter);
                                }
                                Fav_WishList.Triggers.Add(trigger);
                            }
                            Fav_topGrid.Children.Add(Fav_WishList);
                        }
                        {
                            // Drawn over the coloured circle in white with the light font at 0.9
                            // opacity.
                            global::Xamarin.Forms.Image Fav_WishList_Bg = new global::Xamarin.Forms.Image();
                            Fav_WishList_Bg.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                            Fav_WishList_Bg.Opacity = 0.9;
                            Fav_WishList_Bg.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                            {
                                global::Xamarin.Forms.FontImageSource Fav_WishList_BgIcon = new global::Xamarin.Forms.FontImageSource();
                                Fav_WishList_BgIcon.FontFamily = (System.String)Application.Current.Resources["Font-Awesome-5-Pro-Light"];
                                Fav_WishList_BgIcon.Glyph = "\uF111";
                                Fav_WishList_BgIcon.Color = Color.White;
                                Fav_WishList_Bg.Source = Fav_WishList_BgIcon;
                            }
                            Fav_topGrid.Children.Add(Fav_WishList_Bg);
                        }
                        {
                            // Heart glyph in white at size 11, centred in both directions so it
                            // sits in the middle of the badge images beneath it.
                            global::Xamarin.Forms.Label Fav_Heart = new global::Xamarin.Forms.Label();
                            Fav_Heart.FontFamily = (System.String)Application.Current.Resources["Font-Awesome-5-Pro-Solid"];
                            Fav_Heart.FontSize = 11;
                            Fav_Heart.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                            Fav_Heart.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
                            Fav_Heart.Text = "\uF004";
                            Fav_Heart.TextColor = Color.White;
                            Fav_Heart.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                            Fav_Heart.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center;
                            Fav_topGrid.Children.Add(Fav_Heart);
                        }
                        // The top grid goes into Fav_Grid with its row already set to 0, and
                        // Fav_Grid then goes into the root grid without a row, so it defaults to
                        // row 0 as well.
                        Fav_Grid.Children.Add(Fav_topGrid);
                        rootGrid.Children.Add(Fav_Grid);
                    }
                    // The root grid is the item view; its bindings resolve once the list sets its
                    // BindingContext to the item.
                    return rootGrid;
                });
            }
        }
    }
}
