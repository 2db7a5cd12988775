using DorraLio.CustomControl;
using DorraLio.Helpers;
using DorraLio.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace DorraLio.Views
{
    public partial class LocationPage : ContentPage
    {
        public LocationPage()
        {
            InitializeComponent();
            if (UIHelper.GetDeviceType() == "iOS" && UIHelper.IsiPhoneX())
            {
                bgiOSSafeAreaTop.Padding = new Thickness(0, UIHelper.GetiOSTopBarHeight() - 10, 0, 0);
            }
            TabsCarousel.ItemTemplate = LoadDataTemplate();
            yardMap.ItemTemplate = LoadPinTemplate();
        }
        public DataTemplate LoadDataTemplate()
        {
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
                bottomLine.SetBinding(VisualElement.HeightRequestProperty, "BottomLineHeight");
                bottomLine.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
                gridTabStrip.Children.Add(bottomLine);
                return gridTabStrip;
            });
        }
        public DataTemplate LoadPinTemplate()
        {
            return new DataTemplate(() =>
            {
                Pin pin = new Pin();
                pin.SetBinding(Pin.LabelProperty, "LocationTitle");
                pin.MarkerClicked += Pin_MarkerClicked;
                pin.SetBinding(Pin.PositionProperty, "MarkerPosition");
                pin.Type = PinType.Place;
                return pin;
            });
        }
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
        private void Pin_MarkerClicked(object sender, PinClickedEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var camera = new MapSpan(new Position(e.Pin.Position.Latitude, e.Pin.Position.Longitude), 30, 30);
                    yardMap.MoveToRegion(camera);
                    

                    if (!string.IsNullOrWhiteSpace(e.Pin.Label))
                    {
                        ((LocationPageViewModel)BindingContext).BottomSheetControl.PinClickCommand.Execute(e.Pin);
                    }
                });
            }
            catch (Exception ex)
            {

            }
        }
    }
}
