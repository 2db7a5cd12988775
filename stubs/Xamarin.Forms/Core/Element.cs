// Stand-in for Xamarin.Forms: the element tree (Element, NavigableElement, VisualElement, View, Layout, Layout<T>).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface IGestureRecognizer { }

    public interface IResourcesProvider
    {
        bool IsResourcesCreated { get; }
        ResourceDictionary Resources { get; set; }
    }

    public abstract class Element : BindableObject
    {
        readonly List<Element> _logicalChildren = new List<Element>();
        Element _parent;

        public Element Parent
        {
            get => _parent;
            set
            {
                if (_parent == value) return;
                _parent = value;
                if (value != null) SetInheritedBindingContext(this, value.BindingContext);
                OnParentSet();
                OnPropertyChanged(nameof(Parent));
            }
        }

        /// <summary>
        /// A plain auto-property here, so setting it raises no PropertyChanging or PropertyChanged.
        /// Xamarin.Forms' Element.StyleId raises both when the value changes.
        /// </summary>
        public string StyleId { get; set; }

        public IReadOnlyList<Element> LogicalChildren => _logicalChildren;

        protected internal void AddLogicalChild(Element child) => InsertLogicalChild(_logicalChildren.Count, child);

        protected internal void InsertLogicalChild(int index, Element child)
        {
            if (child == null || _logicalChildren.Contains(child)) return;
            child.Parent?.RemoveLogicalChild(child);
            _logicalChildren.Insert(Math.Min(Math.Max(index, 0), _logicalChildren.Count), child);
            child.Parent = this;
        }

        protected internal void RemoveLogicalChild(Element child)
        {
            if (child == null || !_logicalChildren.Remove(child)) return;
            if (child.Parent == this) child.Parent = null;
        }

        protected virtual void OnParentSet() { }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in _logicalChildren.ToList()) SetInheritedBindingContext(child, BindingContext);
            base.OnBindingContextChanged();
        }

        /// <summary>The named element from the nearest name scope up the tree (the page's, or a template's).</summary>
        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var scope = NameScope.GetNameScope(e);
                if (scope != null) return scope.FindByName(name);
            }
            return null;
        }
    }

    public abstract class NavigableElement : Element
    {
        INavigation _navigation;

        public INavigation Navigation => _navigation ??= new NavigationProxy(this);
    }

    public class VisualElement : NavigableElement, IResourcesProvider
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty FlowDirectionProperty = BindableProperty.Create(nameof(FlowDirection), typeof(FlowDirection), typeof(VisualElement), FlowDirection.MatchParent);

        ResourceDictionary _resources;
        ObservableCollection<TriggerBase> _triggers;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }

        public bool IsResourcesCreated => _resources != null;
        public ResourceDictionary Resources { get => _resources ??= new ResourceDictionary(); set => _resources = value; }

        public IList<TriggerBase> Triggers
        {
            get
            {
                if (_triggers != null) return _triggers;
                _triggers = new ObservableCollection<TriggerBase>();
                _triggers.CollectionChanged += (s, e) =>
                {
                    foreach (TriggerBase t in e.OldItems ?? new TriggerBase[0]) t.DetachFrom(this);
                    foreach (TriggerBase t in e.NewItems ?? new TriggerBase[0]) t.AttachTo(this);
                };
                return _triggers;
            }
        }

        // Size and place, given by the host (no drawing): Layout(bounds) sets them and calls OnSizeAllocated.
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Width { get; private set; } = -1;
        public double Height { get; private set; } = -1;

        public void Layout(Rectangle bounds)
        {
            bool resized = bounds.Width != Width || bounds.Height != Height;
            X = bounds.X; Y = bounds.Y; Width = bounds.Width; Height = bounds.Height;
            if (resized)
            {
                OnSizeAllocated(Width, Height);
                OnPropertyChanged(nameof(Width)); OnPropertyChanged(nameof(Height));
            }
            LayoutChildren(X, Y, Width, Height);
        }

        protected virtual void OnSizeAllocated(double width, double height) { }

        /// <summary>Gives the children their bounds after this element got its own (pages pass their size on).</summary>
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }

        /// <summary>No keyboard or focus ring here: the element takes the focus at once.</summary>
        public bool Focus() => true;
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        readonly ObservableCollection<IGestureRecognizer> _gestures = new ObservableCollection<IGestureRecognizer>();

        public View()
        {
            // Gesture recognizers take the view as Parent (not as a logical child) and share its BindingContext.
            _gestures.CollectionChanged += (s, e) =>
            {
                foreach (var g in (e.OldItems ?? new object[0]).OfType<Element>()) if (g.Parent == this) g.Parent = null;
                foreach (var g in (e.NewItems ?? new object[0]).OfType<Element>()) g.Parent = this;
            };
        }

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers => _gestures;

        protected override void OnBindingContextChanged()
        {
            foreach (var g in _gestures.OfType<BindableObject>()) SetInheritedBindingContext(g, BindingContext);
            base.OnBindingContextChanged();
        }
    }

    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
    }

    /// <summary>A layout whose Children are its logical children, in order.</summary>
    public abstract class Layout<T> : Layout where T : View
    {
        readonly ObservableCollection<T> _children = new ObservableCollection<T>();

        protected Layout()
        {
            _children.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                    foreach (var c in LogicalChildren.ToList()) RemoveLogicalChild(c);
                // Removed children only leave the logical tree here. Xamarin.Forms' Layout<T> also
                // has a protected virtual OnRemoved(T view), which it calls for each removed view,
                // and this stub has no such hook.
                foreach (T c in e.OldItems ?? new T[0]) RemoveLogicalChild(c);
                int i = e.NewStartingIndex;
                foreach (T c in e.NewItems ?? new T[0]) { InsertLogicalChild(i < 0 ? LogicalChildren.Count : i++, c); OnAdded(c); }
            };
        }

        public IList<T> Children => _children;

        protected virtual void OnAdded(T view) { }
    }
}
