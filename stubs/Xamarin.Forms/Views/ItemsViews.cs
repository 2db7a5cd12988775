// Stand-in for Xamarin.Forms: ItemsView, StructuredItemsView, SelectableItemsView, GroupableItemsView, CollectionView,
// CarouselView. Setting ItemsSource (or a change in it) builds one view per item from ItemTemplate, the item as its BindingContext.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public abstract class ItemsView : View
    {
        internal readonly ItemsPresenter Presenter;
        protected ItemsView() { Presenter = new ItemsPresenter(this, () => Rebuild(), () => OnItemsRebuilt()); }

        static void Changed(BindableObject b, object o, object n) => ((ItemsView)b).Rebuild();
        static void TemplateChanged(BindableObject b, object o, object n) => ((ItemsView)b).Rebuild(true);

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView), null, propertyChanged: Changed);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView), null, propertyChanged: TemplateChanged);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ItemsView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ItemsView), ScrollBarVisibility.Default);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }

        /// <summary>Stand-in: the view built for each item, in source order (what a phone shows as the rows/cells).</summary>
        public IReadOnlyList<View> ItemViews => Presenter.ItemViews;
        /// <summary>Stand-in: the items shown, in the order of ItemViews (groups flattened).</summary>
        public IReadOnlyList<object> Items => Presenter.Items;

        public event EventHandler<ItemsViewScrolledEventArgs> Scrolled;

        /// <summary>
        /// The groupIndex, position and animate arguments are ignored and nothing actually scrolls;
        /// only OnScrollTo runs, raising Scrolled with default event arguments (no offsets). The
        /// library asks the platform to scroll and reports the real offsets.
        /// </summary>
        public void ScrollTo(int index, int groupIndex = -1, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true)
            => OnScrollTo(index);

        /// <summary>Scrolls to the item at index: raises Scrolled, as the platform's scroll does.</summary>
        protected virtual void OnScrollTo(int index)
        {
            if (index >= 0) Scrolled?.Invoke(this, new ItemsViewScrolledEventArgs());
        }

        internal int IndexOf(object item) { for (int i = 0; i < Items.Count; i++) if (Equals(Items[i], item)) return i; return -1; }

        /// <summary>
        /// Every item view is created at once on each rebuild. The library's CollectionView creates
        /// item views only as the platform brings them on screen.
        /// </summary>
        internal virtual void Rebuild(bool fresh = false) { Presenter.Build(ItemsSource, ItemTemplate, fresh: fresh); OnItemsRebuilt(); }
        internal virtual void OnItemsRebuilt() => LayoutChildren(X, Y, Width, Height);

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var layout = (this as StructuredItemsView)?.ItemsLayout ?? (this as CarouselView)?.ItemsLayout;
            Presenter.Layout(this, (layout as GridItemsLayout)?.Span ?? 1, (layout as ItemsLayout)?.Orientation == ItemsLayoutOrientation.Horizontal && !(layout is GridItemsLayout));
        }
    }

    public class StructuredItemsView : ItemsView
    {
        static void Changed(BindableObject b, object o, object n) => ((ItemsView)b).Rebuild();
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(StructuredItemsView), null, propertyChanged: Changed);
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(StructuredItemsView), null, propertyChanged: Changed);
        public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create(nameof(ItemsLayout), typeof(IItemsLayout), typeof(StructuredItemsView), null,
            propertyChanged: (b, o, n) => { if (n is BindableObject l) SetInheritedBindingContext(l, ((BindableObject)b).BindingContext); });
        public static readonly BindableProperty ItemSizingStrategyProperty = BindableProperty.Create(nameof(ItemSizingStrategy), typeof(ItemSizingStrategy), typeof(StructuredItemsView), ItemSizingStrategy.MeasureAllItems);

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public IItemsLayout ItemsLayout { get => (IItemsLayout)GetValue(ItemsLayoutProperty) ?? LinearItemsLayout.Vertical; set => SetValue(ItemsLayoutProperty, value); }
        public ItemSizingStrategy ItemSizingStrategy { get => (ItemSizingStrategy)GetValue(ItemSizingStrategyProperty); set => SetValue(ItemSizingStrategyProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (GetValue(ItemsLayoutProperty) is BindableObject l) SetInheritedBindingContext(l, BindingContext);
        }

        internal override void Rebuild(bool fresh = false)
        {
            var g = this as GroupableItemsView;
            Presenter.Build(ItemsSource, ItemTemplate, g?.IsGrouped ?? false, g?.GroupHeaderTemplate, g?.GroupFooterTemplate, Header, Footer, fresh);
            OnItemsRebuilt();
        }
    }

    public class SelectableItemsView : StructuredItemsView
    {
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SelectableItemsView), SelectionMode.None);
        /// <summary>
        /// Setting SelectedItem here raises no SelectionChanged event and runs no selection
        /// command. The library's SelectableItemsView does both on each change.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SelectableItemsView), null, BindingMode.TwoWay);

        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        /// <summary>Stand-in: a user's tap on an item (selects it unless SelectionMode is None). True if it was selected.</summary>
        public bool SelectItem(object item)
        {
            if (SelectionMode == SelectionMode.None) return false;
            SelectedItem = item;
            return true;
        }
    }

    public class GroupableItemsView : SelectableItemsView
    {
        static void Changed(BindableObject b, object o, object n) => ((ItemsView)b).Rebuild(true);
        public static readonly BindableProperty IsGroupedProperty = BindableProperty.Create(nameof(IsGrouped), typeof(bool), typeof(GroupableItemsView), false, propertyChanged: Changed);
        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(GroupableItemsView), null, propertyChanged: Changed);
        public static readonly BindableProperty GroupFooterTemplateProperty = BindableProperty.Create(nameof(GroupFooterTemplate), typeof(DataTemplate), typeof(GroupableItemsView), null, propertyChanged: Changed);

        public bool IsGrouped { get => (bool)GetValue(IsGroupedProperty); set => SetValue(IsGroupedProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public DataTemplate GroupFooterTemplate { get => (DataTemplate)GetValue(GroupFooterTemplateProperty); set => SetValue(GroupFooterTemplateProperty, value); }
    }

    public class CollectionView : GroupableItemsView { }

    public class CarouselView : ItemsView
    {
        /// <summary>
        /// A change of Position runs PositionChangedCommand but raises no PositionChanged event.
        /// The library's CarouselView also raises that event.
        /// </summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CarouselView)b).OnPositionChanged((int)o, (int)n));
        public static readonly BindableProperty CurrentItemProperty = BindableProperty.Create(nameof(CurrentItem), typeof(object), typeof(CarouselView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CarouselView)b).OnCurrentItemChanged(o, n));
        public static readonly BindableProperty PositionChangedCommandProperty = BindableProperty.Create(nameof(PositionChangedCommand), typeof(ICommand), typeof(CarouselView));
        public static readonly BindableProperty PositionChangedCommandParameterProperty = BindableProperty.Create(nameof(PositionChangedCommandParameter), typeof(object), typeof(CarouselView));
        public static readonly BindableProperty IsSwipeEnabledProperty = BindableProperty.Create(nameof(IsSwipeEnabled), typeof(bool), typeof(CarouselView), true);
        public static readonly BindableProperty PeekAreaInsetsProperty = BindableProperty.Create(nameof(PeekAreaInsets), typeof(Thickness), typeof(CarouselView), default(Thickness));
        /// <summary>
        /// Loop is only stored: SwipeTo and ScrollTo never wrap from the last item to the first. In
        /// the library, when Loop is true the carousel wraps around.
        /// </summary>
        public static readonly BindableProperty LoopProperty = BindableProperty.Create(nameof(Loop), typeof(bool), typeof(CarouselView), true);

        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public object CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
        public ICommand PositionChangedCommand { get => (ICommand)GetValue(PositionChangedCommandProperty); set => SetValue(PositionChangedCommandProperty, value); }
        public object PositionChangedCommandParameter { get => GetValue(PositionChangedCommandParameterProperty); set => SetValue(PositionChangedCommandParameterProperty, value); }
        public bool IsSwipeEnabled { get => (bool)GetValue(IsSwipeEnabledProperty); set => SetValue(IsSwipeEnabledProperty, value); }
        public Thickness PeekAreaInsets { get => (Thickness)GetValue(PeekAreaInsetsProperty); set => SetValue(PeekAreaInsetsProperty, value); }
        public bool Loop { get => (bool)GetValue(LoopProperty); set => SetValue(LoopProperty, value); }
        /// <summary>
        /// This is a plain property here, so it cannot be bound or styled, and setting it starts no
        /// layout pass itself; the next rebuild or layout call reads it. In the library ItemsLayout
        /// is a bindable property.
        /// </summary>
        public IItemsLayout ItemsLayout { get; set; } = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);

        public event EventHandler<CurrentItemChangedEventArgs> CurrentItemChanged;

        /// <summary>Stand-in: a user's swipe to the item at position (ignored when IsSwipeEnabled is false).</summary>
        public void SwipeTo(int position) { if (IsSwipeEnabled) Position = position; }

        bool _syncing;
        void OnPositionChanged(int oldValue, int newValue)
        {
            if (!_syncing && newValue >= 0 && newValue < Items.Count) { _syncing = true; CurrentItem = Items[newValue]; _syncing = false; }
            Execute(PositionChangedCommand, PositionChangedCommandParameter);
        }

        void OnCurrentItemChanged(object oldValue, object newValue)
        {
            int i = IndexOf(newValue);
            if (!_syncing && i >= 0) { _syncing = true; Position = i; _syncing = false; }
            CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(newValue));
        }

        static void Execute(ICommand command, object parameter) { if (command != null && command.CanExecute(parameter)) command.Execute(parameter); }

        protected override void OnScrollTo(int index)
        {
            if (index >= 0 && index < Items.Count) Position = index;
            base.OnScrollTo(index);
        }

        internal override void OnItemsRebuilt()
        {
            base.OnItemsRebuilt();
            if (Items.Count == 0) return;
            if (CurrentItem == null || IndexOf(CurrentItem) < 0) { _syncing = true; CurrentItem = Items[Math.Max(0, Math.Min(Position, Items.Count - 1))]; _syncing = false; }
            int i = IndexOf(CurrentItem);
            if (i != Position) { _syncing = true; Position = i; _syncing = false; }
        }
    }
}
