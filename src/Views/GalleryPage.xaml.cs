/*
 * Runs a Xamarin.Forms gallery page that is bound to a GalleryViewModel and sizes its banner
 * carousel and two category lists from the page's allocated size. The constructor creates the view
 * model with the page's Navigation and sets it as the binding context. OnAppearing and
 * OnDisappearing set the shared Constant.Product_Page flag to "false", and on iOS OnAppearing pads
 * the page for the safe-area insets held by HomePage. OnSizeAllocated recomputes heights only when
 * the size changes, and on non-tablet devices it also rescales item image heights and reassigns
 * the view model's lists. Each handler except OnDisappearing catches exceptions and logs them
 * through ExceptionHandling instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryPage : ContentPage
    {
        /// <summary>
        /// Last allocated size; both start at 0, so the first real allocation always passes the
        /// change check in OnSizeAllocated.
        /// </summary>
        double width;
        double height;
        bool isGallery;
        GalleryViewModel galleryViewModel;
        public GalleryPage()
        {
            try
            {
                InitializeComponent();

                Constant.Product_Page = "false";
                // The view model gets this page's Navigation, so it can push pages on the same
                // stack.
                galleryViewModel = new GalleryViewModel(this.Navigation);
                BindingContext = galleryViewModel;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                Constant.Product_Page = "false";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // The top spacer and bottom padding take their sizes from
                    // HomePage.safeAreaInset, so content clears the iOS safe-area insets.
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Constant.Product_Page = "false";
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // OnSizeAllocated can fire many times with the same size; this guard skips repeat
                // layout work.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;

                    GalleryBannerCarousel.HorizontalOptions = LayoutOptions.FillAndExpand;

                    // Base sizes come from the page height, e.g. height 800 gives a 272 carousel
                    // and 240-high lists.
                    GalleryBannerCarousel.HeightRequest = height * 0.34;

                    InspirationCategoryListView.HeightRequest = (height * 0.25) + 40;
                    CommercialCategoryListView.HeightRequest = (height * 0.25) + 40;

                    if (Device.Idiom != TargetIdiom.Tablet)
                    {
                        // On a phone in landscape, sizes are recomputed from the width instead,
                        // e.g. width 900 gives 193.5 image heights, a 306 carousel and 261-high
                        // lists.
                        if (width > height)
                        {
                            if (galleryViewModel != null)
                            {
                                List<List<ProductType>> productCategoryList = galleryViewModel.productCategoryList;
                                // The list is set to an empty one and then to the saved list, so
                                // the property is assigned twice.
                                galleryViewModel.productCategoryList = new List<List<ProductType>>();
                                galleryViewModel.productCategoryList = productCategoryList;
                            }

                            galleryViewModel?.inspirationCategory?.ForEach(x => x.Product_Image_hight = width * 0.215);
                            galleryViewModel?.CommericalCategory?.ForEach(x => x.Product_Image_hight = width * 0.215);

                            GalleryBannerCarousel.HeightRequest = width * 0.34;

                            InspirationCategoryListView.HeightRequest = width * 0.29;
                            CommercialCategoryListView.HeightRequest = width * 0.29;
                            // Slides are saved, set to an empty list, then restored after the new
                            // carousel height is set.
                            List<Banners> slides = galleryViewModel?.slides;
                            galleryViewModel.slides = new List<Banners>();


                            galleryViewModel.slides = slides;
                        }
                        else
                        {
                            // In portrait, only image heights change, e.g. height 800 gives 172;
                            // carousel and list heights keep the values set above.
                            galleryViewModel?.inspirationCategory?.ForEach(x => x.Product_Image_hight = height * 0.215);
                            galleryViewModel.CommericalCategory?.ForEach(x => x.Product_Image_hight = height * 0.215);
                            List<Banners> slides = galleryViewModel?.slides;
                            galleryViewModel.slides = new List<Banners>();


                            galleryViewModel.slides = slides;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        void SearchTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Pushes a new SearchPage onto this page's navigation stack.
                Navigation.PushAsync(new SearchPage());
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
