// Stand-in for Xamarin.Forms: DataTemplate (a factory of views, from a type or a function) and DataTemplateSelector.
using System;

namespace Xamarin.Forms
{
    public class DataTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Type type) { Type = type; LoadTemplate = () => Activator.CreateInstance(type); }
        public DataTemplate(Func<object> loadTemplate) { LoadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate)); }

        public Type Type { get; }
        /// <summary>The factory; the XAML loader sets it for a &lt;DataTemplate&gt; element.</summary>
        public Func<object> LoadTemplate { get; set; }

        public object CreateContent()
        {
            if (this is DataTemplateSelector) throw new InvalidOperationException("Cannot call CreateContent directly on a DataTemplateSelector");
            return LoadTemplate?.Invoke();
        }

        /// <summary>The template for an item: the selector's choice if this is a selector, else this one.</summary>
        internal static DataTemplate Resolve(DataTemplate template, object item, BindableObject container)
        {
            for (int i = 0; template is DataTemplateSelector selector && i < 8; i++) template = selector.SelectTemplate(item, container);
            return template;
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container) => OnSelectTemplate(item, container);
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }
}
