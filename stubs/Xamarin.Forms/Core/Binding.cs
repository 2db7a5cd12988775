// Stand-in for Xamarin.Forms: Binding, IValueConverter and the expression that follows a binding's path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// Holds only Mode and StringFormat. The BindingBase of Xamarin.Forms also has FallbackValue
    /// and TargetNullValue, which this stub lacks, so a path that cannot be followed sets the
    /// target property's DefaultValue instead.
    /// </summary>
    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public Binding() { }
        /// <summary>
        /// Any path is accepted here, including null or blank, which is read as an empty path.
        /// Xamarin.Forms' Binding(string path, ...) throws ArgumentNullException on a null path and
        /// ArgumentException on a blank one.
        /// </summary>
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter;
            StringFormat = stringFormat; Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
    }

    /// <summary>A binding applied to one property of one object: follows the path from the source (or the
    /// object's BindingContext), listens to INotifyPropertyChanged/INotifyCollectionChanged on every step.</summary>
    sealed class BindingExpression
    {
        sealed class Part
        {
            public string Name; public bool Indexer;
            public bool TryGet(object obj, out object value)
            {
                value = null;
                if (obj == null) return false;
                if (!Indexer)
                {
                    var p = FindProperty(obj.GetType(), Name);
                    if (p == null || !p.CanRead) return false;
                    value = p.GetValue(obj); return true;
                }
                if (obj is IList list && int.TryParse(Name, out int i))
                {
                    if (i < 0 || i >= list.Count) return false;
                    value = list[i]; return true;
                }
                var ix = FindIndexer(obj.GetType(), out object key, Name);
                if (ix == null) return false;
                try { value = ix.GetValue(obj, new[] { key }); return true; } catch (Exception) { return false; }
            }
            public Type TypeOn(object obj)
                => Indexer ? FindIndexer(obj.GetType(), out _, Name)?.PropertyType ?? typeof(object) : FindProperty(obj.GetType(), Name)?.PropertyType;
            public void Set(object obj, object value)
            {
                if (!Indexer) { var p = FindProperty(obj.GetType(), Name); if (p?.CanWrite == true) p.SetValue(obj, TypeConversion.ConvertTo(value, p.PropertyType)); return; }
                if (obj is IList list && int.TryParse(Name, out int i)) { list[i] = value; return; }
                var ix = FindIndexer(obj.GetType(), out object key, Name);
                if (ix?.CanWrite == true) ix.SetValue(obj, TypeConversion.ConvertTo(value, ix.PropertyType), new[] { key });
            }
            static PropertyInfo FindProperty(Type t, string name)
            {
                for (; t != null; t = t.BaseType)
                {
                    var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (p != null && p.GetIndexParameters().Length == 0) return p;
                }
                return null;
            }
            static PropertyInfo FindIndexer(Type t, out object key, string index)
            {
                key = index;
                foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var ps = p.GetIndexParameters();
                    if (ps.Length != 1) continue;
                    if (ps[0].ParameterType == typeof(string)) { key = index; return p; }
                    if (ps[0].ParameterType == typeof(int) && int.TryParse(index, out int i)) { key = i; return p; }
                }
                return null;
            }
        }

        readonly BindableObject _target;
        readonly BindableProperty _property;
        readonly List<Part> _parts = new List<Part>();
        readonly List<Action> _unsubscribe = new List<Action>();
        object _leafOwner;
        bool _applying, _pushing, _appliedOnce;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            _target = target; _property = property; Binding = binding;
            foreach (var seg in (binding.Path ?? "").Trim().Split('.'))
            {
                var s = seg.Trim();
                int b = s.IndexOf('[');
                string name = b < 0 ? s : s.Substring(0, b);
                if (name.Length > 0) _parts.Add(new Part { Name = name });
                while (b >= 0)
                {
                    int e = s.IndexOf(']', b);
                    _parts.Add(new Part { Name = s.Substring(b + 1, e - b - 1).Trim(), Indexer = true });
                    b = s.IndexOf('[', e);
                }
            }
        }

        public Binding Binding { get; }

        public BindingMode Mode => Binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : Binding.Mode;

        object Source => Binding.Source ?? _target.BindingContext;

        public void Detach()
        {
            foreach (var u in _unsubscribe) u();
            _unsubscribe.Clear();
            _leafOwner = null;
        }

        /// <summary>Walks the path again (re-subscribing) and sets the target from the source.</summary>
        public void Apply()
        {
            if (_applying) return;
            _applying = true;
            try
            {
                Detach();
                object current = Source;
                bool found = current != null;
                for (int i = 0; i < _parts.Count && found; i++)
                {
                    Subscribe(current, _parts[i]);
                    if (i == _parts.Count - 1) _leafOwner = current;
                    found = _parts[i].TryGet(current, out current);
                }
                var mode = Mode;
                if (mode == BindingMode.OneWayToSource) { PushToSource(_target.GetValue(_property)); return; }
                if (mode == BindingMode.OneTime && _appliedOnce && found) return;
                if (found) _appliedOnce = true;
                object value = found ? ToTarget(current) : _property.DefaultValue;
                _target.SetValueCore(_property, value, BindableObject.SetFlags.FromBinding);
            }
            finally { _applying = false; }
        }

        object ToTarget(object value)
        {
            if (Binding.Converter != null)
                value = Binding.Converter.Convert(value, _property.ReturnType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
            if (Binding.StringFormat != null && value != null) value = string.Format(CultureInfo.CurrentUICulture, Binding.StringFormat, value);
            return value;
        }

        /// <summary>Two-way and one-way-to-source: writes the target's new value to the end of the path.</summary>
        public void PushToSource(object value)
        {
            var mode = Mode;
            if (_pushing || (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource) || _parts.Count == 0) return;
            var owner = _leafOwner;
            if (owner == null) return;
            var leaf = _parts[_parts.Count - 1];
            _pushing = true;
            try
            {
                var type = leaf.TypeOn(owner) ?? typeof(object);
                if (Binding.Converter != null)
                    value = Binding.Converter.ConvertBack(value, type, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
                if (TypeConversion.TryConvert(value, type, out var converted)) leaf.Set(owner, converted);
            }
            finally { _pushing = false; }
        }

        void Subscribe(object obj, Part part)
        {
            if (obj is INotifyPropertyChanged npc)
            {
                PropertyChangedEventHandler h = (s, e) =>
                {
                    var n = e.PropertyName;
                    if (string.IsNullOrEmpty(n) || n == part.Name || (part.Indexer && (n == "Item[]" || n == "Item" || n == "Item[" + part.Name + "]")))
                        Changed();
                };
                npc.PropertyChanged += h;
                _unsubscribe.Add(() => npc.PropertyChanged -= h);
            }
            if (obj is INotifyCollectionChanged ncc && part.Indexer)
            {
                NotifyCollectionChangedEventHandler h = (s, e) => Changed();
                ncc.CollectionChanged += h;
                _unsubscribe.Add(() => ncc.CollectionChanged -= h);
            }
        }

        void Changed()
        {
            if (!_pushing) Apply();
        }
    }
}
