/*
 * Holds fields shared by the other parts of the results page: a plain list and an observable
 * collection of standard products, a single product, and a tile type string.
 */
using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using FFImageLoading.Forms;
using DorraLio.Data_Handling;
using System.Collections.ObjectModel;
using static DorraLio.Views.ProductFinderResults.ProductResults;
using static System.Net.WebRequestMethods;
using DorraLio.Models;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductFinderResults : ContentPage
    {
        private List<DorraLio.Data_Handling.StandardProduct> _productLists;
        /// <summary>
        /// Unlike the List above, an ObservableCollection raises change notifications, so a view
        /// bound to it updates on adds and removals.
        /// </summary>
        private ObservableCollection<DorraLio.Data_Handling.StandardProduct> _products;
        private DorraLio.Data_Handling.StandardProduct _theProduct;
        private String _tile_Type;
    }
}
