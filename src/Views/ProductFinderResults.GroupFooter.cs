/*
 * Builds a result group's footer: a top-padded StackLayout holding one full-width separator line,
 * one unit high, tinted with the border color resource.
 */
using DorraLio.ViewModels;
using Xamarin.Forms;
using Rg.Plugins.Popup;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using System.Net.Http;
using System.Web;
using HtmlAgilityPack;
using DorraLio.Models;

namespace DorraLio.Views
{
    public partial class ProductFinderResults : ContentPage
    {
        private View CreateGroupFooterView()
        {
            StackLayout container = new StackLayout
            {
                Padding = new Thickness(0.0, 10.0, 0.0, 0.0)
            };

            object borderColor;
            // Checks the page's own resources first and falls back to the application dictionary,
            // whose indexer throws if the key is missing there too; the later cast needs a Color.
            if (!Resources.TryGetValue("az_border_color", out borderColor))
            {
                borderColor = Application.Current.Resources["az_border_color"];
            }

            BoxView separator = new BoxView
            {
                BackgroundColor = (Color)borderColor,
                HeightRequest = 1.0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            // Sets the attached property that spans the separator across three columns.
            Grid.SetColumnSpan(separator, 3);

            container.Children.Add(separator);
            return container;
        }
    }
}
