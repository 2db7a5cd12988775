// Stand-in for Xamarin.Forms: INavigation and the navigation every element gets (its NavigationPage's stack, the app's modal stack).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        void InsertPageBefore(Page page, Page before);
        void RemovePage(Page page);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
    }

    /// <summary>An element's navigation: push/pop go to the nearest NavigationPage up the tree (found at call time).
    /// Without one (a page shown directly in a tab, or the main page), PushAsync shows the page modally, as the
    /// phone would show a new screen, and PopAsync closes the top modal page. Modal pages are global (one stack per app).</summary>
    sealed class NavigationProxy : INavigation
    {
        readonly Element _owner;

        public NavigationProxy(Element owner) { _owner = owner; }

        NavigationPage NavPage
        {
            get
            {
                for (var e = _owner; e != null; e = e.Parent)
                    if (e is NavigationPage np) return np;
                return null;
            }
        }

        static List<Page> Modals => Application.ModalPages;

        public IReadOnlyList<Page> NavigationStack
            => NavPage?.Stack ?? (IReadOnlyList<Page>)(_owner is Page p ? new[] { p } : new Page[0]);

        public IReadOnlyList<Page> ModalStack => Modals.ToList();

        public void InsertPageBefore(Page page, Page before) => (NavPage ?? throw new InvalidOperationException("No NavigationPage")).Insert(page, before);
        public void RemovePage(Page page) => NavPage?.Remove(page);

        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated)
        {
            var np = NavPage;
            if (np == null) return PushModalAsync(page, animated);
            np.Push(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated)
        {
            var np = NavPage;
            if (np == null) return PopModalAsync(animated);
            return Task.FromResult(np.Pop());
        }

        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated)
        {
            NavPage?.PopToRoot();
            return Task.CompletedTask;
        }

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated)
        {
            Application.PushModal(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated) => Task.FromResult(Application.PopModal());
    }
}
