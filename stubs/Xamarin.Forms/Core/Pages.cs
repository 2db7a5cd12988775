// Stand-in for Xamarin.Forms: pages (Page, ContentPage, NavigationPage, MultiPage<T>, TabbedPage) with appearing/disappearing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness),
            propertyChanged: (b, o, n) => ((Page)b).Relayout());

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }

        /// <summary>True between SendAppearing and SendDisappearing: the page is on screen.</summary>
        public bool HasAppeared { get; private set; }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        /// <summary>
        /// Always false here; in Xamarin.Forms the base Page instead pops itself off the modal
        /// stack when its parent is the Application and it is not the main page, and then reports
        /// the back press as handled.
        /// </summary>
        protected virtual bool OnBackButtonPressed() => false;

        /// <summary>The pages shown inside this one (the current page of a NavigationPage or TabbedPage).</summary>
        internal virtual IEnumerable<Page> VisibleChildren => Enumerable.Empty<Page>();

        public void SendAppearing()
        {
            if (HasAppeared) return;
            HasAppeared = true;
            OnAppearing();
            foreach (var p in VisibleChildren.ToList()) p.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!HasAppeared) return;
            foreach (var p in VisibleChildren.ToList()) p.SendDisappearing();
            HasAppeared = false;
            OnDisappearing();
        }

        /// <summary>The phone's back button: true if the page (or the one shown in it) handled it.</summary>
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public Task DisplayAlert(string title, string message, string cancel) => HostBridge.Ask(title, message, new[] { cancel });

        /// <summary>
        /// The alert goes to HostBridge.Ask instead of a native dialog, and the press counts as
        /// accept by comparing the returned text, so identical accept and cancel texts always give
        /// true, where Xamarin.Forms would tell the two buttons apart.
        /// </summary>
        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => await HostBridge.Ask(title, message, new[] { accept, cancel }) == accept;

        /// <summary>
        /// A fresh configuration is made on each call and is given nothing that ties it to this
        /// page, whereas Xamarin.Forms keeps one per platform in the element's registry so that
        /// platform-specific settings take effect.
        /// </summary>
        public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform => new PlatformElementConfiguration<T, Page>();

        internal void Relayout() { if (Width >= 0) LayoutChildren(X, Y, Width, Height); }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var p = Padding;
            var inner = new Rectangle(p.Left, p.Top, Math.Max(0, width - p.HorizontalThickness), Math.Max(0, height - p.VerticalThickness));
            foreach (var child in LogicalChildren.OfType<VisualElement>()) child.Layout(inner);
        }
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage),
            propertyChanged: (b, o, n) =>
            {
                var page = (ContentPage)b;
                page.RemoveLogicalChild((View)o);
                page.AddLogicalChild((View)n);
                page.Relayout();
            });

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);

        readonly List<Page> _stack = new List<Page>();

        public NavigationPage(Page root) { Push(root); }

        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);

        public Page CurrentPage => _stack.LastOrDefault();
        public IReadOnlyList<Page> Stack => _stack;

        internal override IEnumerable<Page> VisibleChildren => _stack.Count > 0 ? new[] { CurrentPage } : Enumerable.Empty<Page>();

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var p in _stack) p.Layout(new Rectangle(0, 0, width, height));
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage?.SendBackButtonPressed() == true) return true;
            if (_stack.Count <= 1) return false;
            Pop();
            return true;
        }

        internal void Push(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (_stack.Contains(page)) throw new InvalidOperationException("Page must not already be in the navigation stack");
            var previous = CurrentPage;
            if (HasAppeared) previous?.SendDisappearing();
            _stack.Add(page);
            AddLogicalChild(page);
            if (Width >= 0) page.Layout(new Rectangle(0, 0, Width, Height));
            OnPropertyChanged(nameof(CurrentPage));
            if (HasAppeared) page.SendAppearing();
        }

        internal Page Pop()
        {
            if (_stack.Count <= 1) return null;
            var page = CurrentPage;
            if (HasAppeared) page.SendDisappearing();
            _stack.RemoveAt(_stack.Count - 1);
            RemoveLogicalChild(page);
            OnPropertyChanged(nameof(CurrentPage));
            if (HasAppeared) CurrentPage.SendAppearing();
            return page;
        }

        internal void PopToRoot()
        {
            if (_stack.Count <= 1) return;
            var top = CurrentPage;
            if (HasAppeared) top.SendDisappearing();
            foreach (var p in _stack.Skip(1).ToList()) { _stack.Remove(p); RemoveLogicalChild(p); }
            OnPropertyChanged(nameof(CurrentPage));
            if (HasAppeared) CurrentPage.SendAppearing();
        }
    }

    [ContentProperty(nameof(Children))]
    public abstract class MultiPage<T> : Page where T : Page
    {
        readonly ObservableCollection<T> _children = new ObservableCollection<T>();
        T _current;

        protected MultiPage()
        {
            _children.CollectionChanged += (s, e) =>
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                    foreach (var p in LogicalChildren.ToList()) RemoveLogicalChild(p);
                foreach (T p in e.OldItems ?? new T[0]) RemoveLogicalChild(p);
                int i = e.NewStartingIndex;
                foreach (T p in e.NewItems ?? new T[0])
                {
                    InsertLogicalChild(i < 0 ? LogicalChildren.Count : i++, p);
                    if (Width >= 0) p.Layout(new Rectangle(0, 0, Width, Height));
                }
                if (_current != null && !_children.Contains(_current))
                    CurrentPage = e.NewItems?.Count > 0 && e.OldItems?.Contains(_current) == true ? (T)e.NewItems[0] : _children.FirstOrDefault();
                else if (_current == null && _children.Count > 0) CurrentPage = _children[0];
            };
        }

        public IList<T> Children => _children;

        public T CurrentPage
        {
            get => _current;
            set
            {
                if (_current == value) return;
                if (value != null && !_children.Contains(value)) throw new ArgumentException("CurrentPage must be one of the Children");
                var old = _current;
                if (HasAppeared) old?.SendDisappearing();
                _current = value;
                if (HasAppeared) value?.SendAppearing();
                OnPropertyChanged(nameof(CurrentPage));
            }
        }

        internal override IEnumerable<Page> VisibleChildren => _current != null ? new Page[] { _current } : Enumerable.Empty<Page>();

        protected override bool OnBackButtonPressed() => _current?.SendBackButtonPressed() == true;

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var p in _children) p.Layout(new Rectangle(0, 0, width, height));
        }
    }

    /// <summary>
    /// Declares no members of its own, so Xamarin.Forms TabbedPage properties such as
    /// BarBackgroundColor and SelectedTabColor are absent.
    /// </summary>
    public class TabbedPage : MultiPage<Page> { }
}
