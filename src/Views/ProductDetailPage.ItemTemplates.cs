/*
 * Builds in code the item templates for three lists on the product detail page. SetItemTemplates
 * attaches them, and each DataTemplate calls its factory once per cell. CreateRelatedProductView
 * builds a related-product cell whose bindings resolve against that cell's item. FindResourceValue
 * supplies fonts, colours and the converter, checking page resources before application resources.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
namespace DorraLio.Views
{
    public partial class ProductDetailPage : ContentPage
    {
		/// <summary>
		/// Joins the item templates built in code to the layout's lists.
		/// </summary>
		private void SetItemTemplates()
		{
			installation.ItemTemplate = CreateInstallationGalleryTemplate();
			SimilarProduct.ItemTemplate = new DataTemplate(CreateRelatedProductView);
			// Each new size cell gets a fresh AvailableSizeTemplate holding this page in
			// parentValues, and the result of its LoadDataTemplate becomes the cell's view.
			StockedSize.ItemTemplate = new DataTemplate(() => new AvailableSizeTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
		}

		private object FindResourceValue(string key)
		{
			// A key in the page's own dictionary wins over the same key in the application. When
			// the page has no dictionary, the application lookup is used directly.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			// A key missing from both dictionaries makes this indexer throw. Callers cast the
			// result to string, Color or IValueConverter, so a resource of another type also
			// throws.
			return Application.Current.Resources[key];
		}

		/// <summary>
		/// Returns a two-row cell: a square image area in row 0 and the product name in row 1. The
		/// template calls this once per item, so handlers and triggers are attached to every cell
		/// separately.
		/// </summary>
		private View CreateRelatedProductView()
		{
			var grid = new Grid { HorizontalOptions = LayoutOptions.Start, RowSpacing = 6, VerticalOptions = LayoutOptions.Start };
			grid.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");
			var tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			// A tap anywhere on the cell goes to related_product_Tapped; the sender is this grid,
			// whose BindingContext is the tapped item.
			tapGestureRecognizer.Tapped += related_product_Tapped;
			grid.GestureRecognizers.Add(tapGestureRecognizer);
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var imageItem = new Grid { StyleId = "imgitem", HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start };
			Grid.SetRow(imageItem, 0);
			// Binding the height to this grid's own Width keeps the image area square; a width of
			// 120 gives a height of 120.
			imageItem.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: imageItem));
			imageItem.SetBinding(VisualElement.WidthRequestProperty, "Product_Image_hight");

			var productImage = new CachedImage
			{
				Aspect = Aspect.AspectFit,
				CacheDuration = TimeSpan.FromDays(14),
				ErrorPlaceholder = "dorralio_app_icon",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				LoadingPlaceholder = "dorralio_app_icon",
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			// The source comes from the nested path squareImage.imageUrl; the app icon shows while
			// loading and on error, and loaded images stay cached for 14 days.
			productImage.SetBinding(CachedImage.SourceProperty, "squareImage.imageUrl");
			imageItem.Children.Add(productImage);

			var newBadge = new Grid { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start };
			newBadge.SetBinding(VisualElement.IsVisibleProperty, "newProduct");
			var newIcon = new Image
			{
				Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.Start,
				Source = "ic_new",
				VerticalOptions = LayoutOptions.Start
			};
			newIcon.SetBinding(VisualElement.HeightRequestProperty, "NewicHeight");
			newIcon.SetBinding(VisualElement.WidthRequestProperty, "NewicHeight");
			newBadge.Children.Add(newIcon);
			// The label shares the badge grid's single cell with the icon, so the margin moves the
			// text over the icon, with larger values on tablets.
			newBadge.Children.Add(new Label
			{
				Margin = new OnIdiom<Thickness> { Phone = new Thickness(4, 10, 0, 0), Tablet = new Thickness(6, 15, 0, 0) },
				FontFamily = (string)FindResourceValue("Montserrat-SemiBold"),
				FontSize = new OnIdiom<double> { Phone = 9, Tablet = 15 },
				Text = "NEW",
				TextColor = Color.White
			});
			imageItem.Children.Add(newBadge);

			var overlay = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };
			// The overlay takes the square's height; its star rows split what is left after row
			// spacing 22 to 78, so of 100 units the favourite row gets 22.
			overlay.SetBinding(VisualElement.HeightRequestProperty, new Binding("Width", source: imageItem));
			overlay.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.22, GridUnitType.Star) });
			overlay.RowDefinitions.Add(new RowDefinition { Height = new GridLength(.78, GridUnitType.Star) });

			var favouriteGrid = new Grid
			{
				Padding = new Thickness(0, 4, 4, 0),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetRow(favouriteGrid, 0);
			var favouriteTapGestureRecognizer = new TapGestureRecognizer();
			// The favourite button has its own handler, separate from the cell-wide tap.
			favouriteTapGestureRecognizer.Tapped += Fav_related_products_iconTapped;
			favouriteGrid.GestureRecognizers.Add(favouriteTapGestureRecognizer);

			var favouriteIcon = new Image
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Source = new FontImageSource
				{
					FontFamily = (string)FindResourceValue("Font-Awesome-5-Pro-Solid"),
					Glyph = "\uf111",
					Color = (Color)FindResourceValue("dorralio_blue")
				}
			};

			// When isFav matches True, the icon turns blue at full opacity; when it matches False,
			// the next trigger sets it grey at 0.35. With neither match, the initial blue circle
			// stays.
			var favouriteTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("isFav"), Value = "True" };
			favouriteTrigger.Setters.Add(new Setter
			{
				Property = Image.SourceProperty,
				Value = new FontImageSource
				{
					FontFamily = (string)FindResourceValue("Font-Awesome-5-Pro-Solid"),
					Glyph = "\uf111",
					Color = (Color)FindResourceValue("dorralio_blue")
				}
			});
			favouriteTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
			favouriteIcon.Triggers.Add(favouriteTrigger);

			var notFavouriteTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("isFav"), Value = "False" };
			notFavouriteTrigger.Setters.Add(new Setter
			{
				Property = Image.SourceProperty,
				Value = new FontImageSource
				{
					FontFamily = (string)FindResourceValue("Font-Awesome-5-Pro-Solid"),
					Glyph = "\uf111",
					Color = Color.FromHex("#9b9b9b")
				}
			});
			notFavouriteTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.35 });
			favouriteIcon.Triggers.Add(notFavouriteTrigger);
			favouriteGrid.Children.Add(favouriteIcon);

			// The three children share one grid cell and later ones draw on top: the filled
			// circle, a white outline at 0.7 opacity, then the heart glyph.
			favouriteGrid.Children.Add(new Image
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Opacity = 0.7,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Source = new FontImageSource
				{
					FontFamily = (string)FindResourceValue("Font-Awesome-5-Pro-Light"),
					Glyph = "\uf111",
					Color = Color.White
				}
			});

			favouriteGrid.Children.Add(new Label
			{
				FontFamily = (string)FindResourceValue("Font-Awesome-5-Pro-Solid"),
				FontSize = 11,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = "\uF004",
				TextColor = Color.White,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			});

			overlay.Children.Add(favouriteGrid);
			imageItem.Children.Add(overlay);
			grid.Children.Add(imageItem);

			var nameLabel = new Label
			{
				FontSize = 14,
				HeightRequest = 50,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 2,
				TextColor = (Color)FindResourceValue("az_black_text_color"),
				VerticalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(nameLabel, 1);
			// The text goes through the LowerToUpper resource converter with parameter "u". The
			// 50-unit height and MaxLines 2 truncate longer names at the tail.
			nameLabel.SetBinding(Label.TextProperty, new Binding("relatedProductDisplayName", converter: (IValueConverter)FindResourceValue("LowerToUpper"), converterParameter: "u"));
			grid.Children.Add(nameLabel);

			return grid;
		}
	}
}
