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
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task PopToRootAsync();
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
    }

    /// <summary>An element's navigation: push/pop go to the nearest NavigationPage up the tree (found at call time).
    /// Without one (a page shown directly in a tab, a modal page, or the main page), PushAsync and PopAsync throw, as
    /// Xamarin.Forms does on Android. Modal pages are global (one stack per app).</summary>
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

        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated)
        {
            var np = NavPage ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            np.Push(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            var np = NavPage ?? throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
            return Task.FromResult(np.Pop());
        }

        public Task PopToRootAsync()
        {
            NavPage?.PopToRoot();
            return Task.CompletedTask;
        }

        public Task PushModalAsync(Page page)
        {
            Application.PushModal(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => Task.FromResult(Application.PopModal());
    }
}
