using System;
using System.Linq;
using DorraLio.Common;
using Xamarin.Forms;

namespace DorraLio.Views
{
    // "View all" of the home page's featured tiles and trending now: the whole list, under the title given.
    // The list, its item template and the taps are the home page's (they open on the Products or Gallery tab).
    public class FeaturedListPage : ContentPage
    {
        bool isLoaded = false;

        public FeaturedListPage(string title)
        {
            try
            {
                Title = title;
                BackgroundColor = Color.White;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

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
                    var homePage = Navigation.NavigationStack.OfType<HomePage>().LastOrDefault();
                    if (homePage != null)
                    {
                        Content = homePage.CreateFeaturedListView(Title);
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
