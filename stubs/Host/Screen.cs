// Stand-in for the phone's screen: shows the page on top as text and acts on it as a finger does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace DorraLio.Host
{
    public static class Screen
    {
        /// <summary>The page on top as text: its title, then each visible label, button, entry and image, indented as they nest
        /// (a view with a HeightRequest of 0 shows nothing, as on a phone).</summary>
        public static string Show()
        {
            var text = new StringBuilder();
            var page = Phone.CurrentPage;
            text.AppendLine("# " + (page.Title ?? page.GetType().Name));
            foreach (var (element, depth, line) in Lines(page, 0))
                text.AppendLine(new string(' ', 2 * depth) + line);
            return text.ToString();
        }

        /// <summary>Taps the nearest tappable view around the first visible text that holds <paramref name="text"/>
        /// (or its N-th, with "TEXT #N"; the text of an image is its source, such as ic_share).</summary>
        public static void Tap(string text)
        {
            Touch();
            int nth = 1, mark = text.LastIndexOf(" #", StringComparison.Ordinal);
            if (mark > 0 && int.TryParse(text.Substring(mark + 2), out var n))
            {
                nth = n;
                text = text.Substring(0, mark);
            }
            var lines = Lines(Phone.CurrentPage, 0).ToList();
            var exact = lines.Where(l => Unframed(l.line).Equals(text, StringComparison.OrdinalIgnoreCase)).ToList();
            var matches = exact.Count > 0 ? exact : lines.Where(l => l.line.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            var found = matches.Skip(nth - 1).FirstOrDefault().element;
            if (found == null)
                throw new InvalidOperationException("nothing shows \"" + text + "\"");
            var span = (found as Label)?.FormattedText?.Spans.FirstOrDefault(sp =>
                sp.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && (sp.Text ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            foreach (var tap in span?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() ?? new List<TapGestureRecognizer>())
                tap.SendTapped((View)found);
            for (Element e = span != null ? null : found; e != null; e = e.Parent)
            {
                if (e is Xamarin.Forms.Maps.Pin pin)
                {
                    pin.SendMarkerClick();
                    break;
                }
                if (e is Button button)
                {
                    button.SendClicked();
                    break;
                }
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    break;
                }
                if (e.Parent is SelectableItemsView items && items.SelectionMode != SelectionMode.None)
                {
                    items.SelectItem(e.BindingContext);
                    break;
                }
                if (e.Parent is ListView list)
                {
                    list.SelectItem(e.BindingContext);
                    break;
                }
            }
            Phone.Settle();
        }

        /// <summary>Swipes the carousel around the first visible text that holds <paramref name="text"/> to the item showing it.</summary>
        public static void Swipe(string text)
        {
            Touch();
            var found = Lines(Phone.CurrentPage, 0).FirstOrDefault(l => l.line.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).element;
            for (Element e = found; e != null; e = e.Parent)
                if (e.Parent is CarouselView carousel)
                {
                    carousel.SwipeTo(carousel.ItemViews.ToList().IndexOf(e as View));
                    Phone.Settle();
                    return;
                }
            throw new InvalidOperationException("no carousel shows \"" + text + "\"");
        }

        /// <summary>Types <paramref name="text"/> into the entry or search bar named (x:Name) or showing the placeholder <paramref name="name"/>.</summary>
        public static void Type(string name, string text)
        {
            Touch();
            var input = FindInput(name);
            if (input is SearchBar bar)
                bar.Text = text;
            else
                ((InputView)input).Text = text;
            Phone.Settle();
        }

        /// <summary>Presses the keyboard's enter/search key in the entry or search bar named <paramref name="name"/>.</summary>
        public static void Enter(string name)
        {
            Touch();
            var input = FindInput(name);
            if (input is SearchBar bar)
                bar.OnSearchButtonPressed();
            else if (input is Entry entry)
                entry.SendCompleted();
            Phone.Settle();
        }

        /// <summary>The back key: closes the popup or modal page on top, or goes back in the current tab.</summary>
        public static void Back()
        {
            Touch();
            var popups = Rg.Plugins.Popup.Services.PopupNavigation.Instance;
            if (popups.PopupStack.Count > 0)
                popups.PopAsync();
            else
                Phone.App.SendBackButtonPressed();
            Phone.Settle();
        }

        /// <summary>Switches to tab <paramref name="index"/> of the tab bar.</summary>
        public static void Tab(int index)
        {
            Touch();
            var tabs = (TabbedPage)Phone.App.MainPage;
            tabs.CurrentPage = tabs.Children[index];
            Phone.Settle();
        }

        /// <summary>A finger on the screen: what it sets off runs on the phone's main thread.</summary>
        static void Touch() => System.Threading.SynchronizationContext.SetSynchronizationContext(Phone.Loop);

        static View FindInput(string name)
        {
            var inputs = Lines(Phone.CurrentPage, 0).Select(l => l.element).Where(e => e is InputView || e is SearchBar).Cast<View>().ToList();
            return inputs.FirstOrDefault(v => NameOf(v) == name)
                ?? inputs.FirstOrDefault(v => string.Equals(Placeholder(v), name, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException("no entry named \"" + name + "\"");
        }

        /// <summary>The view's x:Name, as the XAML loader keeps it.</summary>
        static string NameOf(Element element) => element.StyleId;

        static string Placeholder(View view) => view is SearchBar bar ? bar.Placeholder : (view as Entry)?.Placeholder;

        /// <summary>A shown line without the brackets the host puts around buttons, entries and images.</summary>
        static string Unframed(string line) => line.TrimStart('[', '<', '(').TrimEnd(']', '>', ')').Replace("image ", "");

        /// <summary>What a view shows as text ("" for a layout).</summary>
        static string Shown(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text ?? "";
                case Button button:
                    return button.Text ?? "";
                case SearchBar bar:
                    return bar.Text ?? "";
                case Entry entry:
                    return entry.Text ?? "";
                default:
                    return "";
            }
        }

        static IEnumerable<(Element element, int depth, string line)> Lines(Element element, int depth)
        {
            foreach (var child in element.LogicalChildren)
            {
                if (child is VisualElement visual && (!visual.IsVisible || visual.HeightRequest == 0))
                    continue;
                var line = Line(child);
                if (line != null)
                    yield return (child, depth, line);
                foreach (var inner in Lines(child, line != null ? depth + 1 : depth))
                    yield return inner;
            }
        }

        static string Line(Element element)
        {
            switch (element)
            {
                case Label _:
                    return string.IsNullOrWhiteSpace(Shown(element)) ? null : Glyphs(Shown(element));
                case Button button:
                    return "[" + Glyphs(button.Text) + "]";
                case SearchBar bar:
                    return "<" + (NameOf(bar) ?? "search") + ": " + (string.IsNullOrEmpty(bar.Text) ? bar.Placeholder : bar.Text) + ">";
                case Entry entry:
                    return "<" + (NameOf(entry) ?? "entry") + ": " + (string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text) + ">";
                case Xamarin.Forms.Maps.Pin pin:
                    return "(pin " + pin.Label + ")";
                case Image image when image.Source != null:
                    return "(image " + Glyphs(image.Source.ToString()) + ")";
                case WebView web when web.Source is HtmlWebViewSource html:
                    var document = new HtmlAgilityPack.HtmlDocument();
                    document.LoadHtml(html.Html ?? "");
                    return HtmlAgilityPack.HtmlEntity.DeEntitize(document.DocumentNode.InnerText).Trim();
                case WebView web when web.Source is UrlWebViewSource url:
                    return "(web " + url.Url + ")";
                default:
                    return null;
            }
        }

        /// <summary>Icon-font glyphs (private-use characters) shown by their code, e.g. {f004}.</summary>
        static string Glyphs(string text) => string.Concat((text ?? "").Select(c => c >= '\ue000' && c <= '\uf8ff' ? "{" + ((int)c).ToString("x") + "}" : c.ToString()));
    }
}
