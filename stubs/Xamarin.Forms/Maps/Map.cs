// Stand-in for Xamarin.Forms.Maps: Map (a view holding pins, one per ItemsSource item, and the region it shows) and Pin.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms.Maps
{
    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public class Pin : Element
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin));
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), PinType.Generic);

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public Position Position { get => (Position)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public PinType Type { get => (PinType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        /// <summary>The user taps the pin's marker (the host calls this); true if the handler hid the info window.</summary>
        public bool SendMarkerClick()
        {
            var args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }
    }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Map),
            propertyChanged: (b, o, n) => ((Map)b).BuildItemPins());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Map),
            propertyChanged: (b, o, n) => ((Map)b).BuildItemPins());

        readonly ObservableCollection<Pin> _pins = new ObservableCollection<Pin>();
        readonly List<Pin> _itemPins = new List<Pin>();
        INotifyCollectionChanged _watched;

        public Map()
        {
            // This handler makes each added pin a logical child, but it accepts a pin with a null
            // Label. The library's Map throws ArgumentException for such a pin.
            _pins.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                    foreach (var p in LogicalChildren.OfType<Pin>().ToList()) RemoveLogicalChild(p);
                foreach (Pin p in e.OldItems ?? new Pin[0]) RemoveLogicalChild(p);
                foreach (Pin p in e.NewItems ?? new Pin[0]) AddLogicalChild(p);
            };
        }

        public bool IsShowingUser { get => (bool)GetValue(IsShowingUserProperty); set => SetValue(IsShowingUserProperty, value); }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        /// <summary>The pins on the map: those added here and one per ItemsSource item (from ItemTemplate, the item as BindingContext).</summary>
        public IList<Pin> Pins => _pins;

        public MapSpan LastMoveToRegion { get; private set; }

        /// <summary>
        /// Only records the span, and nothing on screen moves. The library's Map also asks the
        /// platform renderer to move the map to it.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan) => LastMoveToRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));

        /// <summary>
        /// Any change to ItemsSource, ItemTemplate or the watched collection removes every item pin
        /// and builds new ones for all items, so even unchanged items get new Pin objects. The
        /// library's Map adds or removes only the pins of the items that changed.
        /// </summary>
        void BuildItemPins()
        {
            foreach (var p in _itemPins) _pins.Remove(p);
            _itemPins.Clear();
            if (_watched != null) _watched.CollectionChanged -= OnItemsChanged;
            _watched = ItemsSource as INotifyCollectionChanged;
            if (_watched != null) _watched.CollectionChanged += OnItemsChanged;
            if (ItemsSource == null || ItemTemplate == null) return;
            foreach (var item in ItemsSource.Cast<object>().ToList())
                if (DataTemplate.Resolve(ItemTemplate, item, this)?.CreateContent() is Pin pin)
                {
                    pin.BindingContext = item;
                    _itemPins.Add(pin);
                    _pins.Add(pin);
                }
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildItemPins();
    }
}
