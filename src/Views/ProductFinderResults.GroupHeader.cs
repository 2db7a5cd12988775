/*
 * Builds the header view for one group of results: a grid with the category name on the left and a
 * tappable "View all" link on the right. Text, link visibility and the tap command all come from
 * bindings, so they resolve against whatever binding context the header is given. Fonts and
 * colours are looked up by key, first in the page's resources and then in the application's.
 */
using System;

using Xamarin.Forms;

namespace DorraLio.Views {
    public partial class ProductFinderResults : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// The single 80-unit row is split into a star column, which takes whatever width is left,
        /// and an auto column sized to the "View all" label. This keeps the link fully visible
        /// while the name gives up space.
        /// </summary>
        private object CreateGroupHeaderView() {
global::Xamarin.Forms.Grid headerGrid = new global::Xamarin.Forms.Grid();

global::Xamarin.Forms.RowDefinition headerRow = new global::Xamarin.Forms.RowDefinition();

global::Xamarin.Forms.ColumnDefinition nameColumn = new global::Xamarin.Forms.ColumnDefinition();

global::Xamarin.Forms.ColumnDefinition viewAllColumn = new global::Xamarin.Forms.ColumnDefinition();

global::Xamarin.Forms.Label categoryNameLabel = new global::Xamarin.Forms.Label();

global::Xamarin.Forms.Span viewAllTextSpan = new global::Xamarin.Forms.Span();

global::Xamarin.Forms.Span viewAllArrowSpan = new global::Xamarin.Forms.Span();

global::Xamarin.Forms.FormattedString viewAllFormattedText = new global::Xamarin.Forms.FormattedString();

global::Xamarin.Forms.TapGestureRecognizer viewAllTap = new global::Xamarin.Forms.TapGestureRecognizer();

global::Xamarin.Forms.Label viewAllLabel = new global::Xamarin.Forms.Label();

headerGrid.Padding = new global::Xamarin.Forms.Thickness(8d, 0d, 8d, 0d);

headerGrid.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;

// The converter turns "80" into an absolute GridLength of 80, just as a layout attribute would.
headerRow.Height = (global::Xamarin.Forms.GridLength)new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("80");
headerGrid.RowDefinitions.Add(headerRow);

nameColumn.Width = (global::Xamarin.Forms.GridLength)new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*");
headerGrid.ColumnDefinitions.Add(nameColumn);

viewAllColumn.Width = (global::Xamarin.Forms.GridLength)new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("auto");
headerGrid.ColumnDefinitions.Add(viewAllColumn);

global::Xamarin.Forms.Grid.SetColumn(categoryNameLabel, 0);
categoryNameLabel.FontFamily = (string)FindStaticResource("Montserrat-Medium");
categoryNameLabel.FontSize = 24d;
categoryNameLabel.HeightRequest = 70d;
categoryNameLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
// With MaxLines 2 and TailTruncation, a long category name wraps onto a second line and is then
// cut with an ellipsis at the end.
categoryNameLabel.LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation;
categoryNameLabel.MaxLines = 2;
categoryNameLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "CategoryName");
categoryNameLabel.TextColor = (global::Xamarin.Forms.Color)FindStaticResource("az_black_text_color");
categoryNameLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
categoryNameLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
headerGrid.Children.Add(categoryNameLabel);

global::Xamarin.Forms.Grid.SetColumn(viewAllLabel, 1);
viewAllLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
// The property name "viewallVisiblity" must match the bound object's property exactly, or the
// binding fails.
viewAllLabel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, "viewallVisiblity");
viewAllLabel.TextColor = (global::Xamarin.Forms.Color)FindStaticResource("dorralio_blue");
viewAllLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
viewAllTextSpan.FontFamily = (string)FindStaticResource("Montserrat-Medium");
viewAllTextSpan.FontSize = 17d;
viewAllTextSpan.Text = "View all  ";
viewAllFormattedText.Spans.Add(viewAllTextSpan);
viewAllArrowSpan.FontFamily = (string)FindStaticResource("Font-Awesome-5-Pro-Regular");
viewAllArrowSpan.FontSize = 12d;
// This glyph comes from the icon font set on this span, not from the text font.
viewAllArrowSpan.Text = "\uF054";
viewAllFormattedText.Spans.Add(viewAllArrowSpan);
viewAllLabel.FormattedText = viewAllFormattedText;
// A single tap runs the bound command. Nothing happens if the binding context has no such command.
viewAllTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, "DisplayAllRecordsCommand");
viewAllTap.NumberOfTapsRequired = 1;
viewAllLabel.GestureRecognizers.Add(viewAllTap);
headerGrid.Children.Add(viewAllLabel);
return headerGrid;
}

        /// <summary>
        /// Page resources are checked before application resources, so a page key shadows an app
        /// key of the same name.
        /// </summary>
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
