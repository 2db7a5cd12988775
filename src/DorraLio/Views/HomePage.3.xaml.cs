using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using DorraLio.Repository;
using DorraLio.Models;
using DorraLio.Helpers;
using DorraLio.ViewModels;
using DorraLio.CustomControl;
using Stormlion.PhotoBrowser;
using OperationSolutions.Droicall.ViewModels;
using PCLStorage;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using FFImageLoading;
using FFImageLoading.Forms;
using ImageSourceConverter = FFImageLoading.Forms.ImageSourceConverter;
using DorraLio.Visitors;

namespace DorraLio.Views
{    
    public partial class HomePage : ContentPage
    {
        public static List<int> HomeSliderIDs = new List<int>();
        public static int SearchWorkTaskID = 0;
        public static string txtSearch;
        public static bool IsSearch;
        public static string ProductID;
        private string lasttxtSearchText = null;
        private bool searchisrunning = false;



        public HomePage()
        {
            InitializeComponent();
            
            

            try
            {

                var focus = new GestureRecognizer
                {
                    Value = Product.ID.ToString()
                };
                focus.FocusEn += Tab_CurrentPageNameSearch1;
                Grid.SetRow(focus, 0);
                Grid.SetColumn(focus, 0);
                Grid.SetRowSpan(focus, 4);
                Paretn q = new Paretn();
                q.gr.Children.Add(focus);
                stackLay.Children.Add(q);

            }
            catch (Exception ex)
            {
                Common.Excption(ex, "HomePage.InitializeComponent()");
            }




        }


        void GalryOpenTabed(object zender, EventArgs e)
        {
        }

        void FavGaleryTapped(object zender, EventArgs e)
        {

            try {
                Application.Current.SavePropertiesAsync();

               PopupNavigation.Instance.PushAsync(new PopupPage_vice(), true);



            } catch (Exception x) { Common.Excption(x, "HomePage.zoom()"); }
        }



        void Fav_Gal_iconTapped(object zender, EventArgs e)
        {
            
         PopupNavigation.Instance.PushAsync(new PopupPage_vice(zender), true);

        }





        void Tab_CurrentPageNameSearch1(object sender, EventArgs e)
        {

            var w = new ForProds();
            w.IsVisible = Settings.ActiveDarkMode;
            w.loadsrcs(((GestureRecognizer)sender).Value);
            w.zoom(sender, 1);
            NavigationPage navigationPage = new NavigationPage(w)
            {
                Title = w.ProductName,
            };
            Navigation.PushAsync(navigationPage);
        }



    



        async void HeadFrameTapthown(object sender, EventArgs e)
        {


            try
            {
                await Shell.Current.Navigation.PushAsync(new SearchPage());

            }
            catch (Exception x) { Common.Excption(x, "HomePage.zoom()"); }


        }



        #region Product template
        View CreateProductItemView()
        {
            var itemGrid = new Grid
            {
                RowSpacing = 6,
                VerticalOptions = LayoutOptions.Start,
            };
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var itemTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            itemTap.Tapped += FavGaleryTapped;
            itemGrid.GestureRecognizers.Add(itemTap);

            var ffimg = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromDays(50),
                DownsampleToViewSize = true,
                ErrorPlaceholder = "loading",
                LoadingPlaceholder = "loading",
                RetryCount = 3,
                RetryDelay = 600,
            };
            ffimg.SetBinding(VisualElement.HeightRequestProperty, "Product_Image_hight");
            ffimg.SetBinding(CachedImage.SourceProperty, "Image_url");
            ffimg.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
            itemGrid.Children.Add(ffimg);

            var nameLabel = new Label
            {
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 14,
                TextColor = (Color)FindResource("az_black_text_color"),
            };
            Grid.SetRow(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, new Binding("displayName", converter: (IValueConverter)FindResource("LowerToUpper"), converterParameter: "u"));
            nameLabel.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
            itemGrid.Children.Add(nameLabel);

            var newGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
            };
            newGrid.SetBinding(VisualElement.IsVisibleProperty, "newProducts");

            var newImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Start,
                Source = "ic_new",
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            newImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", converter: (IValueConverter)FindResource("FavImgConvert"), converterParameter: "0.35", source: ffimg));
            newImage.SetBinding(VisualElement.IsVisibleProperty, "newProducts");
            newImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width", converter: (IValueConverter)FindResource("FavImgConvert"), converterParameter: "0.35", source: ffimg));
            newGrid.Children.Add(newImage);

            var newLabel = new Label
            {
                Margin = new OnIdiom<Thickness> { Phone = new Thickness(4, 8, 0, 0), Tablet = new Thickness(6, 15, 0, 0) },
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = new OnIdiom<double> { Phone = 9, Tablet = 15 },
                Text = "NEW",
                TextColor = Color.White,
            };
            newGrid.Children.Add(newLabel);
            itemGrid.Children.Add(newGrid);

            var favHolder = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            favHolder.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: ffimg));
            favHolder.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.22, GridUnitType.Star) });
            favHolder.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.78, GridUnitType.Star) });

            var favIcon = new Grid
            {
                Padding = new Thickness(0, 4, 4, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };
            Grid.SetRow(favIcon, 0);
            var favTap = new TapGestureRecognizer();
            favTap.Tapped += Fav_Gal_iconTapped;
            favIcon.GestureRecognizers.Add(favTap);

            var favOnImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = (string)FindResource("Font-Awesome-5-Pro-Solid"),
                    Glyph = "\uF111",
                    Color = (Color)FindResource("dorralio_blue"),
                },
            };
            favOnImage.SetBinding(VisualElement.IsVisibleProperty, "isFav");
            favIcon.Children.Add(favOnImage);

            var favRingImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.9,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = new FontImageSource
                {
                    FontFamily = (string)FindResource("Font-Awesome-5-Pro-Light"),
                    Glyph = "\uF111",
                    Color = Color.White,
                },
            };
            favIcon.Children.Add(favRingImage);

            var heartLabel = new Label
            {
                FontFamily = (string)FindResource("Font-Awesome-5-Pro-Solid"),
                FontSize = 11,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "\uF004",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
            };
            favIcon.Children.Add(heartLabel);

            favHolder.Children.Add(favIcon);
            itemGrid.Children.Add(favHolder);

            return itemGrid;
        }

        object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
        #endregion



        #region Other
        void OnChoice(string titlelist, object itemobj)
        {
            if (itemobj != null)
            {
                var newObj = new ProductsPage_vice(null, itemobj);
                NavigationPage navigationPage = new NavigationPage(newObj)
                {
                    Title = titlelist,
                };
                Navigation.PushAsync(navigationPage);
            }
        }
        #endregion


    }
}
