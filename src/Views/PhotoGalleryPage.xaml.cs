/*
 * Shows a full-screen carousel in one of two modes: a gallery of photos opened at a chosen index,
 * or the colour variations of a selected variation. The constructor used sets the carousel's
 * items, the title text and the list that the position counter reads. Each time the carousel's
 * current item changes, the handler writes the one-based position, the total count and the item's
 * name into the labels. On iOS the page adds the home page's safe-area insets so content clears
 * the notch and home indicator. Every handler catches exceptions and passes them to the shared
 * exception writer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.CustomControl;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoGalleryPage : ContentPage
    {
        double width;
        double height;
        double xOffset = 0;
        double yOffset = 0;
        /// <summary>
        /// Set only by the photo constructor; the photo branch of the item-changed handler looks
        /// positions up in this list.
        /// </summary>
        List<GalleryPhoto> galleryPhotos;
        Variation SelectedVariation;
        private double currentScale = 1;
        private double startScale = 1;
        /// <summary>
        /// Starts as an empty list so it is never null, and is replaced by the variation
        /// constructor with a copy of the selected variation's children.
        /// </summary>
        List<Variation> Variants = new List<Variation>();
        public PhotoGalleryPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Applies the safe-area insets on every appearance, so returning to the page reapplies
        /// them even if the home page's insets have changed.
        /// </summary>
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

        public PhotoGalleryPage(Variation SelectedVariation)
        {
            try
            {
                InitializeComponent();
                this.SelectedVariation = SelectedVariation;
                lbl_Title.Text = "AVAILABLE COLORS";
                // ToList makes a new list, so later changes to the source collection do not alter
                // this carousel's items.
                Variants = SelectedVariation.variations.ToList<Variation>();
                PhotoGalleryImageView.ItemsSource = Variants;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        public PhotoGalleryPage(List<GalleryPhoto> galleryPhotos, int selectedindex)
        {
            try
            {
                InitializeComponent();
                this.galleryPhotos = galleryPhotos;
                PhotoGalleryImageView.ItemsSource = galleryPhotos;
                // selectedindex must be between zero and one less than the photo count; outside
                // that range the indexer throws, the exception is logged and the title and
                // safe-area steps below are skipped.
                PhotoGalleryImageView.CurrentItem = galleryPhotos[selectedindex];
                lbl_Title.Text = "PHOTO GALLERY";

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
                // Caches the last size so the idiom switch runs only when the size differs from
                // the previous call, not on every layout pass.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    switch (Device.Idiom)
                    {
                        case TargetIdiom.Desktop:
                            break;
                        case TargetIdiom.Phone:
                            break;
                        case TargetIdiom.Tablet:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Pops a modal page when any is on the modal stack, otherwise the top page of the
                // navigation stack.
                if (Navigation.ModalStack.Count > 0)
                {
                    Navigation.PopModalAsync();
                }
                else
                {
                    Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        void PhotoGalleryImageView_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            try
            {
                // An item of any type other than GalleryPhoto is treated as a Variation by the
                // cast in the else branch.
                if (e.CurrentItem.GetType() == typeof(GalleryPhoto))
                {
                    GalleryPhoto galleryPhoto = (GalleryPhoto)e.CurrentItem;
                    // IndexOf is zero-based, so the photo at index 2 shows as "3"; an item not in
                    // the list gives -1 and shows as "0".
                    int posnum = galleryPhotos.IndexOf(galleryPhoto);
                    CurrentGalleryPosition.Text = (posnum + 1).ToString();
                    TotalGalleryItemCount.Text = galleryPhotos.Count.ToString();
                    GalleryName.Text = galleryPhoto.mediaTitle;
                }
                else
                {
                    Variation Variation = (Variation)e.CurrentItem;
                    CurrentGalleryPosition.Text = (Variants.IndexOf(Variation) + 1).ToString();
                    TotalGalleryItemCount.Text = Variants.Count.ToString();
                    GalleryName.Text = Variation.displayName;
                    // Only the variation branch sets a description.
                    GalleryDesc.Text = Variation.description;
                }

            }
            catch (Exception ex)
            {

                ExceptionHandling.writeExceptionData(ex.ToString());

            }
        }
    }
}
