using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.CustomControl;
using DorraLio.ViewModels;
using FFImageLoading.Forms;
using Stormlion.PhotoBrowser;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace DorraLio.Views
{
    public partial class LocationInformationPage : ContentPage
    {
        private double width = 0, height = 0;

        LocationInformationViewModel locationInformationViewModel;
        public LocationInformationPage(Locations locations, List<Locations> locationMaster)
        {
            InitializeComponent();
            this.BindingContext = locationInformationViewModel = new LocationInformationViewModel(locations, Navigation, locationMaster);
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                if (Device.RuntimePlatform == Device.iOS)
                {
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    ProductDetailBannerCarousel.HorizontalOptions = LayoutOptions.FillAndExpand;

                    if (Device.Idiom != TargetIdiom.Tablet)
                    {
                        if (width > height)
                        {
                            Outerstack.Orientation = StackOrientation.Horizontal;
                            innerStack1.WidthRequest = width * 0.50;
                            innerStack2.WidthRequest = width * 0.50;
                            ProductDetailBannerCarousel.Margin = new Thickness(10, 10, 10, 10);
                            var temp = locationInformationViewModel.images.mediaItems;
                            ProductDetailBannerCarousel.ItemsSource = null;
                            ProductDetailBannerCarousel.ItemsSource = temp;
                        }
                        else
                        {
                            Outerstack.Orientation = StackOrientation.Vertical;
                            innerStack1.WidthRequest = width;
                            innerStack2.WidthRequest = width;
                            ProductDetailBannerCarousel.Margin = new Thickness(0, 0, 0, 0);
                            var temp = locationInformationViewModel.images.mediaItems;
                            ProductDetailBannerCarousel.ItemsSource = null;
                            ProductDetailBannerCarousel.ItemsSource = temp;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }


        async void GalleryPhoto_Tapped(object sender, EventArgs e)
        {
            CachedImage cachedImage = (CachedImage)sender;
            GalleryPhotos galleryPhotos = (GalleryPhotos)cachedImage.BindingContext;
            List<PhotoSource> photoSources = new List<PhotoSource>();
            string temp = "";
            await Task.Run(() =>
            {
                try
                {
                    foreach (GalleryPhoto galleryPhoto in galleryPhotos.mediaItems)
                    {

                        if (galleryPhoto.url.Contains("cdn.shortpixel.ai"))
                        {
                            string[] arySplit = galleryPhoto.url.Split('/');
                            if (arySplit.Length >= 3)
                            {
                                temp = "";
                                for (int i = 3; i < arySplit.Length; i++)
                                {
                                    temp = temp + "/" + arySplit[i].ToString();
                                }
                                temp = arySplit[0] + "//" + arySplit[2] + temp;
                            }
                        }
                        else
                        {
                            temp = galleryPhoto.url;
                        }
                        photoSources.Add(new PhotoSource { PhotoUrl = temp });
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandling.writeExceptionData(ex.ToString());
                }
            });

            PhotoBrowser photoBrowser = new PhotoBrowser
            {

                Photos = photoSources,
                CurrentPage = 0,
                EnableSwipeToDismiss = true,
                EnableGrid = true,
                ShowLargeViewAtGridIndex = true,
                BackgroundColor = Color.White,
                NavigationBarBackgroundColor = Color.White,
                NavigationBarTextColor = Color.Black,
                NavigationBarDoneColordd = Color.Black,
                ActionButtonPressed = (index) =>
                {

                }
            };

            await Navigation.PushModalAsync(photoBrowser);
        }

        private void Pin_MarkerClicked(object sender, PinClickedEventArgs e)
        {
            try
            {
                e.HideInfoWindow = true;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
