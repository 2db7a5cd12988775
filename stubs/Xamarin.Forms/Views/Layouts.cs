// Stand-in for Xamarin.Forms: ContentView, Frame, ScrollView, StackLayout, Grid (with its definitions and attached
// properties) and FlexLayout. Children are logical children; a rough layout pass hands sizes down (no drawing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    static class Place
    {
        /// <summary>Gives a child its bounds inside the cell (x, y, w, h): less its margin, at its requested size if any.</summary>
        public static void In(VisualElement child, double x, double y, double w, double h)
        {
            if (child == null) return;
            var m = child is View v ? v.Margin : default(Thickness);
            // A child is never sized or aligned by its HorizontalOptions or VerticalOptions here:
            // without a size request it fills the cell less its margin. Xamarin.Forms instead
            // sizes a non-Fill child to its measured size and aligns it within the cell.
            double cw = child.WidthRequest >= 0 ? child.WidthRequest : Math.Max(0, w - m.HorizontalThickness);
            double ch = child.HeightRequest >= 0 ? child.HeightRequest : Math.Max(0, h - m.VerticalThickness);
            child.Layout(new Rectangle(x + m.Left, y + m.Top, cw, ch));
        }

        public static double Inner(double size, double a, double b) => Math.Max(0, size - a - b);
    }

    [ContentProperty(nameof(Content))]
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
            propertyChanged: (b, o, n) =>
            {
                var cv = (ContentView)b;
                cv.RemoveLogicalChild((View)o);
                cv.AddLogicalChild((View)n);
                if (cv.Width >= 0) cv.LayoutChildren(cv.X, cv.Y, cv.Width, cv.Height);
            });

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var p = Padding;
            Place.In(Content, p.Left, p.Top, Place.Inner(width, p.Left, p.Right), Place.Inner(height, p.Top, p.Bottom));
        }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1.0f);

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    [ContentProperty(nameof(Content))]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);

        View _content;
        public View Content
        {
            get => _content;
            set
            {
                if (_content == value) return;
                RemoveLogicalChild(_content);
                _content = value;
                AddLogicalChild(value);
                OnPropertyChanged();
            }
        }

        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }

        /// <summary>Nothing is drawn, so there is nothing to move (parameter names as the app calls it).</summary>
        public Task ScrollToAsync(double currentX, double currentY, bool animated) => Task.CompletedTask;

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var p = Padding;
            Place.In(Content, p.Left, p.Top, Place.Inner(width, p.Left, p.Right), Place.Inner(height, p.Top, p.Bottom));
        }
    }

    [ContentProperty(nameof(Children))]
    public class StackLayout : Layout<View>
    {
        protected override void OnAdded(View view) { if (Width >= 0) LayoutChildren(X, Y, Width, Height); }

        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var p = Padding;
            double w = Place.Inner(width, p.Left, p.Right), h = Place.Inner(height, p.Top, p.Bottom), at = 0;
            foreach (var child in Children.Where(c => c.IsVisible))
            {
                // A child without a HeightRequest is handed the full inner height, so the next
                // child starts a whole panel height further down. Xamarin.Forms instead measures
                // each child and stacks the children at their measured heights.
                if (Orientation == StackOrientation.Vertical) { Place.In(child, p.Left, p.Top + at, w, h); at += child.Height + child.Margin.VerticalThickness + Spacing; }
                else { Place.In(child, p.Left + at, p.Top, child.WidthRequest >= 0 ? child.WidthRequest : w, h); at += child.Width + child.Margin.HorizontalThickness + Spacing; }
            }
        }
    }

    [ContentProperty(nameof(Children))]
    public class Grid : Layout<View>
    {
        protected override void OnAdded(View view) { if (Width >= 0) LayoutChildren(X, Y, Width, Height); }

        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0, validateValue: (b, v) => (int)v >= 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0, validateValue: (b, v) => (int)v >= 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1, validateValue: (b, v) => (int)v >= 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1, validateValue: (b, v) => (int)v >= 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null,
            defaultValueCreator: b => new RowDefinitionCollection());
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null,
            defaultValueCreator: b => new ColumnDefinitionCollection());

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
        public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);

        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }
        public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }
        public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }

        GridList _children;
        public new IGridList<View> Children => _children ??= new GridList(base.Children);

        /// <summary>
        /// Only Add(view, left, top) is offered here. The Xamarin.Forms list also has Add with
        /// right and bottom bounds, plus AddHorizontal and AddVertical.
        /// </summary>
        public interface IGridList<T> : IList<T> where T : View
        {
            void Add(View view, int left, int top);
        }

        sealed class GridList : Collection<View>, IGridList<View>
        {
            public GridList(IList<View> inner) : base(inner) { }
            public void Add(View view, int left, int top) { SetColumn(view, left); SetRow(view, top); Add(view); }
        }

        // Sizes of the tracks: absolute as given, star shares of the rest; auto and absent tracks count as one star.
        static double[] Tracks<T>(IList<T> defs, Func<T, GridLength> len, int needed, double total, double spacing)
        {
            int n = Math.Max(Math.Max(defs.Count, needed), 1);
            var sizes = new double[n];
            double rest = Math.Max(0, total - spacing * (n - 1)), stars = 0;
            for (int i = 0; i < n; i++)
            {
                var g = i < defs.Count ? len(defs[i]) : GridLength.Star;
                if (g.IsAbsolute) { sizes[i] = g.Value; rest -= g.Value; } else stars += g.IsStar ? g.Value : 1;
            }
            for (int i = 0; i < n; i++)
            {
                var g = i < defs.Count ? len(defs[i]) : GridLength.Star;
                if (!g.IsAbsolute) sizes[i] = stars > 0 ? Math.Max(0, rest) * (g.IsStar ? g.Value : 1) / stars : 0;
            }
            return sizes;
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var p = Padding;
            var kids = Children.Where(c => c.IsVisible).ToList();
            var cols = Tracks(ColumnDefinitions, d => d.Width, kids.Select(k => GetColumn(k) + GetColumnSpan(k)).DefaultIfEmpty(1).Max(), Place.Inner(width, p.Left, p.Right), ColumnSpacing);
            var rows = Tracks(RowDefinitions, d => d.Height, kids.Select(k => GetRow(k) + GetRowSpan(k)).DefaultIfEmpty(1).Max(), Place.Inner(height, p.Top, p.Bottom), RowSpacing);
            double Start(double[] t, int i, double s) => t.Take(i).Sum() + s * i;
            double Span(double[] t, int i, int n, double s) => t.Skip(i).Take(n).Sum() + s * Math.Max(0, Math.Min(n, t.Length - i) - 1);
            foreach (var k in kids)
            {
                int c = Math.Min(GetColumn(k), cols.Length - 1), r = Math.Min(GetRow(k), rows.Length - 1);
                Place.In(k, p.Left + Start(cols, c, ColumnSpacing), p.Top + Start(rows, r, RowSpacing),
                    Span(cols, c, GetColumnSpan(k), ColumnSpacing), Span(rows, r, GetRowSpan(k), RowSpacing));
            }
        }
    }

    public sealed class RowDefinitionCollection : ObservableCollection<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : ObservableCollection<ColumnDefinition> { }

    public sealed class RowDefinition : BindableObject
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
    }

    public sealed class ColumnDefinition : BindableObject
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }

    [ContentProperty(nameof(Children))]
    public class FlexLayout : Layout<View>
    {
        protected override void OnAdded(View view) { if (Width >= 0) LayoutChildren(X, Y, Width, Height); }

        public static readonly BindableProperty DirectionProperty = BindableProperty.Create(nameof(Direction), typeof(FlexDirection), typeof(FlexLayout), FlexDirection.Row);
        public static readonly BindableProperty WrapProperty = BindableProperty.Create(nameof(Wrap), typeof(FlexWrap), typeof(FlexLayout), FlexWrap.NoWrap);
        public static readonly BindableProperty JustifyContentProperty = BindableProperty.Create(nameof(JustifyContent), typeof(FlexJustify), typeof(FlexLayout), FlexJustify.Start);
        public static readonly BindableProperty AlignItemsProperty = BindableProperty.Create(nameof(AlignItems), typeof(FlexAlignItems), typeof(FlexLayout), FlexAlignItems.Stretch);

        public FlexDirection Direction { get => (FlexDirection)GetValue(DirectionProperty); set => SetValue(DirectionProperty, value); }
        public FlexWrap Wrap { get => (FlexWrap)GetValue(WrapProperty); set => SetValue(WrapProperty, value); }
        public FlexJustify JustifyContent { get => (FlexJustify)GetValue(JustifyContentProperty); set => SetValue(JustifyContentProperty, value); }
        public FlexAlignItems AlignItems { get => (FlexAlignItems)GetValue(AlignItemsProperty); set => SetValue(AlignItemsProperty, value); }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var p = Padding;
            double w = Place.Inner(width, p.Left, p.Right), h = Place.Inner(height, p.Top, p.Bottom);
            // Direction, Wrap, JustifyContent and AlignItems have no effect here: every child,
            // hidden ones included, is laid over the whole inner area. Xamarin.Forms arranges the
            // children along flex lines by these properties.
            foreach (var child in Children) Place.In(child, p.Left, p.Top, w, h);
        }
    }
}
