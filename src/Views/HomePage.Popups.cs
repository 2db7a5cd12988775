/*
 * Builds the home page's product entry and handles its taps, opening a product view, a popup, a
 * search page or a product list through navigation. The constructor wraps a tap target holding the
 * current product ID in a Paretn grid and adds it to stackLay. Firing its FocusEn event passes
 * that ID to Tab_CurrentPageNameSearch1, which loads a ForProds page. Failures in the constructor
 * and in most handlers go to Common.ExceptionHandling.writeExceptionData instead of being
 * rethrown.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using DorraLio.Repository;
using DorraLio.Models;
using DorraLio.Helpers;
using DorraLio.ViewModels;
using DorraLio.CustomControl;
using Stormlion.PhotoBrowser;
using OperationSolutions.Droicall.ViewModels;
using PCLStorage;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using FFImageLoading;
using FFImageLoading.Forms;
using ImageSourceConverter = FFImageLoading.Forms.ImageSourceConverter;
using DorraLio.Visitors;

namespace DorraLio.Views
{    
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// These search fields are static, so every HomePage instance shares them.
        /// </summary>
        public static List<int> HomeSliderIDs = new List<int>();
        public static int SearchWorkTaskID = 0;
        public static string txtSearch;
        public static bool IsSearch;
        public static string ProductID;
        private string lasttxtSearchText = null;
        private bool searchisrunning = false;



        public HomePage()
        {
            InitializeComponent();
            
            

            try
            {

                // Value holds the product ID as a string; Tab_CurrentPageNameSearch1 reads it back
                // by casting the event sender.
                var focus = new GestureRecognizer
                {
                    Value = Product.ID.ToString()
                };
                focus.FocusEn += Tab_CurrentPageNameSearch1;
                // Row 0, column 0 with a span of 4 covers rows 0 through 3 of the Paretn grid.
                Grid.SetRow(focus, 0);
                Grid.SetColumn(focus, 0);
                Grid.SetRowSpan(focus, 4);
                Paretn q = new Paretn();
                q.gr.Children.Add(focus);
                stackLay.Children.Add(q);

            }
            catch (Exception ex)
            {
                // Errors here are logged and the page is still constructed.
                Common.ExceptionHandling.writeExceptionData(ex.ToString());
            }




        }


        void GalryOpenTabed(object zender, EventArgs e)
        {
        }

        void FavGaleryTapped(object zender, EventArgs e)
        {

            try {
                // Application properties are saved before the popup is pushed, with the push
                // animated.
                Application.Current.SavePropertiesAsync();

               PopupNavigation.Instance.PushAsync(new PopupPage_vice(), true);



            } catch (Exception x) { Common.ExceptionHandling.writeExceptionData(x.ToString()); }
        }



        void Fav_Gal_iconTapped(object zender, EventArgs e)
        {
            
         // The tapped element itself is handed to the popup's constructor.
         PopupNavigation.Instance.PushAsync(new PopupPage_vice(zender), true);

        }





        void Tab_CurrentPageNameSearch1(object sender, EventArgs e)
        {

            var w = new ForProds();
            w.IsVisible = true;
            // Loads the page's content from the product ID string set in the constructor.
            w.loadsrcs(((GestureRecognizer)sender).Value);
            w.zoom(sender, 1);
            // The navigation title comes from ProductName, read after loadsrcs has run.
            NavigationPage navigationPage = new NavigationPage(w)
            {
                Title = w.ProductName,
            };
            Navigation.PushAsync(navigationPage);
        }



    



        async void HeadFrameTapthown(object sender, EventArgs e)
        {


            try
            {
                await Shell.Current.Navigation.PushAsync(new SearchPage());

            }
            catch (Exception x) { Common.ExceptionHandling.writeExceptionData(x.ToString()); }


        }






        #region Other
        void OnChoice(string titlelist, object itemobj)
        {
            // A null item skips navigation entirely.
            if (itemobj != null)
            {
                var newObj = new ProductsPage_vice(null, itemobj);
                NavigationPage navigationPage = new NavigationPage(newObj)
                {
                    Title = titlelist,
                };
                Navigation.PushAsync(navigationPage);
            }
        }
        #endregion


    }
}
