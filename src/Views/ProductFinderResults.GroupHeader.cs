using System;

using Xamarin.Forms;

namespace DorraLio.Views {
    public partial class ProductFinderResults : global::Xamarin.Forms.ContentPage {
        
        private object CreateGroupHeaderView() {
global::Xamarin.Forms.Grid __resourceLookup1 = new global::Xamarin.Forms.Grid();

global::Xamarin.Forms.RowDefinition __resourceLookup3 = new global::Xamarin.Forms.RowDefinition();

global::Xamarin.Forms.ColumnDefinition __resourceLookup4 = new global::Xamarin.Forms.ColumnDefinition();

global::Xamarin.Forms.ColumnDefinition __resourceLookup5 = new global::Xamarin.Forms.ColumnDefinition();

global::Xamarin.Forms.Label __resourceLookup13 = new global::Xamarin.Forms.Label();

global::Xamarin.Forms.Span __resourceLookup21 = new global::Xamarin.Forms.Span();

global::Xamarin.Forms.Span __resourceLookup24 = new global::Xamarin.Forms.Span();

global::Xamarin.Forms.FormattedString __resourceLookup25 = new global::Xamarin.Forms.FormattedString();

global::Xamarin.Forms.TapGestureRecognizer __resourceLookup28 = new global::Xamarin.Forms.TapGestureRecognizer();

global::Xamarin.Forms.Label __resourceLookup22 = new global::Xamarin.Forms.Label();

__resourceLookup1.Padding = new global::Xamarin.Forms.Thickness(8d, 0d, 8d, 0d);

__resourceLookup1.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;

__resourceLookup3.Height = (global::Xamarin.Forms.GridLength)new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("80");
__resourceLookup1.RowDefinitions.Add(__resourceLookup3);

__resourceLookup4.Width = (global::Xamarin.Forms.GridLength)new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*");
__resourceLookup1.ColumnDefinitions.Add(__resourceLookup4);

__resourceLookup5.Width = (global::Xamarin.Forms.GridLength)new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("auto");
__resourceLookup1.ColumnDefinitions.Add(__resourceLookup5);

global::Xamarin.Forms.Grid.SetColumn(__resourceLookup13, 0);
__resourceLookup13.FontFamily = (string)FindStaticResource("Montserrat-Medium");
__resourceLookup13.FontSize = 24d;
__resourceLookup13.HeightRequest = 70d;
__resourceLookup13.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
__resourceLookup13.LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation;
__resourceLookup13.MaxLines = 2;
__resourceLookup13.SetBinding(global::Xamarin.Forms.Label.TextProperty, "CategoryName");
__resourceLookup13.TextColor = (global::Xamarin.Forms.Color)FindStaticResource("az_black_text_color");
__resourceLookup13.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
__resourceLookup13.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
__resourceLookup1.Children.Add(__resourceLookup13);

global::Xamarin.Forms.Grid.SetColumn(__resourceLookup22, 1);
__resourceLookup22.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
__resourceLookup22.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, "viewallVisiblity");
__resourceLookup22.TextColor = (global::Xamarin.Forms.Color)FindStaticResource("dorralio_blue");
__resourceLookup22.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
__resourceLookup21.FontFamily = (string)FindStaticResource("Montserrat-Medium");
__resourceLookup21.FontSize = 17d;
__resourceLookup21.Text = "View all  ";
__resourceLookup25.Spans.Add(__resourceLookup21);
__resourceLookup24.FontFamily = (string)FindStaticResource("Font-Awesome-5-Pro-Regular");
__resourceLookup24.FontSize = 12d;
__resourceLookup24.Text = "\uF054";
__resourceLookup25.Spans.Add(__resourceLookup24);
__resourceLookup22.FormattedText = __resourceLookup25;
__resourceLookup28.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, "DisplayAllRecordsCommand");
__resourceLookup28.NumberOfTapsRequired = 1;
__resourceLookup22.GestureRecognizers.Add(__resourceLookup28);
__resourceLookup1.Children.Add(__resourceLookup22);
return __resourceLookup1;
}

        private object FindStaticResource(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (global::Xamarin.Forms.Application.Current != null && global::Xamarin.Forms.Application.Current.Resources != null && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
