/*
 * Builds the view tree for one home-page banner: a cached background image, a translucent dark
 * overlay and a centred column holding a headline, an optional secondary line and a call-to-action
 * button. Every text and image value comes from bindings, so the tree only shows data once a
 * BindingContext with the bound paths is assigned. Colours, the font and the text converter are
 * fetched through GetStaticResource, which looks in the page's resources before the application's.
 */
using System;

using Xamarin.Forms;

namespace DorraLio.Views
{
	public partial class HomePage : ContentPage
	{
		/// <summary>
		/// Each call builds a fresh, independent set of views, so no banner shares controls with
		/// another; the root Grid is returned as object.
		/// </summary>
		object LoadBannerTemplate()
		{
			// Cached images stay for 14 days, and a failed download is retried up to 3 times with
			// a 250 ms delay. The same "loading" source is used as both the loading and the error
			// placeholder.
			var image = new FFImageLoading.Forms.CachedImage() {
				Margin = new global::Xamarin.Forms.Thickness(-2),
				Aspect = global::Xamarin.Forms.Aspect.AspectFill,
				CacheDuration = new global::System.TimeSpan(14, 0, 0, 0),
				DownsampleToViewSize = true,
				ErrorPlaceholder = (global::Xamarin.Forms.ImageSource) new global::FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("loading"),
				HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
				LoadingPlaceholder = (global::Xamarin.Forms.ImageSource) new global::FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("loading"),
				RetryCount = 3,
				RetryDelay = 250,
				VerticalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
			};
			// The path is resolved against the banner's BindingContext, so a null image object
			// leaves the source unset and the placeholder shows.
			image.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, "image.imageUrl");

			// The overlay has the same -2 margin as the image so it covers exactly the image's
			// area; at 0.6 opacity the image shows through it, dimmed.
			var overlay = new global::Xamarin.Forms.StackLayout() {
				Margin = new global::Xamarin.Forms.Thickness(-2),
				BackgroundColor = (global::Xamarin.Forms.Color) GetStaticResource("az_black_text_color"),
				HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
				Opacity = 0.6,
				VerticalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
			};

			var headline = new global::Xamarin.Forms.Label() {
				Margin = new global::Xamarin.Forms.Thickness(10, 0, 11, 0),
				FontFamily = (global::System.String) GetStaticResource("Montserrat-Bold"),
				FontSize = (global::System.Double) new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("34"),
				HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
				HorizontalTextAlignment = (global::Xamarin.Forms.TextAlignment) new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"),
				LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation,
				MaxLines = 2,
				TextColor = global::Xamarin.Forms.Color.White,
				VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
				VerticalTextAlignment = (global::Xamarin.Forms.TextAlignment) new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"),
			};
			// Headline and button text both go through the same "LowerToUpper" resource converter
			// with the parameter "u".
			headline.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("headline",
				converter: (global::Xamarin.Forms.IValueConverter) GetStaticResource("LowerToUpper"),
				converterParameter: "u"));

			var secondaryHeadline = new global::Xamarin.Forms.Label() {
				Margin = new global::Xamarin.Forms.Thickness(0, 0, 0, 0),
				Padding = new global::Xamarin.Forms.Thickness(20, 0, 20, 0),
				FontSize = (global::System.Double) new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("17"),
				HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
				HorizontalTextAlignment = (global::Xamarin.Forms.TextAlignment) new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"),
				LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation,
				MaxLines = 3,
				TextColor = global::Xamarin.Forms.Color.White,
				VerticalTextAlignment = (global::Xamarin.Forms.TextAlignment) new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"),
			};
			// Visibility has its own binding, so an empty secondary headline is hidden only if the
			// bound flag says so.
			secondaryHeadline.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, "secondaryHeadlineVisiblity");
			secondaryHeadline.SetBinding(global::Xamarin.Forms.Label.TextProperty, "secondaryHeadline");

			var ctaButton = new global::Xamarin.Forms.Button() {
				Margin = new global::Xamarin.Forms.Thickness(0, 8, 0, 0),
				Padding = new global::Xamarin.Forms.Thickness(20, 0, 20, 0),
				BackgroundColor = global::Xamarin.Forms.Color.Transparent,
				BorderColor = global::Xamarin.Forms.Color.White,
				BorderWidth = 2,
				CornerRadius = 0,
				FontFamily = (global::System.String) GetStaticResource("Montserrat-Bold"),
				FontSize = (global::System.Double) new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("13"),
				HeightRequest = 44,
				HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
				TextColor = global::Xamarin.Forms.Color.White,
				VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
			};
			// The handler is attached once per built banner; the sender is this button, whose
			// BindingContext is that banner's item.
			ctaButton.Clicked += HomeBannerClicked;
			ctaButton.SetBinding(global::Xamarin.Forms.Button.TextProperty, new global::Xamarin.Forms.Binding("primaryCta.text",
				converter: (global::Xamarin.Forms.IValueConverter) GetStaticResource("LowerToUpper"),
				converterParameter: "u"));

			var content = new global::Xamarin.Forms.StackLayout() {
				HorizontalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
				Orientation = global::Xamarin.Forms.StackOrientation.Vertical,
				Spacing = 8,
				VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
				Children = {
					headline,
					secondaryHeadline,
					ctaButton,
				},
			};

			// With no row or column definitions, all three children share the single cell, and
			// later children are drawn over earlier ones: image, then overlay, then content.
			return new Xamarin.Forms.Grid() {
				Children = {
					image,
					overlay,
					content,
				},
				ColumnSpacing = 0,
				RowSpacing = 0,
			};
		}

		/// <summary>
		/// Page-level resources override application-level ones with the same key; a null page
		/// dictionary skips straight to the application lookup.
		/// </summary>
		object GetStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			// Uses the dictionary indexer, so a key missing at both levels is not turned into null
			// here.
			return Application.Current.Resources[key];
		}
	}
}
