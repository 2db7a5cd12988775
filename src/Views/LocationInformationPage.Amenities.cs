namespace DorraLio.Views
{
	using Xamarin.Forms;

	public partial class LocationInformationPage : ContentPage
	{
		private sealed partial class ca
		{
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				var __parentView = new ViewCell();
				var __rootView = new Grid
				{
					Padding = new Thickness(10.0, 8.0),
					ColumnSpacing = 8.0,
				};
				__rootView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				__rootView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(17) });
				__rootView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var __rootView1 = new Image
				{
					Aspect = Aspect.AspectFit,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};
				__rootView1.SetBinding(Image.SourceProperty, new Binding("key", converter: (IValueConverter)FindResource("KeyToImage")));
				__rootView.Children.Add(__rootView1);

				var __rootView2 = new Label
				{
					FontFamily = (string)FindResource("Arial-Regular"),
					FontSize = 17.0,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					LineHeight = 1.29,
					TextColor = (Color)FindResource("az_black_text_color"),
					VerticalOptions = LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = TextAlignment.Start,
				};
				Grid.SetColumn(__rootView2, 1);
				__rootView2.SetBinding(Label.TextProperty, new Binding("displayName"));
				__rootView.Children.Add(__rootView2);

				__parentView.View = __rootView;
				return __parentView;
			}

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
				return Application.Current.Resources[key];
			}
		}
	}
}
