// Stand-in for Xamarin.Forms: BindableObject and BindableProperty (a value store per object, defaults, bindings, change events).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        BindableProperty(string name, Type returnType, object defaultValue, BindingMode mode,
            ValidateValueDelegate validate, BindingPropertyChangedDelegate changed, CreateDefaultValueDelegate creator)
        {
            PropertyName = name ?? throw new ArgumentNullException(nameof(name));
            ReturnType = returnType ?? throw new ArgumentNullException(nameof(returnType));
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            else if (defaultValue != null && !returnType.IsInstanceOfType(defaultValue))
                defaultValue = TypeConversion.ConvertTo(defaultValue, returnType);
            DefaultValue = defaultValue;
            DefaultBindingMode = mode == BindingMode.Default ? BindingMode.OneWay : mode;
            ValidateValue = validate; PropertyChanged = changed; DefaultValueCreator = creator;
        }

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        internal ValidateValueDelegate ValidateValue { get; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; }

        /// <summary>
        /// This stub ignores declaringType and keeps no DeclaringType, and it has no
        /// propertyChanging or coerceValue hooks; Xamarin.Forms' Create records the declaring type
        /// and takes both of those callbacks.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, defaultValue, defaultBindingMode, validateValue, propertyChanged, defaultValueCreator);

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, defaultValueCreator);

        public override string ToString() => PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty =
            BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject));

        sealed class Slot { public object Value; public bool IsSet; public BindingExpression Binding; }

        readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();
        object _context;
        bool _contextSetLocally;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get => _context;
            set { _contextSetLocally = true; ChangeContext(value); }
        }

        /// <summary>Gives the object the context of its parent, unless the object has one set on itself.</summary>
        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable != null && !bindable._contextSetLocally) bindable.ChangeContext(value);
        }

        void ChangeContext(object value)
        {
            if (ReferenceEquals(_context, value)) return;
            _context = value;
            foreach (var slot in _slots.Values.ToList())
                slot.Binding?.Apply();
            OnBindingContextChanged();
            OnPropertyChanged(nameof(BindingContext));
        }

        protected virtual void OnBindingContextChanged() { }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        Slot GetSlot(BindableProperty p, bool create)
        {
            if (!_slots.TryGetValue(p, out var s) && create) _slots[p] = s = new Slot();
            return s;
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (property == BindingContextProperty) return BindingContext;
            var s = GetSlot(property, false);
            if (s != null && s.IsSet) return s.Value;
            if (property.DefaultValueCreator == null) return property.DefaultValue;
            s = GetSlot(property, true);
            s.Value = property.DefaultValueCreator(this); s.IsSet = true;
            return s.Value;
        }

        public bool IsSet(BindableProperty property) => GetSlot(property, false)?.IsSet == true;

        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, SetFlags.None);

        [Flags] internal enum SetFlags { None = 0, FromBinding = 1, KeepBinding = 2 }

        internal void SetValueCore(BindableProperty property, object value, SetFlags flags)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (property == BindingContextProperty) { BindingContext = value; return; }
            if (!TypeConversion.TryConvert(value, property.ReturnType, out value))
            {
                if ((flags & SetFlags.FromBinding) != 0) return;
                throw new ArgumentException($"Value is not of type {property.ReturnType} for {property.PropertyName}");
            }
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
            {
                if ((flags & SetFlags.FromBinding) != 0) return;
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            }

            var slot = GetSlot(property, true);
            var binding = slot.Binding;
            if ((flags & (SetFlags.FromBinding | SetFlags.KeepBinding)) == 0 && binding != null
                && (binding.Mode == BindingMode.OneWay || binding.Mode == BindingMode.OneTime))
            {
                RemoveBinding(property);
                binding = null;
            }

            object old = GetValue(property);
            bool same = Equals(old, value);   // as Xamarin.Forms: a value equal to the default raises no change
            if (!same)
            {
                slot.Value = value; slot.IsSet = true;
            }
            else if (!slot.IsSet) { slot.Value = value; slot.IsSet = true; }
            if ((flags & SetFlags.FromBinding) == 0 && binding != null) binding.PushToSource(value);
            if (same) return;
            property.PropertyChanged?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
        }

        public void ClearValue(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot == null || !slot.IsSet) return;
            object old = slot.Value, now = property.DefaultValue;
            slot.IsSet = false; slot.Value = null;
            if (Equals(old, now)) return;
            property.PropertyChanged?.Invoke(this, old, now);
            OnPropertyChanged(property.PropertyName);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            // Here, any BindingBase other than Binding fails this cast, whereas Xamarin.Forms
            // accepts other binding kinds, such as TemplateBinding.
            var expr = new BindingExpression(this, targetProperty, (Binding)binding);
            GetSlot(targetProperty, true).Binding = expr;
            expr.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot?.Binding == null) return;
            slot.Binding.Detach();
            slot.Binding = null;
        }

        /// <summary>Re-reads every binding of the object from its source (what a platform's bind of a recycled view does).</summary>
        internal void ReapplyBindings() { foreach (var slot in _slots.Values.ToList()) slot.Binding?.Apply(); }

        internal bool ReapplyBinding(BindableProperty property)
        {
            var b = GetSlot(property, false)?.Binding;
            b?.Apply();
            return b != null;
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
            => self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
    }
}
