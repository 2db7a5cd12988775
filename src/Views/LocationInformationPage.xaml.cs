/*
 * Shows one location's details: a carousel of photos and videos, a map holding a single pin, and
 * an amenities list, all bound to a LocationInformationViewModel built from the given location and
 * the full location list. The constructor sets every item template before it assigns the binding
 * context and the map items, because the pin reads the view model's title and MarkerPosition. On
 * phones, OnSizeAllocated places the two inner stacks side by side or one above the other,
 * depending on orientation. Tapping a carousel item opens a full-screen photo browser at that
 * item, while the play overlay forwards its tap to a command on the view model.
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.Models;
using DorraLio.ViewModels;
using FFImageLoading.Forms;
using Stormlion.PhotoBrowser;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationInformationPage : ContentPage
    {
        /// <summary>
        /// The last size handled by OnSizeAllocated. Both start at 0, so the first real allocation
        /// always counts as a change.
        /// </summary>
        private double width = 0, height = 0;

        LocationInformationViewModel locationInformationViewModel;
        public LocationInformationPage(Locations locations, List<Locations> locationMaster)
        {
            InitializeComponent();
            ProductDetailBannerCarousel.ItemTemplate = CreateGalleryItemTemplate();
            locationMap.ItemTemplate = CreateLocationPinTemplate();
            // Each amenity cell gets this page through parentValues.
            amenitiesList.ItemTemplate = new DataTemplate(() => new AmenityTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            // The view model receives Navigation so it can push pages. It is kept both in the
            // field and as BindingContext, and the tap handler reads it back through
            // BindingContext.
            this.BindingContext = locationInformationViewModel = new LocationInformationViewModel(locations, Navigation, locationMaster);
            // the showroom's pin on its map
            locationMap.ItemsSource = new List<YardMarkerModel> { new YardMarkerModel { LocationTitle = locationInformationViewModel.title, MarkerPosition = locationInformationViewModel.MarkerPosition } };
        }

        protected override void OnAppearing()
        {
            // Errors are written out with ExceptionHandling and swallowed, so a failure here never
            // tears down the page; every handler in this class follows the same pattern.
            try
            {
                base.OnAppearing();
                // On iOS the top spacer takes HomePage's static top safe-area inset and the page
                // takes bottom padding equal to the bottom inset. HomePage must have filled
                // safeAreaInset before this page appears.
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
                // OnSizeAllocated can fire many times with the same size, so the layout is rebuilt
                // only when width or height actually changes.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    ProductDetailBannerCarousel.HorizontalOptions = LayoutOptions.FillAndExpand;

                    // Tablets skip this block and keep whatever layout the XAML defines.
                    if (Device.Idiom != TargetIdiom.Tablet)
                    {
                        // Landscape example: at 800x400, width > height, so the outer stack turns
                        // horizontal and each inner stack requests 400. In portrait at 400x800,
                        // each inner stack requests the full 400.
                        if (width > height)
                        {
                            Outerstack.Orientation = StackOrientation.Horizontal;
                            innerStack1.WidthRequest = width * 0.50;
                            innerStack2.WidthRequest = width * 0.50;
                            ProductDetailBannerCarousel.Margin = new Thickness(10, 10, 10, 10);
                            var temp = locationInformationViewModel.images.mediaItems;
                            // Setting the source to null and then back to the same list makes the
                            // carousel rebuild its items so they size to the new width. Assigning
                            // the same reference alone would not register as a change.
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

        private async void GalleryPhoto_Tapped(object sender, EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    // The tapped grid's BindingContext is the GalleryPhoto it shows, and its
                    // position in mediaItems becomes the browser's start index.
                    var selectedPhotoObj = (GalleryPhoto)grid.BindingContext;
                    int currentIndex = (this.BindingContext as LocationInformationViewModel).images.mediaItems.IndexOf(selectedPhotoObj);
                    var viewer = new PhotoBrowser();
                    var videoId = (this.BindingContext as LocationInformationViewModel).videoId;
                    viewer.Photos = (this.BindingContext as LocationInformationViewModel).images.mediaItems.Select(photoobj => new Photo { Title = photoobj.mediaTitle, URL = photoobj.imageUrl, Subtitle = "" }).ToList();
                    // The video link goes only on the first photo, whichever item was tapped. It
                    // is empty when the view model has no video id.
                    viewer.Photos[0].VideoURL = !string.IsNullOrWhiteSpace(videoId) ? "https://www.youtube.com/embed/" + videoId : string.Empty;
                    viewer.StartIndex = currentIndex;
                    viewer.iOS_ZoomPhotosToFill = false;
                    viewer.PageTitle = "PHOTO GALLERY";
                    viewer.PageTitleFont = (string)Application.Current.Resources["Montserrat-Medium"];
                    viewer.PageTitleFontSize = 17;
                    viewer.ImageTitleFont = (string)Application.Current.Resources["Arial-Bold"];
                    viewer.ImageTitleFontSize = 17;
                    viewer.ImageSubtitleFont = (string)Application.Current.Resources["Arial-Regular"];
                    viewer.ImageSubtitleFontSize = 17;
                    viewer.CountSummaryFont = (string)Application.Current.Resources["Arial-Regular"];
                    viewer.CountSummaryFontSize = 12;
                    viewer.EnableGrid = false;
                    // The action button simply closes the browser.
                    viewer.ActionButtonPressed = (index) =>
                    {
                        PhotoBrowser.Close();
                    };
                    viewer.Show();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private DataTemplate CreateGalleryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid();

                // A single tap anywhere on the item opens the photo browser.
                var itemTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                itemTap.Tapped += GalleryPhoto_Tapped;
                itemGrid.GestureRecognizers.Add(itemTap);

                // The negative margin lets the image bleed 2 units past the cell edges. The app
                // icon stands in while loading and on failure, loads are retried 3 times 600 ms
                // apart, and images stay cached for 14 days.
                var galleryImage = new CachedImage
                {
                    Margin = new Thickness(-2),
                    Aspect = Aspect.AspectFill,
                    CacheDuration = TimeSpan.FromDays(14),
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = "dorralio_app_icon",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    LoadingPlaceholder = "dorralio_app_icon",
                    RetryCount = 3,
                    RetryDelay = 600,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                galleryImage.SetBinding(CachedImage.SourceProperty, "imageUrl");
                itemGrid.Children.Add(galleryImage);

                var videoGrid = new Grid
                {
                    Padding = new Thickness(20),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // The play overlay is visible only for items whose isVideo is true.
                videoGrid.SetBinding(VisualElement.IsVisibleProperty, "isVideo");

                var videoTap = new TapGestureRecognizer();
                // Inside the template the BindingContext is the photo, so the command is reached
                // through the carousel's BindingContext, which is the page's view model.
                videoTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.Video_Tapped_Cmd", source: ProductDetailBannerCarousel));
                videoGrid.GestureRecognizers.Add(videoTap);

                var playImage = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 60,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = "ic_play",
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 90
                };
                playImage.SetBinding(VisualElement.IsVisibleProperty, "isVideo");
                videoGrid.Children.Add(playImage);

                itemGrid.Children.Add(videoGrid);
                return itemGrid;
            });
        }

        private DataTemplate CreateLocationPinTemplate()
        {
            return new DataTemplate(() =>
            {
                // Label and position bind to the YardMarkerModel set as the map's items in the
                // constructor.
                var pin = new Pin { Type = PinType.Place };
                pin.SetBinding(Pin.LabelProperty, "LocationTitle");
                pin.MarkerClicked += Pin_MarkerClicked;
                pin.SetBinding(Pin.PositionProperty, "MarkerPosition");
                return pin;
            });
        }

        private void Pin_MarkerClicked(object sender, PinClickedEventArgs e)
        {
            try
            {
                // The marker's info window is suppressed when the pin is clicked.
                e.HideInfoWindow = true;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
