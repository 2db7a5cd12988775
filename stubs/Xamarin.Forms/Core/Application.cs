// Stand-in for Xamarin.Forms: Application (Current, MainPage, Resources, start, modal stack) and ResourceDictionary.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class Application : Element, IResourcesProvider
    {
        internal static readonly List<Page> ModalPages = new List<Page>();

        static Application _current;
        Page _mainPage;
        ResourceDictionary _resources;

        public Application()
        {
            ModalPages.Clear();
            Current = this;
        }

        public static Application Current { get => _current; set => _current = value; }

        /// <summary>True after SendStart: from then on the main page and modal pages appear as they are shown.</summary>
        public bool IsStarted { get; private set; }

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (_mainPage == value) return;
                var old = _mainPage;
                if (old != null)
                {
                    if (ModalPages.Count == 0) old.SendDisappearing();
                    RemoveLogicalChild(old);
                }
                _mainPage = value;
                if (value != null)
                {
                    AddLogicalChild(value);
                    if (Width >= 0) value.Layout(new Rectangle(0, 0, Width, Height));
                    if (IsStarted && ModalPages.Count == 0) value.SendAppearing();
                }
                OnPropertyChanged(nameof(MainPage));
            }
        }

        public bool IsResourcesCreated => _resources != null;
        public ResourceDictionary Resources { get => _resources ??= new ResourceDictionary(); set => _resources = value; }

        /// <summary>What the Android activity does with the app: makes it current and starts it.</summary>
        public static void LoadApplication(Application application)
        {
            Current = application ?? throw new ArgumentNullException(nameof(application));
            application.SendStart();
        }

        /// <summary>The phone starts the app: from then on the page on screen appears.</summary>
        public void SendStart()
        {
            IsStarted = true;
            TopPage?.SendAppearing();
        }

        /// <summary>The page on screen: the top modal page, else the main page.</summary>
        public Page TopPage => ModalPages.LastOrDefault() ?? _mainPage;

        /// <summary>The phone's back button: the top modal page first (closed unless it handles the button), then the main page.</summary>
        public bool SendBackButtonPressed()
        {
            var modal = ModalPages.LastOrDefault();
            if (modal == null) return _mainPage?.SendBackButtonPressed() == true;
            if (!modal.SendBackButtonPressed()) PopModal();
            return true;
        }

        // The screen's size, given by the host: the main page and the modal pages fill it.
        public double Width { get; private set; } = -1;
        public double Height { get; private set; } = -1;

        public void SetScreenSize(double width, double height)
        {
            Width = width; Height = height;
            foreach (var p in ModalPages.Append(_mainPage).Where(p => p != null)) p.Layout(new Rectangle(0, 0, width, height));
        }

        internal static void PushModal(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            var app = Current;
            var below = app?.TopPage;
            if (app?.IsStarted == true) below?.SendDisappearing();
            ModalPages.Add(page);
            if (app != null)
            {
                app.AddLogicalChild(page);
                if (app.Width >= 0) page.Layout(new Rectangle(0, 0, app.Width, app.Height));
                if (app.IsStarted) page.SendAppearing();
            }
        }

        internal static Page PopModal()
        {
            if (ModalPages.Count == 0) return null;
            var app = Current;
            var page = ModalPages[ModalPages.Count - 1];
            if (app?.IsStarted == true) page.SendDisappearing();
            ModalPages.RemoveAt(ModalPages.Count - 1);
            app?.RemoveLogicalChild(page);
            if (app?.IsStarted == true) app.TopPage?.SendAppearing();
            return page;
        }
    }

    public class ResourceDictionary
    {
        readonly Dictionary<string, object> _inner = new Dictionary<string, object>();

        public object this[string key] => TryGetValue(key, out var v) ? v : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");

        public bool TryGetValue(string key, out object value) => _inner.TryGetValue(key, out value);

        public void Add(string key, object value) => _inner.Add(key, value);
    }
}
