// Stand-in for Xamarin.Forms: GestureRecognizer, TapGestureRecognizer and PinchGestureRecognizer. A touch is SendTapped(view), called by the host or a test; the host has no pinch.
using System;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>An element that takes gesture recognizers (Span); they share its BindingContext.</summary>
    public class GestureElement : Element
    {
        readonly System.Collections.ObjectModel.ObservableCollection<IGestureRecognizer> _gestures = new System.Collections.ObjectModel.ObservableCollection<IGestureRecognizer>();

        public GestureElement()
        {
            _gestures.CollectionChanged += (s, e) =>
            {
                foreach (var g in e.OldItems ?? new IGestureRecognizer[0]) if (g is Element el && el.Parent == this) el.Parent = null;
                foreach (var g in e.NewItems ?? new IGestureRecognizer[0]) if (g is Element el) el.Parent = this;
            };
        }

        public System.Collections.Generic.IList<IGestureRecognizer> GestureRecognizers => _gestures;

        protected override void OnBindingContextChanged()
        {
            foreach (var g in _gestures) if (g is BindableObject b) SetInheritedBindingContext(b, BindingContext);
            base.OnBindingContextChanged();
        }
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
        protected GestureRecognizer() { }
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }

        public event EventHandler Tapped;

        /// <summary>Stand-in: the user taps the view that holds this recognizer (NumberOfTapsRequired times):
        /// raises Tapped(sender) and executes Command with CommandParameter.</summary>
        public void SendTapped(View sender)
        {
            var parameter = CommandParameter;
            Tapped?.Invoke(sender, EventArgs.Empty);
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(parameter)) cmd.Execute(parameter);
        }
    }

    public enum GestureStatus { Started, Running, Completed, Canceled }

    /// <summary>No pinch here (the host has no two fingers): the app's handler only reads these.</summary>
    public class PinchGestureUpdatedEventArgs : EventArgs
    {
        public GestureStatus Status { get; }
        public double Scale { get; }
        public Point ScaleOrigin { get; }
    }

    public sealed class PinchGestureRecognizer : GestureRecognizer
    {
        public event EventHandler<PinchGestureUpdatedEventArgs> PinchUpdated;
    }
}
