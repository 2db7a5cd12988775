using DorraLio.BLL.Services.CartAndFav;
using DorraLio.BLL.Services.CommonServices;
using DorraLio.Data.Services.Remote.ApiModelClass;
using DorraLio.Views;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsPage : ContentPage
    {
        #region - Constructor -

        /// <summary>
        /// Title is set before the XAML loads, so a Title in the markup would replace this value.
        /// </summary>
        public ProductsPage()
        {
            Title = DorraLio.SharedResources.CommonResource.productPage_title;

            InitializeComponent();

            BindingContext = new ProductsViewModel();

            // Needs BindingContext set first, because defaultInit casts it. Width is still -1
            // here, before layout, so CollectionItemHeight starts at -1 until OnSizeAllocated
            // runs.
            defaultInit();
        }
        #endregion


        #region - Fields -
        /// <summary>
        /// if true onappearning will refresh favourite and bulk order icons and there state
        /// </summary>
        private bool needToRefreshCollectionViews = false;

        #endregion        //- Fields -

        #region - Public Methods -

        #endregion        //- Public Methods -

        #region - Private Methods -


        #endregion      //- Private Methods -

        #region - Abstract Members -

        /// <summary>
        /// default
        /// </summary>
        void defaultInit()
        {
            // BindingContext must stay a ProductsViewModel; any other type makes this cast throw.
            ProductsViewModel vm = (ProductsViewModel)BindingContext;
            // The item height follows the page width, e.g. a 375-wide page gives 375-high items.
            vm.CollectionItemHeight = Width;
        }
        #endregion     //- Abstract Members -

        #region - Events -
        protected override void OnAppearing()
        {
            base.OnAppearing();

            vmPopuStatus.IsVisible = false;

        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Runs again on every size allocation so the item height follows rotation and
            // resizing.
            defaultInit();
        }
        /// <summary>
        /// show products detail on tap
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void ProductsGridTapEvent(object sender, EventArgs e)
        {
            // Failures go only to debug output, so a failed navigation does nothing visible to the
            // user.
            try
            {
                //get selected product
                Grid grd = ((Grid)(sender));
                // The sender must be a Grid bound to a ProductsListModel; anything else throws and
                // is caught below.
                ProductsListModel productDetail = ((ProductsListModel)grd.BindingContext);

                //show product details
                await Navigation.PushAsync(new Shopping_Product_Detail(productDetail, false, true));
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }

        }
        /// <summary>
        /// product is fav or not tapped icon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected  void Fav_productsGallery_iconTapped(object sender, EventArgs e)
        {
            try
            {
                // Favourite taps are ignored while a popup is shown.
                if (objcommondll.IsPopupActive == true)
                    return;
                isFavEnableDisable((Grid)sender);

            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in Homepage isFav tap", ex.Message);
            }
        }
        /// <summary>
        /// Category tap event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected async void ProductCategoryTappedEvent(object sender, EventArgs e)
        {
            //when popup is not active
            if (objcommondll.IsPopupActive != true)
            {
                Grid grid = ((Grid)(sender));
                var categorySelected = ((ProductsListModel)grid.BindingContext);

                //push to categories with any product in it                
                //filter all product and remove any irrelevant 
                //get only product that has hi res images
                var lstProduct = BLL.Services.CommonServices.shoppingCategories
                    .filterProductsByCategoryString(categorySelected.categoryString)
                    .Where(p => p.squareImage != null
                            && p.squareImage.imageUrl!=null)
                    .Where(p => p.IsBrand != true);

                // lstProduct is a deferred query. The category filter and both Where clauses run
                // whenever CategoryPage enumerates it, and again on each enumeration. Items
                // without a square image URL are left out. Items with IsBrand true are left out,
                // while an IsBrand of null passes.
                await Navigation.PushAsync(new CategoryPage(lstProduct, categorySelected));
            }
        } 
        #endregion        //- Events -
    }
}
