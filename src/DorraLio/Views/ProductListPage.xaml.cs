using System;
using DorraLio.BO;
using DorraLio.Common;
using DorraLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using DorraLio.DependencyInterface;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListPage : ContentPage
    {
        string _currentState;
        (string ReadLess, string ReadMore) _states = ("ReadLess", "ReadMore");
        double width;
        double height;
        bool isProductList;
        bool isGallery;
        ProductsViewModel viewModel;
        ProductType productType;

        public ProductListPage()
        {
            try
            {
                InitializeComponent();
                Constant.Product_List_Page = "true";
                lbl_Title.Text = "NEW PRODUCTS";
                isProductList = true;
                Cateogry_Details_Stack.IsVisible = false;
                Cateogry_Details_Stack.HeightRequest = 0;
                BindingContext = viewModel = new ProductsViewModel(isProductList);
            }
            catch (Exception exc)
            {
                Common.ExceptionHandling.writeExceptionData(exc.ToString());
            }
        }

        public string Text
        {
            get { return (string)FullDescriptionLabel.GetValue(Label.TextProperty); }
            set { FullDescriptionLabel.SetValue(Label.TextProperty, value); }
        }

        public ProductListPage(string id, bool isGallery, string displayName)
        {
            try
            {
                InitializeComponent();
                Constant.Product_List_Page = "true";
                this.isGallery = isGallery;
                lbl_Gategory_Title.Text = displayName;
                isProductList = true;
                Productfinder.IsVisible = false;
                FooterSpace.HeightRequest = 0;
                Cateogry_Details_Stack.IsVisible = false;
                Cateogry_Details_Stack.HeightRequest = 0;
                lbl_Title.Text = displayName.ToUpper().Trim();
                _currentState = _states.ReadLess;
                ToggleState();
                BindingContext = viewModel = new ProductsViewModel(id);
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        void ToggleState()
        {
            try
            {
                VisualStateManager.GoToState(ShortDescriptionLabel, _currentState);
                VisualStateManager.GoToState(FullDescriptionLabel, _currentState);
                VisualStateManager.GoToState(readmorelabel, _currentState);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public ProductListPage(ProductType productType, bool isGallery)
        {
            try
            {
                InitializeComponent();
                Constant.Product_List_Page = "true";
                this.productType = productType;
                this.isGallery = isGallery;
                lbl_Gategory_Title.Text = productType.displayName.Trim();
                isProductList = true;
                _currentState = _states.ReadLess;
                ToggleState();
                if (isGallery)
                {
                    FooterSpace.HeightRequest = 0;
                    Productfinder.IsVisible = false;
                    Cateogry_Details_Stack.IsVisible = false;
                    Cateogry_Details_Stack.HeightRequest = 0;
                    lbl_Title.Text = productType.displayName.ToUpper().Trim();


                }
                else
                {
                    Productfinder.IsVisible = true;
                }

                BindingContext = viewModel = new ProductsViewModel(productType);
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        double InitialCategoryPanelY;
        bool IsHeaderTransformed;

        protected override void OnSizeAllocated(double width, double height)
        {
            if (Convert.ToString(Constant.Product_List_Page) == "true")
            {
                try
                {
                    base.OnSizeAllocated(width, height);

                    if (this.width != width || this.height != height)
                    {
                        this.width = width;
                        this.height = height;
                        viewModel?.ProductsList?.ForEach(x => x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' ')));
                        if (Device.Idiom == TargetIdiom.Phone)
                        {
                            if (viewModel != null)
                            {
                                viewModel.CollectionViewMargin = new Thickness(10, 0, 10, 0);
                                viewModel.SpanValue = 2;
                            }
                        }
                        else
                        {
                            if (viewModel != null)
                            {
                                viewModel.CollectionViewMargin = new Thickness(10, 0, 10, 0);
                                CategoryLableStack.Margin = new Thickness(0, 0, 0, 0);
                                lbl_Gategory_Title.Margin = new Thickness(0, 20, 0, 12);
                                viewModel.SpanValue = 3;
                                var dumyList = viewModel.ProductsList;
                                viewModel.ProductsList = new System.Collections.ObjectModel.ObservableCollection<ProductBO>();
                                viewModel.ProductsList = dumyList;
                            }
                            if (width > height && Device.RuntimePlatform == Device.iOS) //landscape mode
                            {
                                viewModel.CollectionViewMargin = new Thickness(0, 10, 0, 10);
                                CategoryLableStack.Margin = new Thickness(10, 0, 10, 0);
                                lbl_Gategory_Title.Margin = new Thickness(10, 20, 10, 12);
                            }
                        }
                    }

                }
                catch (Exception exc)
                {
                    Common.ExceptionHandling.writeExceptionData(exc.ToString());
                }
            }
        }

        private void SearchTapped(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new SearchPage());
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void CloseClick_Tapped(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private async void ProductTappedEvent(object sender, EventArgs e)
        {
            try
            {
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    ProductBO product = (ProductBO)grid.BindingContext;
                    if (!isGallery)
                    await Navigation.PushAsync(new ProductDetailPage(product));
                    else
                        await this.Navigation.PushAsync(new GalleryDetailsPage(product));
                }

            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void ReadMoreButtonTapped(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ShortDescriptionLabel.Text))
                {
                    return;
                }
                _currentState = _currentState == _states.ReadLess ? _states.ReadMore : _states.ReadLess;
                ToggleState();
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void ProductFinder_Tapped(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new ProductFinderFilterPage());
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                Constant.Product_List_Page = "true";

                if (Device.RuntimePlatform == Device.iOS)
                {
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
                if (viewModel.ProductsList != null && viewModel.ProductsList.Count > 0)
                    viewModel.ProductsList.ForEach(x => x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' ')));
                if (!string.IsNullOrWhiteSpace(viewModel.description))
                {
                    if (viewModel?.description.Length <= 130)
                        readmorelabel.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void Fav_products_iconTapped(object sender, EventArgs e)
        {
            try
            {
                Grid v = sender as Grid;

                if (v != null)
                {
                    ProductBO product = (ProductBO)v.BindingContext;
                    if (!product.isFav)
                    {
                        FavoriteBO favoriteBO = new FavoriteBO();
                        favoriteBO.displayName = product.displayName;
                        favoriteBO.key = product.key;
                        favoriteBO.productId = product.productId;
                        if (productType != null && productType.displayName != null)
                            favoriteBO.productCategory = productType.displayName;
                        else
                            favoriteBO.productCategory = product.productcategory;
                        favoriteBO.Product_Image_hight = 0;
                        favoriteBO.newProducts = product.isNew;
                        favoriteBO.url = productType?.url;
                        favoriteBO.Image_url = product.squareImage.imageUrl;
                        favoriteBO.media_url = product.squareImage.src;
                        if (!isGallery)
                            favoriteBO.isGallery = false;
                        else
                            favoriteBO.isGallery = true;
                        new TableCreation().DB_storeFavProducts(favoriteBO);
                    }
                    else
                    {
                        new TableCreation().DeleteFavItem(product.productId.TrimStart('{', ' ').TrimEnd('}', ' '));
                    }

                    viewModel.ProductsList.ForEach(x => x.isFav = new TableCreation().CheckFavBO(x.productId.TrimStart('{', ' ').TrimEnd('}', ' ')));
                }
            }

            catch (Exception ex)
            {
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void ProductsListViewScrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            try
            {
                if (!isGallery && lbl_Title.Text != "NEW PRODUCTS")
                {
                    var viewPosition = DependencyService.Get<IPlatformAPIs>().GetCoordinates(CategoryLableStack);
                    double HeaderPanelY = viewPosition.Y;
                    if (!IsHeaderTransformed && InitialCategoryPanelY < HeaderPanelY)
                        InitialCategoryPanelY = HeaderPanelY;
                    double percentage = (HeaderPanelY / InitialCategoryPanelY) * 100;

                    if (percentage < 60)
                    {
                        IsHeaderTransformed = true;
                        lbl_Title.Text = productType.displayName.ToUpper().Trim();
                    }
                    else if (percentage >= 60)
                    {
                        IsHeaderTransformed = false;
                        lbl_Title.Text = "";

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
