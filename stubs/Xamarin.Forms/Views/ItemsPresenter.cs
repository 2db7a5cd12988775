// Stand-in part for Xamarin.Forms: what the platform renderer of an items view does. It builds one view per item of
// the source (and a header per group) from the templates, with the item as BindingContext, registers them as logical
// children of the owner, follows INotifyCollectionChanged, and keeps the views of items that stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms.Internals
{
    internal sealed class ItemsPresenter
    {
        readonly Element _owner;
        readonly Action _rebuild;
        readonly List<Element> _children = new List<Element>();
        readonly List<View> _itemViews = new List<View>();
        readonly List<object> _items = new List<object>();
        readonly List<INotifyCollectionChanged> _watched = new List<INotifyCollectionChanged>();
        List<Made> _made = new List<Made>();
        Made _header, _footer;
        IEnumerable _source; bool _grouped; DataTemplate _template;

        sealed class Made { public object Item; public DataTemplate Template; public Element Root; public View View; public bool Group; }

        /// <param name="afterAdd">called after items were added in place (the owner sizes the new views)</param>
        public ItemsPresenter(Element owner, Action rebuild, Action afterAdd) { _owner = owner; _rebuild = rebuild; _afterAdd = afterAdd; }

        public IReadOnlyList<View> ItemViews => _itemViews;
        public IReadOnlyList<object> Items => _items;

        public void Build(IEnumerable source, DataTemplate itemTemplate, bool grouped = false, DataTemplate groupHeader = null,
            DataTemplate groupFooter = null, object header = null, object footer = null, bool fresh = false)
        {
            foreach (var w in _watched) w.CollectionChanged -= OnCollectionChanged;
            _watched.Clear();
            foreach (var c in _children) _owner.RemoveLogicalChild(c);
            _children.Clear(); _itemViews.Clear(); _items.Clear();
            var old = fresh ? new List<Made>() : _made;
            _made = new List<Made>();
            _source = source; _grouped = grouped; _template = itemTemplate;

            _header = Extra(header, _header);
            if (source is INotifyCollectionChanged ncc) { ncc.CollectionChanged += OnCollectionChanged; _watched.Add(ncc); }
            if (source != null)
                foreach (var entry in source.Cast<object>().ToList())
                {
                    if (!grouped) { AddItem(entry, itemTemplate, old); continue; }
                    if (groupHeader != null) Add(Make(entry, groupHeader, old, true));
                    if (entry is INotifyCollectionChanged g) { g.CollectionChanged += OnCollectionChanged; _watched.Add(g); }
                    if (entry is IEnumerable group && !(entry is string))
                        foreach (var item in group.Cast<object>().ToList()) AddItem(item, itemTemplate, old);
                    if (groupFooter != null) Add(Make(entry, groupFooter, old, true));
                }
            _footer = Extra(footer, _footer);
        }

        void AddItem(object item, DataTemplate template, List<Made> old)
        {
            var made = Make(item, template, old, false);
            Add(made);
            _items.Add(item); _itemViews.Add(made.View);
        }

        void Add(Made made)
        {
            if (made.Root == null) return;
            _made.Add(made);
            _children.Add(made.Root);
            _owner.AddLogicalChild(made.Root);
        }

        Made Make(object item, DataTemplate template, List<Made> old, bool group)
        {
            var chosen = DataTemplate.Resolve(template, item, _owner);
            var reuse = old.FirstOrDefault(m => m.Group == group && Equals(m.Item, item) && m.Template == chosen);
            if (reuse != null) { old.Remove(reuse); return reuse; }
            object content = chosen?.CreateContent();
            if (content == null && chosen == null && !group) content = new Label { Text = item?.ToString() };
            var made = new Made { Item = item, Template = chosen, Group = group, Root = content as Element };
            made.View = content is ViewCell cell ? cell.View : content as View;
            if (made.Root != null) made.Root.BindingContext = item;
            // A phone binds the item's view when it lays it out, after the main thread's current work: values the app
            // sets on the item right after handing over the source (without notifying) show as well.
            if (made.Root != null) System.Threading.SynchronizationContext.Current?.Post(_ => Rebind(made.Root), null);
            return made;
        }

        static void Rebind(Element element)
        {
            element.ReapplyBindings();
            foreach (var child in element.LogicalChildren.ToList()) Rebind(child);
        }

        // A header or footer: a view is shown as it is; any other value as a label with its text.
        Made Extra(object value, Made previous)
        {
            if (value == null) return null;
            var made = previous != null && previous.Item == value ? previous
                : new Made { Item = value, Root = value as View ?? new Label { Text = value.ToString() } };
            made.View = made.Root as View;
            _children.Add(made.Root);
            _owner.AddLogicalChild(made.Root);
            return made;
        }

        // Items added at the end of, or removed from, an ungrouped source are handled in place; anything else rebuilds.
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender == _source && !_grouped && e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null
                && (e.NewStartingIndex < 0 || e.NewStartingIndex == _items.Count))
            {
                int at = _footer != null ? _children.IndexOf(_footer.Root) : _children.Count;
                foreach (var item in e.NewItems)
                {
                    var made = Make(item, _template, new List<Made>(), false);
                    if (made.Root == null) continue;
                    _made.Add(made); _children.Insert(at, made.Root);
                    _owner.InsertLogicalChild(at, made.Root);
                    at++;
                    _items.Add(item); _itemViews.Add(made.View);
                }
                _afterAdd?.Invoke();
                return;
            }
            if (sender == _source && !_grouped && e.Action == NotifyCollectionChangedAction.Remove && e.OldItems?.Count == 1
                && e.OldStartingIndex >= 0 && e.OldStartingIndex < _items.Count && Equals(_items[e.OldStartingIndex], e.OldItems[0]))
            {
                int i = e.OldStartingIndex;
                var root = _made.FirstOrDefault(m => m.View == _itemViews[i] && !m.Group)?.Root;
                if (root != null) { _children.Remove(root); _owner.RemoveLogicalChild(root); _made.RemoveAll(m => m.Root == root); }
                _items.RemoveAt(i); _itemViews.RemoveAt(i);
                return;
            }
            _rebuild();
        }

        readonly Action _afterAdd;

        /// <summary>Sizes the shown views: the owner's width split into span columns (grid layouts), or one item per row.</summary>
        public void Layout(VisualElement owner, int span, bool horizontal)
        {
            if (owner.Width < 0) return;
            double w = horizontal ? owner.Width : owner.Width / Math.Max(1, span);
            foreach (var root in _children)
                Place.In(root is ViewCell cell ? cell.View : root as VisualElement, 0, 0, w, owner.Height);
        }
    }
}
