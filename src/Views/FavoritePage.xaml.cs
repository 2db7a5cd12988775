/*
 * Shows a list of favorites, either products or galleries depending on the title passed in, bound
 * to a FavoriteViewModel, with an edit mode for selecting and deleting entries and taps that jump
 * to the matching tab of the enclosing TabbedPage. Only the title-taking constructor creates the
 * view model; with the parameterless one it stays null, so OnAppearing and OnSizeAllocated skip
 * their view model work. Edit_Tapped, editAction and ic_blue_binTapped together keep the edit
 * state in two places, the DeleteBottomLayoutVisible flag and the text of lbl_Edit, which must be
 * toggled together to stay in step. Navigation reaches the TabbedPage as the page's grandparent
 * and uses child 1 for products and child 2 for galleries.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritePage : ContentPage
    {
        /// <summary>
        /// Last allocated size, both starting at 0, so OnSizeAllocated only relayouts when the size
        /// actually changes.
        /// </summary>
        double width, height;
        FavoriteViewModel favoriteViewModel;
        ProductType productType;
        bool isGallery;
        /// <summary>
        /// True means edit mode is off and the bottom bar is in its "Add more" state; false means
        /// items can be selected for removal.
        /// </summary>
        bool DeleteBottomLayoutVisible = true;
        /// <summary>
        /// Leaves favoriteViewModel null and sets no BindingContext.
        /// </summary>
        public FavoritePage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // On iOS the top background and the bottom padding take the safe area insets stored on
            // HomePage so content avoids the notch and home indicator.
            if (Device.RuntimePlatform == Device.iOS)
            {
                bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                this.Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
            }
            // Reloads favorites every time the page appears, so the list can reflect changes made
            // while another page was shown.
            if (favoriteViewModel != null)
            {
                favoriteViewModel.GetFav();
            }
        }
        public FavoritePage(String title)
        {
            DeleteBottomLayoutVisible = true;
            InitializeComponent();
            Title = title;
            lbl_Title.Text = title.ToUpper();
            // The same title string is later compared with the cta_favourite_products resource to
            // decide whether this page lists products or galleries.
            this.BindingContext = favoriteViewModel = new FavoriteViewModel(title);
        }
        /// <summary>
        /// Opens the tapped favorite in the Products tab (child 1) or Gallery tab (child 2); each
        /// path resets that tab to its root first so the new page is pushed onto a clean stack.
        /// </summary>
        async void favProductTappedEvent(object sender, EventArgs e)
        {
            try
            {
                Grid itemGrid = sender as Grid;
                if (itemGrid != null)
                {
                    FavoriteBO favorite = (FavoriteBO)itemGrid.BindingContext;
                    TabbedPage tabbedPage = Parent.Parent as TabbedPage;
                    if (!favorite.isGallery)
                    {
                        NavPageInitalize(false);
                        await tabbedPage.Children[1].Navigation.PopToRootAsync();
                        tabbedPage.CurrentPage = tabbedPage.Children[1];
                        tabbedPage.CurrentPage.Focus();
                        await tabbedPage.CurrentPage.Navigation.PushAsync(new ProductDetailPage(favorite.productId));
                    }
                    else
                    {
                        NavPageInitalize(true);
                        // Gallery favorites whose url contains gallery/browse-by-material open a
                        // GalleryDetailsPage instead of a list.
                        if (!string.IsNullOrWhiteSpace(favorite.url) && favorite.url.Contains("gallery/browse-by-material"))
                        {
                            await tabbedPage.Children[2].Navigation.PopToRootAsync();
                            tabbedPage.CurrentPage = tabbedPage.Children[2];
                            tabbedPage.CurrentPage.Focus();
                            await tabbedPage.CurrentPage.Navigation.PushAsync(new GalleryDetailsPage(favorite.productId, true, favorite.displayName));
                        }
                        else
                        {
                            // Urls with exactly five slash-separated parts open a ProductListPage,
                            // e.g. "a/b/c/d/e"; a leading slash adds an empty first part, so
                            // "/gallery/x/y/z" also counts as five. A null url gives null parts
                            // and falls to the SubGalleryScreen branch.
                            string[] urlParts = favorite?.url?.Split('/');

                            if (urlParts != null && urlParts.Length == 5)
                            {
                                await tabbedPage.Children[2].Navigation.PopToRootAsync();
                                tabbedPage.CurrentPage = tabbedPage.Children[2];
                                tabbedPage.CurrentPage.Focus();

                                await tabbedPage.CurrentPage.Navigation.PushAsync(new ProductListPage(favorite.productId, true, favorite.displayName));
                            }
                            else
                            {
                                await tabbedPage.Children[2].Navigation.PopToRootAsync();
                                tabbedPage.CurrentPage = tabbedPage.Children[2];
                                tabbedPage.CurrentPage.Focus();
                                // Builds a ProductType from the favorite only to hand id and
                                // display name to SubGalleryScreen; this local hides the field of
                                // the same name.
                                ProductType productType = new ProductType();
                                productType.id = favorite.productId;
                                productType.displayName = favorite.displayName;
                                await tabbedPage.CurrentPage.Navigation.PushAsync(new SubGalleryScreen(productType));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // OnSizeAllocated can fire repeatedly with the same size; the comparison keeps the
                // span and margin reset from running each time.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;

                    // Wider than tall is treated as landscape and gets four columns; portrait gets
                    // three.
                    if (width > height)
                    {
                        if (favoriteViewModel != null)
                        {
                            favoriteViewModel.CollectionViewMargin = new Thickness(0, 24, 0, 0);
                            favoriteViewModel.SpanValue = 4;
                            // The list is set to an empty collection and then back to the original
                            // one, so favoriteBOs receives two assignments rather than none and
                            // the bound items can be laid out again with the new span.
                            ObservableCollection<FavoriteBO> temp = favoriteViewModel.favoriteBOs;
                            favoriteViewModel.favoriteBOs = new ObservableCollection<FavoriteBO>();
                            favoriteViewModel.favoriteBOs = temp;
                        }
                    }
                    else
                    {
                        if (favoriteViewModel != null)
                        {
                            favoriteViewModel.CollectionViewMargin = new Thickness(0, 24, 0, 0);
                            favoriteViewModel.SpanValue = 3;
                            ObservableCollection<FavoriteBO> temp = favoriteViewModel.favoriteBOs;
                            favoriteViewModel.favoriteBOs = new ObservableCollection<FavoriteBO>();
                            favoriteViewModel.favoriteBOs = temp;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {

                this.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        void Edit_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Entering edit mode shows the remove text in the available color; leaving it
                // restores the "Add more" state with the grey bin shown and the blue bin hidden.
                if (DeleteBottomLayoutVisible)
                {
                    DeleteBottomLayoutVisible = false;
                    editAction();
                    favoriteViewModel.removeTextColor = (Color)Application.Current.Resources["az_avaliable_color"];
                    favoriteViewModel.remove_text = Application.Current.Resources["remove_text"].ToString();
                }
                else
                {
                    editAction();
                    // This exact literal is what AddMoreTapped checks, so changing it here, below
                    // or in AddMoreTapped must be done in every place.
                    favoriteViewModel.remove_text = "Add more";
                    favoriteViewModel.ic_grey_bin_visiblity = true;
                    favoriteViewModel.ic_blue_bin_visiblity = false;
                    favoriteViewModel.removeTextColor = (Color)Application.Current.Resources["dorralio_blue"];
                    DeleteBottomLayoutVisible = true;
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Toggles edit mode by reading the label rather than a flag: if lbl_Edit matches the
        /// cancel resource ignoring case, edit mode is on and is switched off. E.g. resource
        /// "Cancel" and label "CANCEL" both lower to "cancel", so the label becomes the uppercased
        /// cta_edit text and EditTapped(false) is called.
        /// </summary>
        private void editAction()
        {
            try
            {
                if (lbl_Edit.Text.ToLower() == Application.Current.Resources["cancel"].ToString().ToLower())
                {
                    lbl_Edit.Text = Application.Current.Resources["cta_edit"].ToString().ToUpper();
                    favoriteViewModel.EditTapped(false);
                }
                else
                {
                    lbl_Edit.Text = Application.Current.Resources["cancel"].ToString().ToUpper();
                    favoriteViewModel.EditTapped(true);
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// The tap on an item's unselected icon selects it; ic_selectTapped below does the reverse.
        /// </summary>
        void ic_unselectTapped(object sender, EventArgs e)
        {
            try
            {
                StackLayout stack = sender as StackLayout;
                if (stack != null)
                {
                    FavoriteBO favorite = (FavoriteBO)stack.BindingContext;
                    favoriteViewModel.SelectFavorite(favorite);
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        void ic_selectTapped(object sender, EventArgs e)
        {
            try
            {
                StackLayout stack = sender as StackLayout;
                if (stack != null)
                {
                    FavoriteBO favorite = (FavoriteBO)stack.BindingContext;
                    favoriteViewModel.UnselectFavorite(favorite);
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        async void ic_blue_binTapped(object sender, EventArgs e)
        {
            try
            {
                var answer = false;
                // The confirmation text is chosen by comparing the page title with the products
                // resource; any other title gets the galleries wording.
                if (Title.Equals(Application.Current.Resources["cta_favourite_products"].ToString()))
                {
                    answer = await DisplayAlert("Remove Favorites?", "Are you sure you want to remove the selected products from your favorites list?", "Yes", "No");
                }
                else
                {
                    answer = await DisplayAlert("Remove Favorites?", "Are you sure you want to remove the selected galleries from your favorites list?", "Yes", "No");
                }
                if (answer)
                {
                    // After deletion edit mode is closed and the bottom bar reset exactly as in
                    // Edit_Tapped's else branch; declining the alert leaves edit mode as it was.
                    favoriteViewModel.deleteSelectedItems();
                    editAction();
                    favoriteViewModel.remove_text = "Add more";
                    favoriteViewModel.ic_grey_bin_visiblity = true;
                    favoriteViewModel.ic_blue_bin_visiblity = false;
                    favoriteViewModel.removeTextColor = (Color)Application.Current.Resources["dorralio_blue"];
                    DeleteBottomLayoutVisible = true;
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Only on iOS, and only when the target tab is not already a NavigationPage, the tab is
        /// replaced by a new NavigationPage around a fresh root page so that the Navigation pushes
        /// used by callers have a stack to work on. Any page previously in that tab is discarded.
        /// </summary>
        private void NavPageInitalize(bool isGallery)
        {
            try
            {
                TabbedPage tabbedPage = Parent.Parent as TabbedPage;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (!isGallery && tabbedPage.Children[1] != null && !(tabbedPage.Children[1] is NavigationPage))
                    {
                        tabbedPage.Children[1] = new NavigationPage((new ProductsPage())) { 
                            Title = "Products",                             
                            IconImageSource = "ic_products" };
                    }
                    else if (isGallery && tabbedPage.Children[2] != null && !(tabbedPage.Children[2] is NavigationPage))
                    {
                        tabbedPage.Children[2] = new NavigationPage((new GalleryPage())) {
                            Title = "Gallery",                             
                            IconImageSource = "ic_gallery" };
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void AddMoreTapped(object sender, EventArgs e)
        {
            try
            {
                // Acts only in the "Add more" state; while in edit mode remove_text holds the
                // remove_text resource and the tap does nothing.
                if (favoriteViewModel.remove_text.Equals("Add more"))
                {
                    TabbedPage tabbedPage = Parent.Parent as TabbedPage;
                    if (Title.Equals(Application.Current.Resources["cta_favourite_products"].ToString()))
                    {
                        NavPageInitalize(false);
                        // Unlike favProductTappedEvent, this switches tab before popping to root
                        // and does not await the pop.
                        tabbedPage.CurrentPage = tabbedPage.Children[1];
                        tabbedPage.CurrentPage.Navigation.PopToRootAsync();
                        tabbedPage.CurrentPage.Focus();
                    }
                    else
                    {
                        NavPageInitalize(true);
                        tabbedPage.CurrentPage = tabbedPage.Children[2];
                        tabbedPage.CurrentPage.Navigation.PopToRootAsync();
                        tabbedPage.CurrentPage.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
