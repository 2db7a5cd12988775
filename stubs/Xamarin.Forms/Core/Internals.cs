// Stand-in for Xamarin.Forms.Internals: name scopes (x:Name), EnumerableExtensions.ForEach and Log.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
    }

    /// <summary>The names of one XAML document (a page, or one copy of a template); the loader registers each x:Name.</summary>
    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope));

        readonly Dictionary<string, object> _names = new Dictionary<string, object>();

        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
        public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);

        /// <summary>
        /// An unknown name gives null here, and so does a null name, where Xamarin.Forms throws on
        /// a null name.
        /// </summary>
        public object FindByName(string name) => name != null && _names.TryGetValue(name, out var o) ? o : null;

        public void RegisterName(string name, object scopedElement)
        {
            if (_names.ContainsKey(name)) throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope");
            _names[name] = scopedElement;
        }
    }

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (var item in enumeration) action(item);
        }
    }

    public static class Log
    {
        /// <summary>
        /// Writes to the debug output in this stub; in Xamarin.Forms, warnings go to the listeners
        /// registered with Log.
        /// </summary>
        public static void Warning(string category, string message) => System.Diagnostics.Debug.WriteLine($"[{category}] {message}");
    }
}

namespace Xamarin.Forms
{
    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
    }
}
