// Stand-in for Xamarin.Forms: BindableLayout. Setting ItemsSource/ItemTemplate(Selector) on a layout fills its Children
// with one view per item (the item as BindingContext), and follows INotifyCollectionChanged.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    public static class BindableLayout
    {
        static void Changed(BindableObject b, object o, object n)
        {
            if (o is INotifyCollectionChanged old && b.GetValue(WatcherProperty) is Watcher w) old.CollectionChanged -= w.Handler;
            Rebuild(b);
        }

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(BindableLayout), null, propertyChanged: Changed);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(BindableLayout), null, propertyChanged: (b, o, n) => Rebuild(b));
        public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.CreateAttached("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(BindableLayout), null, propertyChanged: (b, o, n) => Rebuild(b));
        static readonly BindableProperty WatcherProperty = BindableProperty.CreateAttached("Watcher", typeof(object), typeof(BindableLayout), null);

        public static IEnumerable GetItemsSource(BindableObject b) => (IEnumerable)b.GetValue(ItemsSourceProperty);
        public static void SetItemsSource(BindableObject b, IEnumerable value) => b.SetValue(ItemsSourceProperty, value);
        public static DataTemplate GetItemTemplate(BindableObject b) => (DataTemplate)b.GetValue(ItemTemplateProperty);
        public static void SetItemTemplate(BindableObject b, DataTemplate value) => b.SetValue(ItemTemplateProperty, value);
        public static DataTemplateSelector GetItemTemplateSelector(BindableObject b) => (DataTemplateSelector)b.GetValue(ItemTemplateSelectorProperty);
        public static void SetItemTemplateSelector(BindableObject b, DataTemplateSelector value) => b.SetValue(ItemTemplateSelectorProperty, value);

        sealed class Watcher { public NotifyCollectionChangedEventHandler Handler; }

        static void Rebuild(BindableObject b)
        {
            if (!(b is Layout<View> layout)) return;
            var source = GetItemsSource(b);
            if (!(b.GetValue(WatcherProperty) is Watcher w))
                b.SetValue(WatcherProperty, w = new Watcher { Handler = (s, e) => Rebuild(b) });
            if (source is INotifyCollectionChanged ncc) { ncc.CollectionChanged -= w.Handler; ncc.CollectionChanged += w.Handler; }

            layout.Children.Clear();
            if (source == null) return;
            var template = (DataTemplate)GetItemTemplateSelector(b) ?? GetItemTemplate(b);
            foreach (var item in source.Cast<object>().ToList())
            {
                var chosen = DataTemplate.Resolve(template, item, layout);
                var content = chosen?.CreateContent() ?? new Label { Text = item?.ToString() };
                var view = content is ViewCell cell ? cell.View : content as View;
                if (view == null) continue;
                view.BindingContext = item;
                layout.Children.Add(view);
            }
        }
    }
}
