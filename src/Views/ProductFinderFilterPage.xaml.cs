/*
 * Shows a filter list built from a category template, binds it to a products-finder view model
 * that gets this page's navigation, pads for iOS safe areas on appearing, and hands the back
 * button to the view model.
 */
using DorraLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductFinderFilterPage : ContentPage
    {
        private ProductsFinderViewModel currentContext;

        public ProductFinderFilterPage()
        {
            InitializeComponent();
            FilterListView.ItemTemplate = CreateFilterCategoryTemplate();
            currentContext = new ProductsFinderViewModel(Navigation);
            BindingContext = currentContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // iOS safe area offset
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Reads the insets HomePage stored, each time the page appears.
                bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            currentContext.GoBack(null);
            // Returning true marks the press handled, so the default pop does not run.
            return true;
        }
    }
}
