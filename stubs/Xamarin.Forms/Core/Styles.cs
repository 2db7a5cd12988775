// Stand-in for Xamarin.Forms: Setter and DataTrigger (setters applied while the bound value equals Value).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [ContentProperty(nameof(Value))]
    public class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }

    public abstract class TriggerBase : BindableObject
    {
        protected TriggerBase(Type targetType) { TargetType = targetType; }

        public Type TargetType { get; set; }

        internal abstract void AttachTo(VisualElement target);
        internal abstract void DetachFrom(VisualElement target);
    }

    [ContentProperty(nameof(Setters))]
    public sealed class DataTrigger : TriggerBase
    {
        static int _count;
        // For each element: the values its triggers' setters replaced, put back when no trigger sets them any more.
        static readonly ConditionalWeakTable<VisualElement, Dictionary<BindableProperty, object>> Replaced =
            new ConditionalWeakTable<VisualElement, Dictionary<BindableProperty, object>>();

        readonly BindableProperty _valueProperty;
        readonly List<VisualElement> _targets = new List<VisualElement>();
        readonly HashSet<VisualElement> _active = new HashSet<VisualElement>();

        public DataTrigger() : this(null) { }
        public DataTrigger(Type targetType) : base(targetType)
        {
            _valueProperty = BindableProperty.CreateAttached("DataTriggerValue" + Interlocked.Increment(ref _count), typeof(object), typeof(DataTrigger),
                propertyChanged: (b, o, n) => Evaluate((VisualElement)b));
            var setters = new ObservableCollection<Setter>();
            setters.CollectionChanged += (s, e) => { foreach (var t in _targets.ToList()) Refresh(t, setters.Select(x => x.Property)); };
            Setters = setters;
        }

        /// <summary>
        /// In this stub, Binding and Value can still be changed after the trigger is attached. A
        /// new Binding reaches only targets attached later, and a new Value is checked only when
        /// the bound value next changes. Xamarin.Forms instead throws InvalidOperationException
        /// when either is changed once the trigger has been applied.
        /// </summary>
        public BindingBase Binding { get; set; }
        public object Value { get; set; }
        public IList<Setter> Setters { get; }

        internal override void AttachTo(VisualElement target)
        {
            _targets.Add(target);
            if (Binding != null) target.SetBinding(_valueProperty, Binding);
            Evaluate(target);
        }

        internal override void DetachFrom(VisualElement target)
        {
            target.RemoveBinding(_valueProperty);
            _targets.Remove(target);
            if (_active.Remove(target)) Refresh(target, Setters.Select(s => s.Property));
        }

        void Evaluate(VisualElement target)
        {
            if (!_targets.Contains(target)) return;
            bool match = Matches(target.GetValue(_valueProperty));
            if (match ? _active.Add(target) : _active.Remove(target)) Refresh(target, Setters.Select(s => s.Property));
        }

        bool Matches(object bound)
        {
            if (Equals(bound, Value)) return true;
            if (bound == null || Value == null) return false;
            if (TypeConversion.TryConvert(Value, bound.GetType(), out var v) && Equals(bound, v)) return true;
            return string.Equals(bound.ToString(), Value.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        // Each property takes the value of the last active trigger that sets it, else gets its own value back.
        static void Refresh(VisualElement target, IEnumerable<BindableProperty> properties)
        {
            var replaced = Replaced.GetOrCreateValue(target);
            foreach (var p in properties.Where(p => p != null).Distinct().ToList())
            {
                var winner = target.Triggers.OfType<DataTrigger>().Where(t => t._active.Contains(target))
                    .SelectMany(t => t.Setters).LastOrDefault(s => s.Property == p);
                if (winner != null)
                {
                    if (!replaced.ContainsKey(p)) replaced[p] = target.GetValue(p);
                    target.SetValueCore(p, winner.Value, SetFlags.KeepBinding);
                }
                else if (replaced.TryGetValue(p, out var original))
                {
                    replaced.Remove(p);
                    if (!target.ReapplyBinding(p)) target.SetValueCore(p, original, SetFlags.KeepBinding);
                }
            }
        }
    }
}
