// Stand-in for Xamarin.Forms: pages (Page, ContentPage, NavigationPage, MultiPage<T>, TabbedPage, Shell) with appearing/disappearing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;

namespace Xamarin.Forms
{
    public class Page : VisualElement, IElementConfiguration<Page>
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness),
            propertyChanged: (b, o, n) => ((Page)b).Relayout());
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

        /// <summary>True between SendAppearing and SendDisappearing: the page is on screen.</summary>
        public bool HasAppeared { get; private set; }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;

        /// <summary>The pages shown inside this one (the current page of a NavigationPage or TabbedPage).</summary>
        internal virtual IEnumerable<Page> VisibleChildren => Enumerable.Empty<Page>();

        public void SendAppearing()
        {
            if (HasAppeared) return;
            HasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            foreach (var p in VisibleChildren.ToList()) p.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!HasAppeared) return;
            foreach (var p in VisibleChildren.ToList()) p.SendDisappearing();
            HasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The phone's back button: true if the page (or the one shown in it) handled it.</summary>
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public Task DisplayAlert(string title, string message, string cancel) => HostBridge.Ask(title, message, new[] { cancel });

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => await HostBridge.Ask(title, message, new[] { accept, cancel }) == accept;

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
            => HostBridge.Ask(title, null, (buttons ?? new string[0]).Concat(new[] { destruction, cancel }).Where(b => b != null).ToArray());

        readonly Dictionary<Type, object> _platformConfigs = new Dictionary<Type, object>();

        public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform
        {
            if (!_platformConfigs.TryGetValue(typeof(T), out var c)) _platformConfigs[typeof(T)] = c = new PlatformElementConfiguration<T, Page>(this);
            return (IPlatformElementConfiguration<T, Page>)c;
        }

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
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);

        readonly List<Page> _stack = new List<Page>();

        public NavigationPage() { }
        public NavigationPage(Page root) { Push(root); }

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(BindableObject page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(BindableObject page, bool value) => page.SetValue(HasBackButtonProperty, value);

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }

        public Page CurrentPage => _stack.LastOrDefault();
        public Page RootPage => _stack.FirstOrDefault();
        public IReadOnlyList<Page> Stack => _stack;

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;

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
            Pushed?.Invoke(this, new NavigationEventArgs(page));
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
            Popped?.Invoke(this, new NavigationEventArgs(page));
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
            Popped?.Invoke(this, new NavigationEventArgs(top));
        }

        internal void Insert(Page page, Page before)
        {
            int i = _stack.IndexOf(before);
            if (i < 0) throw new ArgumentException("before must be in the navigation stack");
            _stack.Insert(i, page);
            InsertLogicalChild(i, page);
            if (Width >= 0) page.Layout(new Rectangle(0, 0, Width, Height));
        }

        internal void Remove(Page page)
        {
            if (page == CurrentPage) { Pop(); return; }
            if (_stack.Remove(page)) RemoveLogicalChild(page);
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) { Page = page; }
        public Page Page { get; }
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
                OnPropertyChanging(nameof(CurrentPage));
                var old = _current;
                if (HasAppeared) old?.SendDisappearing();
                _current = value;
                if (HasAppeared) value?.SendAppearing();
                OnPropertyChanged(nameof(CurrentPage));
                OnCurrentPageChanged();
            }
        }

        public event EventHandler CurrentPageChanged;

        protected virtual void OnCurrentPageChanged() => CurrentPageChanged?.Invoke(this, EventArgs.Empty);

        internal override IEnumerable<Page> VisibleChildren => _current != null ? new Page[] { _current } : Enumerable.Empty<Page>();

        protected override bool OnBackButtonPressed() => _current?.SendBackButtonPressed() == true;

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var p in _children) p.Layout(new Rectangle(0, 0, width, height));
        }
    }

    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty UnselectedTabColorProperty = BindableProperty.Create(nameof(UnselectedTabColor), typeof(Color), typeof(TabbedPage), Color.Default);

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
        public Color UnselectedTabColor { get => (Color)GetValue(UnselectedTabColorProperty); set => SetValue(UnselectedTabColorProperty, value); }
    }

    /// <summary>Only as far as the app names it: Shell.Current is the main page when that is a Shell (never, in this app).</summary>
    public class Shell : Page
    {
        public static Shell Current => Application.Current?.MainPage as Shell;
    }
}
