/*
 * Builds the row template for a list of locations in code: one ViewCell holding an image with
 * distance text, a title, address and tappable contact, a chevron column and a bottom separator
 * line. The nested YardListTemplate reaches styling values through the page's FindResource, so its
 * root field must point at the page before LoadDataTemplate is called. Every bound value and both
 * tap commands come from whatever BindingContext the returned cell receives, since no binding
 * names a source.
 */
using System;
using System.Collections.Generic;
using DorraLio.Models;
using DorraLio.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    public partial class LocationPage : ContentPage
    {
        /// <summary>
        /// The showroom row of the layout's list.
        /// </summary>
        private sealed class YardListTemplate
        {
            /// <summary>
            /// Must be assigned before LoadDataTemplate runs; FindResource dereferences it with no
            /// null check, so an unset root fails at the first styled label.
            /// </summary>
            internal LocationPage root;

            private object FindResource(string key) => root.FindResource(key);

        /// <summary>
        /// Returns a new cell on each call, so rows share no view instances; a resource that is
        /// missing, or of a type other than the cast expects, throws while the cell is built.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var cell = new ViewCell();
            var container = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            // The 10-unit top and bottom padding widens the grid's tap area around its content.
            var grid = new Grid { Padding = new Thickness(0, 10) };
            var locationTap = new TapGestureRecognizer();
            locationTap.SetBinding(TapGestureRecognizer.CommandProperty, "LocationTapped");
            // Tapping anywhere in the grid runs the bound LocationTapped command with the row's
            // LocationID as its parameter.
            locationTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "LocationID");
            grid.GestureRecognizers.Add(locationTap);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Fixed 86 and 34 columns flank a star column, so on a 360-wide row the details column
            // gets 360 - 86 - 34 = 240.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(86) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(34) });

            var imageStack = new StackLayout { Spacing = 6 };
            Grid.SetColumn(imageStack, 0);

            // The same local image serves as loading and error placeholder, so a row shows that
            // image until its LocationImage loads or if loading fails.
            var image = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromDays(14),
                DownsampleToViewSize = true,
                ErrorPlaceholder = ImageSource.FromFile("dorralio_app_icon"),
                HeightRequest = 64,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LoadingPlaceholder = ImageSource.FromFile("dorralio_app_icon"),
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 64
            };
            image.SetBinding(CachedImage.SourceProperty, "LocationImage");
            imageStack.Children.Add(image);

            var distanceLabel = new Label
            {
                FontFamily = (string)FindResource("Arial-Regular"),
                FontSize = 11,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = (Color)FindResource("az_black_text_color"),
                VerticalOptions = LayoutOptions.Start
            };
            // Visibility is bound separately from the text, so the distance line can be hidden
            // while its value stays bound.
            distanceLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowDistanceFromLocation");
            // The format keeps two decimals, so a DistanceFromLocation of 3.456 shows as "3.46
            // mi".
            distanceLabel.SetBinding(Label.TextProperty, "DistanceFromLocation", stringFormat: "{0:0.00} mi");
            imageStack.Children.Add(distanceLabel);
            grid.Children.Add(imageStack);

            var detailStack = new StackLayout { Spacing = 4 };
            Grid.SetColumn(detailStack, 1);

            var titleLabel = new Label
            {
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 13,
                TextColor = (Color)FindResource("az_black_text_color")
            };
            titleLabel.SetBinding(Label.TextProperty, "LocationTitle");
            detailStack.Children.Add(titleLabel);

            var addressLabel = new Label
            {
                FontFamily = (string)FindResource("Arial-Regular"),
                FontSize = 13,
                LineHeight = 1.25,
                TextColor = (Color)FindResource("az_black_text_color")
            };
            addressLabel.SetBinding(Label.TextProperty, "LocationFullAddress");
            detailStack.Children.Add(addressLabel);

            var contactLabel = new Label
            {
                FontFamily = (string)FindResource("Arial-Bold"),
                FontSize = 13,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = (Color)FindResource("dorralio_blue")
            };
            contactLabel.SetBinding(Label.TextProperty, "LocationContact");
            var contactTap = new TapGestureRecognizer();
            contactTap.SetBinding(TapGestureRecognizer.CommandProperty, "ContactNoTapped");
            // The contact label passes its own text, LocationContact, to the ContactNoTapped
            // command rather than the location id.
            contactTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "LocationContact");
            contactLabel.GestureRecognizers.Add(contactTap);
            detailStack.Children.Add(contactLabel);
            grid.Children.Add(detailStack);

            var chevronLabel = new Label
            {
                Margin = new Thickness(0, 0, 16, 0),
                FontFamily = (string)FindResource("Font-Awesome-5-Pro-Regular"),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Text = "\uF054",
                TextColor = (Color)FindResource("az_right_chevron_color"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The chevron fills the 34-wide last column and is right-aligned with a 16-unit right
            // margin.
            Grid.SetColumn(chevronLabel, 2);
            grid.Children.Add(chevronLabel);
            container.Children.Add(grid);

            // The separator is added to the container after the grid, so it sits below each row
            // and lies outside the grid's tap area.
            var separator = new BoxView
            {
                BackgroundColor = (Color)FindResource("az_border_color"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            container.Children.Add(separator);

            cell.View = container;
            return cell;
        }
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page key hides an
        /// application key of the same name; when both lookups miss it throws KeyNotFoundException
        /// naming the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException("Resource not found: " + key);
        }
    }
}
