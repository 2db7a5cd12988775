// Stand-in for Rg.Plugins.Popup: PopupPage and PopupNavigation (a real stack of open popups); the other namespaces are only imported.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    internal static class Placeholder { }
}

namespace Rg.Plugins.Popup.Events
{
    internal static class Placeholder { }
}

namespace Rg.Plugins.Popup.Extensions
{
    internal static class Placeholder { }
}

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>A page shown over the current one.</summary>
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        /// <summary>
        /// Only stored here: no background tap ever reaches the page, so nothing closes it. In the
        /// library a tap outside the content removes the page when this is true.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        /// <summary>The open popups, the last one on top. Each appears as it is pushed and disappears as it is removed.</summary>
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        sealed class PopupStackNavigation : IPopupNavigation
        {
            readonly List<PopupPage> _pages = new List<PopupPage>();
            Application _app;

            // The popups of the running app: a new app (a new start of the phone's process) has none.
            List<PopupPage> _stack
            {
                get
                {
                    if (_app != Application.Current) { _pages.Clear(); _app = Application.Current; }
                    return _pages;
                }
            }

            public IReadOnlyList<PopupPage> PopupStack => _stack.AsReadOnly();

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (page == null) throw new ArgumentNullException(nameof(page));
                if (_stack.Contains(page)) throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                _stack.Add(page);
                // Appearing is raised at once, the same as Disappearing in RemovePageAsync, and
                // the returned task is already complete. The animate argument is ignored, whereas
                // the library's task finishes only after the page's animation.
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                if (_stack.Count == 0) throw new IndexOutOfRangeException("No Page in PopupStack");
                return RemovePageAsync(_stack[_stack.Count - 1], animate);
            }

            public async Task PopAllAsync(bool animate = true)
            {
                if (_stack.Count == 0) throw new IndexOutOfRangeException("No Page in PopupStack");
                while (_stack.Count > 0) await RemovePageAsync(_stack[_stack.Count - 1], animate);
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (page == null) throw new ArgumentNullException(nameof(page));
                if (!_stack.Remove(page)) throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                page.SendDisappearing();
                return Task.CompletedTask;
            }
        }
    }
}
