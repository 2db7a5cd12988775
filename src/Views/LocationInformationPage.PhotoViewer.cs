/*
 * Handles a tap on a gallery thumbnail by collecting the URLs of every media item in the tapped
 * gallery and opening them in a full-screen photo browser. The URL list is built on a background
 * task and only read after that task completes. If an exception stops the loop early, the browser
 * still opens with whatever URLs were already collected.
 */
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

        async void GalleryPhoto_Tapped(object sender, EventArgs e)
        {
            CachedImage cachedImage = (CachedImage)sender;
            // The tapped image's binding context must be a GalleryPhotos; any other type makes
            // this cast throw before anything is shown.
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

            // The browser opens at the first photo with a grid view, and its action-button
            // callback does nothing.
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

            // Shown modally, so it sits over this page until it is dismissed.
            await Navigation.PushModalAsync(photoBrowser);
        }

    }
}
