/*
 * Builds a location page entirely in code: a header with a search bar, cancel button and map/list
 * toggle, a horizontal strip of state tabs, and a map area that also holds a selected-location
 * card, a list and an empty-search message. Nearly every value is bound to a LocationViewModel,
 * which is created after the layout and receives the map built there. OnAppearing applies iOS
 * safe-area insets and asks the view model for location details whenever it is not yet
 * initialized. Event handlers pass pin clicks and search text to the view model and switch the
 * cancel button and current-location icon, logging any exception instead of rethrowing.
 */
using DorraLio.Common;
using DorraLio.CustomControl;
using DorraLio.DependencyInterface;
using DorraLio.Models;
using DorraLio.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DorraLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationPage : ContentPage
    {
        /// <summary>
        /// Shared by the constructor, OnAppearing and every event handler; all of them reach the
        /// view model through this field.
        /// </summary>
        private LocationViewModel currentContext;
        private StackLayout bgiOSSafeAreaTop;
        private SearchBar scrLocationSearch;
        private Image imgCurLocSearch;
        private Button btnCancel;
        private CollectionView TabsCarousel;
        /// <summary>
        /// Assigned only inside InitializeComponent and then handed to the view model's
        /// constructor.
        /// </summary>
        private CustomMap yardMap;
        public LocationPage()
        {
            try
            {
                Constant.Product_Page = "false";
                InitializeComponent();
                // Must follow InitializeComponent, because yardMap is still null until the layout
                // has been built.
                currentContext = new LocationViewModel(Navigation, yardMap);
                // Set once every binding has been declared, so all the paths in
                // InitializeComponent resolve against this view model.
                BindingContext = currentContext;
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        /// <summary>
        /// Because the method is async void, the try block is what catches failures from the
        /// awaited load.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                Constant.Product_Page = "false";
                base.OnAppearing();
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // The black spacer built in InitializeComponent is visible only on iOS, so
                    // only iOS resizes it to the top inset and pads the bottom.
                    bgiOSSafeAreaTop.HeightRequest = HomePage.safeAreaInset.Top;
                    Padding = new Thickness(0, 0, 0, HomePage.safeAreaInset.Bottom);
                }
                // Repeats the load on each appearance until the view model reports it is
                // initialized.
                if (!currentContext.IsInitialized)
                {
                    await currentContext.getLocationDetails();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void Pin_MarkerClicked(object sender, PinClickedEventArgs e)
        {
            try
            {
                // Suppresses the map's built-in info window; the pin's YardMarkerModel binding
                // context goes to the view model instead.
                e.HideInfoWindow = true;
                currentContext.MarkerSelected((sender as Pin).BindingContext as YardMarkerModel);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            try
            {
                // Hidden on submit even though text remains, until the text changes again.
                btnCancel.IsVisible = false;
                DependencyService.Get<IPlatformAPIs>().HideKeyboard();
                currentContext.SearchYardLocations(scrLocationSearch.Text);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void scrLocationSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Whitespace counts as empty for the icon but not for the cancel button: with text
                // "  ", both the location icon and CANCEL are visible.
                if (string.IsNullOrWhiteSpace(e.NewTextValue))
                {
                    imgCurLocSearch.IsVisible = true;
                }
                else
                {
                    imgCurLocSearch.IsVisible = false;
                }
                btnCancel.IsVisible = !string.IsNullOrEmpty(e.NewTextValue);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Clearing the text raises TextChanged, which shows the location icon again and
                // hides the cancel button.
                scrLocationSearch.Text = string.Empty;
                DependencyService.Get<IPlatformAPIs>().HideKeyboard();
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
        }        

        /// <summary>
        /// Views are created in code. The map, card, list and empty label share one grid cell;
        /// later children draw over earlier ones. The map is shown when IsListView is false, the
        /// list when it is true.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            bgiOSSafeAreaTop = new StackLayout
            {
                BackgroundColor = Color.Black,
                HeightRequest = 15,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = Device.RuntimePlatform == Device.iOS
            };

            scrLocationSearch = new SearchBar
            {
                BackgroundColor = Color.White,
                CancelButtonColor = GetResource<Color>("az_black_text_color"),
                FontFamily = GetResource<string>("Arial-Regular"),
                FontSize = 15,
                Placeholder = "Address, City, or Zip",
                PlaceholderColor = GetResource<Color>("az_search_plchldr_color"),
                TextColor = GetResource<Color>("az_black_text_color"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(scrLocationSearch, 0);
            scrLocationSearch.SearchButtonPressed += SearchBar_SearchButtonPressed;
            scrLocationSearch.SetBinding(SearchBar.TextProperty, "SearchText");
            scrLocationSearch.TextChanged += scrLocationSearch_TextChanged;

            var currentLocationTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            currentLocationTap.SetBinding(TapGestureRecognizer.CommandProperty, "CurrentLocationCommand");

            imgCurLocSearch = new Image
            {
                Margin = new Thickness(0, 0, 8, 0),
                Aspect = Aspect.AspectFit,
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20,
                Source = new FontImageSource
                {
                    FontFamily = GetResource<string>("Font-Awesome-5-Pro-Regular"),
                    Glyph = "\uF124",
                    Size = 14,
                    Color = Color.FromHex("#999999")
                }
            };
            Grid.SetColumn(imgCurLocSearch, 1);
            imgCurLocSearch.GestureRecognizers.Add(currentLocationTap);

            var searchGrid = new Grid
            {
                BackgroundColor = Color.White,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children = { scrLocationSearch, imgCurLocSearch }
            };

            var searchFrame = new Frame
            {
                Margin = new Thickness(8, 0, 0, 0),
                Padding = new Thickness(0),
                BackgroundColor = Color.White,
                CornerRadius = 10,
                HasShadow = false,
                HeightRequest = 30,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = searchGrid
            };
            Grid.SetRow(searchFrame, 0);
            Grid.SetColumn(searchFrame, 0);

            btnCancel = new Button
            {
                Padding = new Thickness(9),
                BackgroundColor = Color.Transparent,
                FontFamily = GetResource<string>("Montserrat-Regular"),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                IsVisible = false,
                Text = "CANCEL",
                TextColor = Color.FromHex("#8A8A8F"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(btnCancel, 0);
            Grid.SetColumn(btnCancel, 1);
            btnCancel.Clicked += btnCancel_Clicked;

            var listToggleIcon = new Label
            {
                FontFamily = GetResource<string>("Font-Awesome-5-Pro-Regular"),
                FontSize = 13,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Triggers =
                {
                    CreateListViewTrigger("True", "\uF279"),
                    CreateListViewTrigger("False", "\uF03A")
                }
            };
            Grid.SetColumn(listToggleIcon, 0);

            var listToggleTextTap = new TapGestureRecognizer();
            listToggleTextTap.SetBinding(TapGestureRecognizer.CommandProperty, "ListToggleCommand");

            var listToggleText = new Label
            {
                FontFamily = GetResource<string>("Montserrat-Regular"),
                FontSize = 14,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                MinimumWidthRequest = 80,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Triggers =
                {
                    CreateListViewTrigger("True", "MAP"),
                    CreateListViewTrigger("False", "LIST")
                }
            };
            Grid.SetColumn(listToggleText, 1);
            listToggleText.GestureRecognizers.Add(listToggleTextTap);

            var listToggleTap = new TapGestureRecognizer();
            listToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, "ListToggleCommand");

            var listToggleGrid = new Grid
            {
                Padding = new Thickness(24, 0, 16, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 16 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { listToggleIcon, listToggleText }
            };
            Grid.SetRow(listToggleGrid, 0);
            Grid.SetColumn(listToggleGrid, 2);
            listToggleGrid.GestureRecognizers.Add(listToggleTap);

            var headerGrid = new Grid
            {
                BackgroundColor = Color.Black,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition { Height = 54 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = 100 }
                },
                Children = { searchFrame, btnCancel, listToggleGrid }
            };

            var yardStateTemplate = new YardStateTemplate { root = this };
            TabsCarousel = new CollectionView
            {
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.Start,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Header = new StackLayout { HeightRequest = 1, WidthRequest = 16 },
                Footer = new StackLayout { WidthRequest = 16 },
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Horizontal)
                {
                    HorizontalItemSpacing = 10,
                    VerticalItemSpacing = 0
                },
                ItemTemplate = yardStateTemplate.LoadDataTemplate()
            };
            TabsCarousel.SetBinding(ItemsView.ItemsSourceProperty, "YardStates");

            var tabsGrid = new Grid
            {
                BackgroundColor = GetResource<Color>("az_avaliable_bg_color"),
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition { Height = 40 }
                },
                Children =
                {
                    new BoxView
                    {
                        BackgroundColor = GetResource<Color>("az_border_color"),
                        HeightRequest = 0.4,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.End
                    },
                    TabsCarousel
                }
            };

            var mapPinTemplate = new MapPinTemplate { root = this };
            yardMap = new CustomMap
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsShowingUser = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = mapPinTemplate.LoadDataTemplate()
            };
            yardMap.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListView", converter: GetResource<IValueConverter>("BooleanInverter")));
            yardMap.SetBinding(Map.ItemsSourceProperty, "YardLocations");
            yardMap.SetBinding(CustomMap.MapPositionProperty, "MapCenter");
            yardMap.SetBinding(CustomSearchMap.SearchLocationProperty, "SearchLocation");

            var locationImage = new FFImageLoading.Forms.CachedImage
            {
                Margin = new Thickness(10, 10, 0, 10),
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromDays(14),
                DownsampleToViewSize = true,
                ErrorPlaceholder = ImageSource.FromFile("dorralio_app_icon"),
                HeightRequest = 54,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LoadingPlaceholder = ImageSource.FromFile("dorralio_app_icon"),
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 54
            };
            locationImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "SelectedMarkerLocation.LocationImage");
            Grid.SetRow(locationImage, 0);
            Grid.SetColumn(locationImage, 0);

            var titleLabel = new Label
            {
                FontFamily = GetResource<string>("Montserrat-SemiBold"),
                FontSize = 13,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = GetResource<Color>("az_black_text_color")
            };
            titleLabel.SetBinding(Label.TextProperty, "SelectedMarkerLocation.LocationTitle");

            var addressLabel = new Label
            {
                FontFamily = GetResource<string>("Arial-Regular"),
                FontSize = 13,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = GetResource<Color>("az_black_text_color")
            };
            addressLabel.SetBinding(Label.TextProperty, "SelectedMarkerLocation.LocationFullAddress");

            var distanceSpan = new Span
            {
                FontFamily = GetResource<string>("Arial-Regular"),
                FontSize = 12,
                TextColor = GetResource<Color>("az_black_text_color")
            };
            distanceSpan.SetBinding(Span.TextProperty, new Binding("SelectedMarkerLocation.DistanceFromLocation", stringFormat: "{0:0.00} mi away"));

            var distanceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        distanceSpan,
                        new Span
                        {
                            FontFamily = GetResource<string>("Arial-Regular"),
                            FontSize = 12,
                            Text = " | ",
                            TextColor = GetResource<Color>("az_search_plchldr_color")
                        }
                    }
                }
            };
            distanceLabel.SetBinding(VisualElement.IsVisibleProperty, "SelectedMarkerLocation.ShowDistanceFromLocation");

            var contactTap = new TapGestureRecognizer();
            contactTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectedMarkerLocation.ContactNoTapped");
            contactTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "SelectedMarkerLocation.LocationContact");

            var contactSpan = new Span
            {
                FontFamily = GetResource<string>("Arial-Bold"),
                FontSize = 12,
                TextColor = GetResource<Color>("dorralio_blue")
            };
            contactSpan.SetBinding(Span.TextProperty, "SelectedMarkerLocation.LocationContact");
            contactSpan.GestureRecognizers.Add(contactTap);

            var contactLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FormattedText = new FormattedString
                {
                    Spans = { contactSpan }
                }
            };

            var locationDetails = new StackLayout
            {
                Margin = new Thickness(0, 10),
                Spacing = 1,
                Children =
                {
                    titleLabel,
                    addressLabel,
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 0,
                        Children = { distanceLabel, contactLabel }
                    }
                }
            };
            Grid.SetRow(locationDetails, 0);
            Grid.SetColumn(locationDetails, 1);

            var chevronLabel = new Label
            {
                Margin = new Thickness(0, 0, 16, 0),
                FontFamily = GetResource<string>("Font-Awesome-5-Pro-Regular"),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Text = "\uF054",
                TextColor = GetResource<Color>("az_right_chevron_color"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(chevronLabel, 2);

            var selectedLocationBorder = new BoxView
            {
                BackgroundColor = GetResource<Color>("az_border_color"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(selectedLocationBorder, 1);
            Grid.SetColumn(selectedLocationBorder, 0);
            Grid.SetColumnSpan(selectedLocationBorder, 3);

            var selectedLocationTap = new TapGestureRecognizer();
            selectedLocationTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectedMarkerLocation.LocationTapped");
            selectedLocationTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "SelectedMarkerLocation.LocationID");

            var selectedLocationGrid = new Grid
            {
                BackgroundColor = Color.White,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.EndAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 1 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 76 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 34 }
                },
                Children = { locationImage, locationDetails, chevronLabel, selectedLocationBorder }
            };
            selectedLocationGrid.SetBinding(VisualElement.IsVisibleProperty, "DisplaySelectedLocation");
            selectedLocationGrid.GestureRecognizers.Add(selectedLocationTap);

            var yardListTemplate = new YardListTemplate { root = this };
            var locationList = new ListView
            {
                BackgroundColor = Color.White,
                HasUnevenRows = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemTemplate = new DataTemplate(yardListTemplate.LoadDataTemplate)
            };
            locationList.SetBinding(VisualElement.IsVisibleProperty, "IsListView");
            locationList.SetBinding(ListView.ItemsSourceProperty, "YardLocations");

            var emptySearchLabel = new Label
            {
                Margin = new Thickness(0, 150, 0, 0),
                FontFamily = GetResource<string>("Montserrat-Regular"),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = GetResource<Color>("az_black_text_color"),
                VerticalOptions = LayoutOptions.Start
            };
            emptySearchLabel.SetBinding(VisualElement.IsVisibleProperty, "IsEmptySearch");
            emptySearchLabel.SetBinding(Label.TextProperty, "EmptySearchText");

            var mapGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star }
                },
                Children = { yardMap, selectedLocationGrid, locationList, emptySearchLabel }
            };

            Content = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        Spacing = 0,
                        Children = { bgiOSSafeAreaTop, headerGrid, tabsGrid, mapGrid }
                    }
                }
            };
        }

        private static DataTrigger CreateListViewTrigger(string value, string text)
        {
            // Swaps a label's text on IsListView, e.g. when it is true the toggle reads "MAP",
            // when false "LIST".
            return new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsListView"),
                Value = value,
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = text }
                }
            };
        }

        private static T GetResource<T>(string key)
        {
            // Reads application-level resources; a key that is absent from the dictionary throws.
            object value = Application.Current.Resources[key];
            // An OnPlatform<T> resource converts implicitly to the value for the running platform;
            // any other resource is cast directly.
            return value is OnPlatform<T> platformValue ? platformValue : (T)value;
        }

        /// <summary>
        /// The state tab of the layout's TabsCarousel.
        /// </summary>
        private sealed class YardStateTemplate
        {
            /// <summary>
            /// Set by InitializeComponent before LoadDataTemplate is called; resource lookups
            /// depend on it.
            /// </summary>
            internal LocationPage root;

            private object FindResource(string key) => root.FindResource(key);

        public DataTemplate LoadDataTemplate()
        {
            // The factory runs once per state item, so every binding below reads that item's
            // properties.
            return new DataTemplate(() =>
            {
                Grid gridTabStrip = new Grid();
                TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "StateTapped");
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "StateCode");
                gridTabStrip.GestureRecognizers.Add(tapGesture);

                Label lblStateName = new Label
                {
                    FontFamily = (string)FindResource("Montserrat-SemiBold"),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                lblStateName.SetBinding(Label.TextProperty, "StateName");
                // Selected tabs use the blue resource color and unselected tabs the black text
                // color.
                lblStateName.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True",
                    Setters =
                    {
                        new Setter { Property = Label.TextColorProperty, Value = FindResource("dorralio_blue") }
                    }
                });
                lblStateName.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "False",
                    Setters =
                    {
                        new Setter { Property = Label.TextColorProperty, Value = FindResource("az_black_text_color") }
                    }
                });

                gridTabStrip.Children.Add(new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                                {
                                    lblStateName
                                }
                });

                BoxView bottomLine = new BoxView
                {
                    BackgroundColor = (Color)FindResource("dorralio_blue"),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                // The underline takes its height from the item and appears only while the item is
                // selected.
                bottomLine.SetBinding(VisualElement.HeightRequestProperty, "BottomLineHeight");
                bottomLine.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
                gridTabStrip.Children.Add(bottomLine);
                return gridTabStrip;
            });
        }
        }

        /// <summary>
        /// The showroom pin of the layout's yardMap.
        /// </summary>
        private sealed class MapPinTemplate
        {
            internal LocationPage root;

        public DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                Pin pin = new Pin();
                pin.SetBinding(Pin.LabelProperty, "LocationTitle");
                // Each generated pin routes clicks to the page's handler, which needs root to be
                // set beforehand.
                pin.MarkerClicked += root.Pin_MarkerClicked;
                pin.SetBinding(Pin.PositionProperty, "MarkerPosition");
                // Every pin is a Place pin, and its label and position come from the bound marker.
                pin.Type = PinType.Place;
                return pin;
            });
        }
        }
    }
}
