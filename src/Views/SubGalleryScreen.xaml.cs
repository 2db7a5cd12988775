/*
 * Shows one gallery of products: each constructor sets the title from a display name, binds a
 * SubGalleryScreenVM and subscribes to its ProductDetailPage event, so a tapped product frame
 * opens a ProductDetailPage inside the second tab of the enclosing TabbedPage. OnSizeAllocated
 * sizes ProductsListView by device idiom and orientation, and on phones it asks the view model to
 * reload details for the stored id with its landscape flag set. The favourite handlers write to or
 * delete from a local table through TableCreation, with a progress popup shown around the work,
 * and read each product's add_fav_Isvisible back from CheckFavBO. The shared Constant.Product_Page
 * flag is set to "false" on construction, on appearing and on disappearing.
 */
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using Rg.Plugins.Popup.Services;
using Stormlion.PhotoBrowser;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DorraLio.Views.Popup;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubGalleryScreen : ContentPage
    {
        /// <summary>
        /// Identifies the gallery. The first constructor builds it from the raw id and name, and
        /// the others receive it. On tablets its id is used for the gallery favourite check.
        /// </summary>
        public ProductType productType;
        
        /// <summary>
        /// One popup instance is reused by every favourite handler. Its IsProgressBarVisible flag
        /// keeps it from being pushed a second time while it is already shown.
        /// </summary>
        private Popup_ProgressBar progressBar = new Popup_ProgressBar();
        public bool isGallery;
        /// <summary>
        /// Assigned in every constructor. If a constructor throws before the assignment, the
        /// exception is only logged and this stays null.
        /// </summary>
        SubGalleryScreenVM viewModel;
        /// <summary>
        /// Last size seen by OnSizeAllocated. Both start at 0, so the first real allocation always
        /// counts as a change.
        /// </summary>
        double height; double width;
        public List<ProductDetails> detailsforproducts = new List<ProductDetails>();
        private object obj;
        /// <summary>
        /// Gallery id passed to GetsubGallerydetails on each phone size change. In the third
        /// constructor it can differ from productType.id.
        /// </summary>
        private string id;
        /// <summary>
        /// Builds a ProductType from the raw id and name, so the rest of the page works the same
        /// way as when one is passed in. Exceptions are logged, not rethrown, so a failure leaves
        /// the page partly initialised.
        /// </summary>
        public SubGalleryScreen(string id, string displayName)
        {
            try
            {
                InitializeComponent();
                Constant.Product_Page = "false";
                lbl_Title.Text = displayName.ToUpper().Trim(); // Title
                this.id = id;
                productType = new ProductType { id = id, displayName = displayName };
                // The view model receives the page's Layout, Parent and Navigation as they are at
                // the moment of construction.
                BindingContext = viewModel = new SubGalleryScreenVM(id, Layout, Parent, Navigation, displayName);// viewmodel
                // OnDisappearing removes one subscription, and OnAppearing adds one back when the
                // view model already has details.
                viewModel.ProductDetailPage += ProductDetailsCtaCliked;
            }
            catch(Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
            
        }
        /// <summary>
        /// Takes the id for later reloads from productType.id.
        /// </summary>
        public SubGalleryScreen(ProductType productType)
        {
            try
            {
                InitializeComponent();
                Constant.Product_Page = "false";
                this.productType = productType;
                lbl_Title.Text = productType.displayName.ToUpper().Trim();
                BindingContext = viewModel = new SubGalleryScreenVM(productType, Layout, Parent, Navigation);
                this.id = productType.id;
                viewModel.ProductDetailPage += ProductDetailsCtaCliked;
            }
            catch(Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
          
        }
        /// <summary>
        /// The explicit id is used for later reloads, while the view model is still built from
        /// productType.
        /// </summary>
        public SubGalleryScreen(string  id , ProductType productType)
        {
            try
            {
                InitializeComponent();
                Constant.Product_Page = "false";
                this.productType = productType;
                lbl_Title.Text = productType.displayName.ToUpper().Trim();
                BindingContext = viewModel = new SubGalleryScreenVM(productType, Layout, Parent, Navigation);
                this.id = id;
                viewModel.ProductDetailPage += ProductDetailsCtaCliked;
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }

        }
        /// <summary>
        /// Unsubscribes the product-tap handler so that a hidden page no longer navigates.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                Constant.Product_Page = "false";
                viewModel.ProductDetailPage -= ProductDetailsCtaCliked;
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }

        //  Open Product Detail Page Start
        public async void ProductDetailsCtaCliked(object sender, EventArgs e)
        {
            try
            {
                // Only a Frame sender carries a ProductDetails binding context; any other sender
                // skips navigation.
                if (sender is Frame tappedFrame)
                {
                    var productdetails = (tappedFrame.BindingContext as ProductDetails);
                    if (!string.IsNullOrWhiteSpace(productdetails.ID.ToString()))
                    {
                        // The page is expected to sit in a container whose parent is a TabbedPage;
                        // index 1 of its children is the products tab.
                        var tabbedPage = Parent.Parent as TabbedPage;
                        // Must run before Children[1] is read below, because on iOS it may replace
                        // that child with a NavigationPage.
                        NavPageInitalize();
                        // Clears the products tab back to its root so the detail page is pushed
                        // onto a short stack; this pop is not awaited.
                        tabbedPage.Children[1].Navigation.PopToRootAsync();
                        tabbedPage.CurrentPage = tabbedPage.Children[1];
                        tabbedPage.CurrentPage.Focus();
                        await tabbedPage.CurrentPage.Navigation.PushAsync(new ProductDetailPage(productdetails.ID.ToString()));
                    }
                }
                viewModel.GalleryImages[viewModel.CurrentPosition].products.ToList();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// On iOS only, replaces the second tab with a NavigationPage wrapping a new ProductsPage
        /// when that tab is not already one, so the tab has a navigation stack to push onto.
        /// </summary>
        private void NavPageInitalize()
        {
            try
            {
                var tabbedPage = this.Parent.Parent as TabbedPage;
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                    if (tabbedPage.Children[1] != null && (!(tabbedPage.Children[1] is NavigationPage)))
                          tabbedPage.Children[1] = new NavigationPage(new ProductsPage())
                        { Title = "Products", IconImageSource = "ic_products" };
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        //  Open Product Detail Page End

        //  Close Gallery Start
        private void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Pops a modal when any modal is on the stack, otherwise pops the normal stack;
                // neither call is awaited.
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
        //  Close Gallery End

        // Banner Image Tapped Start
        private async void BannerImageTapped(object sender, EventArgs e)
        {
            try
            {
                if (sender is Grid tappedGrid)
                {
                    // The tapped grid is bound to a GalleryImage. Its position in GalleryImages
                    // becomes StartIndex, so the browser opens on the tapped photo.
                    var tappedImage = tappedGrid.BindingContext as GalleryImage;
                    var index = viewModel.GalleryImages.IndexOf(tappedImage);

                    new PhotoBrowser
                    {
                        // Each gallery image becomes a Photo whose URL has its "/webp/" path
                        // segment swapped for "/jpeg/". For example, ".../webp/a.webp" becomes
                        // ".../jpeg/a.webp": only the segment changes, not the file extension.
                        Photos = (BindingContext as SubGalleryScreenVM).GalleryImages.Select(photoobj => new Photo { Title = photoobj.displayName, URL = photoobj.squareImage.imageUrl.Replace("/webp/", "/jpeg/"), Subtitle = "" }).ToList(),
                        StartIndex = index,
                        iOS_ZoomPhotosToFill = false,
                        PageTitle = "PHOTO GALLERY",
                        PageTitleFont = (string)Application.Current.Resources["Montserrat-Medium"],
                        PageTitleFontSize = 17,
                        ImageTitleFont = (string)Application.Current.Resources["Arial-Bold"],
                        ImageTitleFontSize = 17,
                        ImageSubtitleFont = (string)Application.Current.Resources["Arial-Regular"],
                        ImageSubtitleFontSize = 17,
                        CountSummaryFont = (string)Application.Current.Resources["Arial-Regular"],
                        CountSummaryFontSize = 12,
                        EnableGrid=false,
                        ActionButtonPressed = (photoIndex) =>
                        {
                            // The action button only closes the browser; the photo index it
                            // receives is not used.
                            PhotoBrowser.Close();


                        },
                    }.Show();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        // Banner Image Tapped End


        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                Constant.Product_Page = "false";
                // On iOS, a top spacer takes the safe-area top inset and the page pads its bottom
                // by the bottom inset, both read from HomePage.safeAreaInset.
                if (Device.RuntimePlatform == "iOS")
                {
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
                // Runs only once details are loaded. It re-subscribes, recomputes every product's
                // favourite flag from the local table (which another page may have changed), and
                // rebuilds the layout.
                if (viewModel?.details != null)
                {
                    viewModel.ProductDetailPage+= ProductDetailsCtaCliked;
                    viewModel.details.ForEach(x => x.add_fav_Isvisible = new TableCreation().CheckFavBO(x.ID.ToString()));
                    viewModel.CreateLayout();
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

                // For example, a rotation from 400x800 to 800x400 passes this check and reloads,
                // while a repeated 800x400 call does nothing.
                if (this.width != width || this.height != height)// This check helps predvent unwanted looping caused by changing the grid row height all the time.
                {
                    this.width = width;
                    this.height = height;

                    ProductsListView.HorizontalOptions = LayoutOptions.FillAndExpand;
                    // On tablets the list takes half the height and is never treated as landscape,
                    // whatever the orientation.
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        ProductsListView.HeightRequest = height * 0.5;
                        if (viewModel != null)
                        {
                            viewModel.landscape = false;
                            // The id has braces and spaces stripped from both ends before the
                            // favourite lookup. For example, "{ abc }" becomes "abc }" after
                            // TrimStart and then "abc" after TrimEnd.
                            viewModel.isFav = new TableCreation().CheckFavBO(productType.id.TrimStart(new Char[] { '{', ' ' }).TrimEnd(new Char[] { '}' ,' ' }));
                        }                            
                    }
                    else
                    {
                        ProductsListView.HorizontalOptions = LayoutOptions.FillAndExpand;
                        // This 0.34 value is always overwritten by one of the two branches below.
                        ProductsListView.HeightRequest = height * 0.34;

                        // A square size counts as portrait. For example, 800x400 gives a height
                        // request of 320, while 400x800 takes the portrait branch and gets 480.
                        if (width > height)//Landscape Code
                        {
                            if (viewModel != null)
                            {
                                viewModel.landscape = true;
                                // Details for the gallery id are fetched again on every phone size
                                // change, in either orientation.
                                viewModel.GetsubGallerydetails(id);
                            }
                            ProductsListView.HeightRequest = height * 0.8;
                            ProductsListView.Margin = new Thickness(10, 10, 10, 0);// Not required in iPad
                        }
                        else
                        {
                            ProductsListView.HeightRequest = height * 0.6;
                            ProductsListView.HorizontalOptions = LayoutOptions.FillAndExpand;
                            if (viewModel != null)
                            {
                                viewModel.landscape = false;
                                viewModel.GetsubGallerydetails(id);
                            }
                            ProductsListView.Margin = new Thickness(0, 0, 0, 0);// Not required in iPad
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }


         /// <summary>
         /// Adds the tapped frame's product to the local favourites table, then reads the state
         /// back to update its add_fav_Isvisible flag. The popup is hidden after the try/catch, so
         /// it is hidden even when storing throws.
         /// </summary>
         public void cta_add_to_favourites_Tapped(object sender, EventArgs e)
         {
            try
            {
                // The flag is set before the push, so a second tap during the work does not push
                // the same popup again.
                if (!progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = true;
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(progressBar, true);
                }
                if (sender is Frame tappedItem)
                {
                    var tappedProduct = (tappedItem.BindingContext as ProductDetails);
                    if (viewModel != null)
                    {
                        if (!string.IsNullOrWhiteSpace(tappedProduct.ID.ToString()))
                        {
                            FavoriteBO fav = new FavoriteBO();
                            fav.displayName = tappedProduct.name;
                            fav.productId = tappedProduct.ID.ToString();
                            fav.isGallery = false;
                            // Uses the first option's image, or null when options is empty;
                            // Image_url repeats the same value.
                            fav.media_url = tappedProduct.options.FirstOrDefault()?.image;
                            fav.Product_Image_hight = 0;
                            fav.Image_url = fav.media_url;
                            new TableCreation().DB_storeFavProducts(fav);
                            // Reads the state back from the table instead of setting the flag
                            // directly, so the UI matches what was actually stored.
                            tappedProduct.add_fav_Isvisible = new TableCreation().CheckFavBO(tappedProduct.ID.ToString());
                            new SubGalleryScreen(productType);
                        }
                    }                   
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            if (progressBar.IsProgressBarVisible)
            {
                progressBar.IsProgressBarVisible = false;
                // The popup is removed only while the popup stack is non-empty.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {

                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                }
            }
        }

      /// <summary>
      /// Deletes the tapped product from the favourites table by its ID and reads the state back to
      /// update add_fav_Isvisible. Here the popup is hidden inside the try block, after the delete
      /// and read-back.
      /// </summary>
      public void cta_remove_to_favourites_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!progressBar.IsProgressBarVisible)
                    {
                    progressBar.IsProgressBarVisible = true;
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(progressBar, true);
                }
                if (sender is Frame tappedItem)
                {
                    var tappedProduct = (tappedItem.BindingContext as ProductDetails);
                    new TableCreation().DeleteFavItem(tappedProduct.ID.ToString());
                    tappedProduct.add_fav_Isvisible = new TableCreation().CheckFavBO(tappedProduct.ID.ToString());
                }
                if (progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = false;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {

                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
        /// <summary>
        /// Stores a favourite the same way as the frame handler, but takes a Button as sender and
        /// does not update add_fav_Isvisible afterwards.
        /// </summary>
        void Addtofavourite_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!progressBar.IsProgressBarVisible)
                {
                    progressBar.IsProgressBarVisible = true;
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(progressBar, true);
                }
                if (sender is Button tappedItem)
                {
                    var tappedProduct = (tappedItem.BindingContext as ProductDetails);
                    if (viewModel != null)
                    {
                        if (!string.IsNullOrWhiteSpace(tappedProduct.ID.ToString()))
                        {
                            FavoriteBO fav = new FavoriteBO();
                            fav.displayName = tappedProduct.name;
                            fav.productId = tappedProduct.ID.ToString();
                            fav.isGallery = false;
                            fav.media_url = tappedProduct.options.FirstOrDefault()?.image;
                            fav.Product_Image_hight = 0;
                            fav.Image_url = fav.media_url;
                            new TableCreation().DB_storeFavProducts(fav);
                        }
                    }
                }
                viewModel.GalleryImages[viewModel.CurrentPosition].products.ToList();

            }


            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            // Sits outside the try/catch, like the frame handler, so the popup is hidden whether
            // or not storing threw.
            if (progressBar.IsProgressBarVisible)
            {
                progressBar.IsProgressBarVisible = false;
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {

                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(progressBar, true);
                }
            }
        }
    }
}
