/*
 * Builds in code the row template for a list of filter categories. Each row is a fixed-height grid
 * with the item's value text, a check glyph shown only when the item is selected, and a bottom
 * divider, and a tap runs the item's SelectFilterCategory command. Fonts and colors come from a
 * lookup that tries the page's resources before the application's.
 */
using Xamarin.Forms;

namespace DorraLio.Views
{
    public partial class ProductFinderFilterPage : ContentPage
    {
        private DataTemplate CreateFilterCategoryTemplate()
        {
            // The factory runs for each row the list creates, so every row gets its own controls,
            // and the bindings resolve against that row's item.
            return new DataTemplate(() =>
            {
                var row = new Grid
                {
                    HeightRequest = 54,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var tapGesture = new TapGestureRecognizer();
                // The path is resolved on the row's item, so the command comes from the item and
                // not from the page.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "SelectFilterCategory");
                row.GestureRecognizers.Add(tapGesture);

                var content = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 8
                };
                Grid.SetRow(content, 0);
                // The star column takes whatever width the auto column leaves, so the name gets
                // the remaining space beside the check glyph.
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var nameLabel = new Label
                {
                    Margin = new Thickness(16, 0, 0, 0),
                    FontFamily = (string)FindStaticResource("Montserrat-Regular"),
                    TextColor = (Color)FindStaticResource("az_black_text_color"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill
                };
                nameLabel.SetBinding(Label.TextProperty, "value");
                Grid.SetColumn(nameLabel, 0);
                content.Children.Add(nameLabel);

                var checkLabel = new Label
                {
                    Text = "\uF00C",
                    Margin = new Thickness(0, 0, 16, 0),
                    HorizontalOptions = LayoutOptions.End,
                    TextColor = (Color)FindStaticResource("dorralio_blue"),
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = (string)FindStaticResource("Font-Awesome-5-Pro-Regular")
                };
                // Only the item's IsSelected value decides whether the check glyph shows.
                checkLabel.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
                Grid.SetColumn(checkLabel, 1);
                content.Children.Add(checkLabel);

                row.Children.Add(content);

                var divider = new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = (Color)FindStaticResource("az_border_color"),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The divider shares row 0 with the content and is pinned to the bottom edge, so
                // it overlays the row instead of adding height.
                Grid.SetRow(divider, 0);
                row.Children.Add(divider);

                return row;
            });
        }

        private object FindStaticResource(string key)
        {
            // The page dictionary is checked first, so a page key hides an application key of the
            // same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Null when neither dictionary holds the key.
            return null;
        }
    }
}
