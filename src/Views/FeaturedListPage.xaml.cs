using System;
using System.Linq;
using DorraLio.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    // "View all" of the home page's featured tiles and trending now: the whole list, under the title given.
    // The list, its item template and the taps are the home page's (they open on the Products or Gallery tab).
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeaturedListPage : ContentPage
    {
        /// <summary>
        /// Set once the home page has filled the list, so later parent changes or appearances do
        /// not load it again.
        /// </summary>
        bool isLoaded = false;

        public FeaturedListPage(string title)
        {
            try
            {
                InitializeComponent();
                Title = title;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Parent may still be unset when the page first appears, so both hooks try, and the first
        /// one that finds a HomePage in the stack loads the list.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            LoadList();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadList();
        }

        // the list comes from the home page under this page in the navigation stack
        private void LoadList()
        {
            try
            {
                if (!isLoaded && Parent != null)
                {
                    // LastOrDefault takes the HomePage nearest to this page when more than one is
                    // in the stack.
                    var homePage = Navigation.NavigationStack.OfType<HomePage>().LastOrDefault();
                    if (homePage != null)
                    {
                        homePage.LoadFeaturedListView(FeaturedListView, Title);
                        isLoaded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }
    }
}
