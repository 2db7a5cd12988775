/*
 * Builds in code the list cell for one amenity: a two-column grid with an icon bound to "key" and
 * a label bound to "displayName", styled from resources that FindResource looks up.
 */
namespace DorraLio.Views
{
	using Xamarin.Forms;

	public partial class LocationInformationPage : ContentPage
	{
		private sealed partial class AmenityTemplate
		{
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				var amenityCell = new ViewCell();
				var amenityGrid = new Grid
				{
					Padding = new Thickness(10.0, 8.0),
					ColumnSpacing = 8.0,
				};
				amenityGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				amenityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(17) });
				amenityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var amenityIcon = new Image
				{
					Aspect = Aspect.AspectFit,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};
				// The icon source is the item's "key" value passed through the "KeyToImage"
				// converter.
				amenityIcon.SetBinding(Image.SourceProperty, new Binding("key", converter: (IValueConverter)FindResource("KeyToImage")));
				amenityGrid.Children.Add(amenityIcon);

				var amenityName = new Label
				{
					FontFamily = (string)FindResource("Arial-Regular"),
					FontSize = 17.0,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					LineHeight = 1.29,
					TextColor = (Color)FindResource("az_black_text_color"),
					VerticalOptions = LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = TextAlignment.Start,
				};
				// Column 1 is the star-width column, so the name takes whatever width the 17-unit
				// icon column leaves.
				Grid.SetColumn(amenityName, 1);
				amenityName.SetBinding(Label.TextProperty, new Binding("displayName"));
				amenityGrid.Children.Add(amenityName);

				amenityCell.View = amenityGrid;
				return amenityCell;
			}

			/// <summary>
			/// Checks parentValues in array order and returns the first VisualElement resource with
			/// this key, skipping entries that are not VisualElements.
			/// </summary>
			private object FindResource(string key)
			{
				if (parentValues != null)
				{
					foreach (var value in parentValues)
					{
						if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
							return resource;
					}
				}
				// Used when parentValues is null or nothing in it matches; looks the key up in the
				// application-wide resources.
				return Application.Current.Resources[key];
			}
		}
	}
}
