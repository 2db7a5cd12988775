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
            internal ProductListPage root;
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer ();
                CachedImage cachedImage = new CachedImage ();
                Image image = new Image ();
                Label label = new Label ();
                Grid grid0 = new Grid ();
                TapGestureRecognizer tapGestureRecognizer0 = new TapGestureRecognizer ();
                Image image0 = new Image ();
                Image image1 = new Image ();
                Label label0 = new Label ();
                Grid grid = new Grid ();
                Grid grid1 = new Grid ();
                Grid grid2 = new Grid ();
                Label label1 = new Label ();
                Grid grid3 = new Grid ();

                if (cachedImage.StyleId == null) {
                    cachedImage.StyleId = "imgitems";
                }

                grid3.Padding = new Thickness (3d, 0d);
                grid3.SetBinding (VisualElement.HeightRequestProperty, new Binding ("BindingContext.CollectionItemHeight", source: root.FindByName ("productsListPage")));
                grid3.HorizontalOptions = LayoutOptions.FillAndExpand;
                grid3.MinimumHeightRequest = 150d;
                grid3.RowSpacing = 6d;
                grid3.VerticalOptions = LayoutOptions.Start;
                tapGestureRecognizer.NumberOfTapsRequired = 1;
                tapGestureRecognizer.Tapped += root.ProductTappedEvent;
                grid3.GestureRecognizers.Add (tapGestureRecognizer);
                grid3.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
                grid3.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

                Grid.SetRow (grid2, 0);
                grid2.HorizontalOptions = LayoutOptions.FillAndExpand;
                grid2.VerticalOptions = LayoutOptions.StartAndExpand;
                grid2.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

                cachedImage.Aspect = Aspect.AspectFit;
                cachedImage.CacheDuration = TimeSpan.FromDays (14);
                cachedImage.ErrorPlaceholder = ImageSource.FromFile ("dorralio_app_icon");
                cachedImage.SetBinding (VisualElement.HeightRequestProperty, new Binding ("Width", source: cachedImage));
                cachedImage.HorizontalOptions = LayoutOptions.FillAndExpand;
                cachedImage.LoadingPlaceholder = ImageSource.FromFile ("dorralio_app_icon");
                cachedImage.SetBinding (CachedImage.SourceProperty, new Binding ("squareImage.imageUrl"));
                cachedImage.VerticalOptions = LayoutOptions.StartAndExpand;
                grid2.Children.Add (cachedImage);

                grid0.HorizontalOptions = LayoutOptions.Start;
                grid0.SetBinding (VisualElement.IsVisibleProperty, new Binding ("isNew"));
                grid0.VerticalOptions = LayoutOptions.Start;

                image.Aspect = Aspect.AspectFit;
                image.SetBinding (VisualElement.HeightRequestProperty, new Binding ("NewicHeight"));
                image.HorizontalOptions = LayoutOptions.Start;
                image.Source = ImageSource.FromFile ("ic_new");
                image.VerticalOptions = LayoutOptions.Start;
                image.SetBinding (VisualElement.WidthRequestProperty, new Binding ("NewicHeight"));
                grid0.Children.Add (image);

                if (Device.Idiom == TargetIdiom.Phone) {
                    label.Margin = new Thickness (4d, 10d, 0d, 0d);
                } else if (Device.Idiom == TargetIdiom.Tablet) {
                    label.Margin = new Thickness (6d, 15d, 0d, 0d);
                }
                label.FontFamily = (string) StaticResource ("Montserrat-SemiBold");
                if (Device.Idiom == TargetIdiom.Phone) {
                    label.FontSize = 9d;
                } else if (Device.Idiom == TargetIdiom.Tablet) {
                    label.FontSize = 15d;
                }
                label.Text = "NEW";
                label.TextColor = Color.White;
                grid0.Children.Add (label);
                grid2.Children.Add (grid0);

                grid1.SetBinding (VisualElement.HeightRequestProperty, new Binding ("Width", source: cachedImage));
                grid1.HorizontalOptions = LayoutOptions.FillAndExpand;
                grid1.VerticalOptions = LayoutOptions.StartAndExpand;
                grid1.RowDefinitions.Add (new RowDefinition { Height = new GridLength (.22d, GridUnitType.Star) });
                grid1.RowDefinitions.Add (new RowDefinition { Height = new GridLength (.78d, GridUnitType.Star) });

                Grid.SetRow (grid, 0);
                grid.Padding = new Thickness (0d, 4d, 4d, 0d);
                grid.HorizontalOptions = LayoutOptions.EndAndExpand;
                grid.VerticalOptions = LayoutOptions.Start;
                tapGestureRecognizer0.Tapped += root.Fav_products_iconTapped;
                grid.GestureRecognizers.Add (tapGestureRecognizer0);

                image0.HorizontalOptions = LayoutOptions.FillAndExpand;
                image0.VerticalOptions = LayoutOptions.FillAndExpand;
                image0.Source = new FontImageSource {
                    FontFamily = (string) StaticResource ("Font-Awesome-5-Pro-Solid"),
                    Glyph = "\uF111",
                    Color = (Color) StaticResource ("dorralio_blue")
                };

                DataTrigger dataTrigger = new DataTrigger (typeof (Image));
                dataTrigger.Binding = new Binding ("isFav");
                dataTrigger.Value = "True";
                dataTrigger.Setters.Add (new Setter {
                    Property = Image.SourceProperty,
                    Value = new FontImageSource {
                        FontFamily = (string) StaticResource ("Font-Awesome-5-Pro-Solid"),
                        Glyph = "\uF111",
                        Color = (Color) StaticResource ("dorralio_blue")
                    }
                });
                dataTrigger.Setters.Add (new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
                image0.Triggers.Add (dataTrigger);

                DataTrigger dataTrigger0 = new DataTrigger (typeof (Image));
                dataTrigger0.Binding = new Binding ("isFav");
                dataTrigger0.Value = "False";
                dataTrigger0.Setters.Add (new Setter {
                    Property = Image.SourceProperty,
                    Value = new FontImageSource {
                        FontFamily = (string) StaticResource ("Font-Awesome-5-Pro-Solid"),
                        Glyph = "\uF111",
                        Color = Color.FromRgb (155, 155, 155)
                    }
                });
                dataTrigger0.Setters.Add (new Setter { Property = VisualElement.OpacityProperty, Value = 0.35 });
                image0.Triggers.Add (dataTrigger0);
                grid.Children.Add (image0);

                image1.HorizontalOptions = LayoutOptions.FillAndExpand;
                image1.Opacity = .7;
                image1.VerticalOptions = LayoutOptions.FillAndExpand;
                image1.Source = new FontImageSource {
                    FontFamily = (string) StaticResource ("Font-Awesome-5-Pro-Light"),
                    Glyph = "\uF111",
                    Color = Color.White
                };
                grid.Children.Add (image1);

                label0.FontFamily = (string) StaticResource ("Font-Awesome-5-Pro-Solid");
                label0.FontSize = 11d;
                label0.HorizontalOptions = LayoutOptions.FillAndExpand;
                label0.HorizontalTextAlignment = TextAlignment.Center;
                label0.Text = "\uF004";
                label0.TextColor = Color.White;
                label0.VerticalOptions = LayoutOptions.FillAndExpand;
                label0.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add (label0);

                grid1.Children.Add (grid);
                grid2.Children.Add (grid1);
                grid3.Children.Add (grid2);

                Grid.SetRow (label1, 1);
                label1.FontFamily = (string) StaticResource ("Montserrat-SemiBold");
                label1.FontSize = 14d;
                label1.HeightRequest = 50d;
                label1.HorizontalOptions = LayoutOptions.FillAndExpand;
                label1.LineBreakMode = LineBreakMode.TailTruncation;
                label1.MaxLines = 2;
                label1.SetBinding (Label.TextProperty, new Binding ("displayName", converter: (IValueConverter) StaticResource ("LowerToUpper")));
                label1.TextColor = (Color) StaticResource ("az_black_text_color");
                label1.VerticalOptions = LayoutOptions.Start;
                grid3.Children.Add (label1);
                return grid3;
            }

            private object StaticResource (string key)
            {
                object value;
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
