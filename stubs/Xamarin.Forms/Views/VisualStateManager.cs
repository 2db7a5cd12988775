// Stand-in for Xamarin.Forms: VisualStateManager with VisualStateGroup/VisualState. GoToState applies the named state's
// setters to the element (and clears those of the group's previous state).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Xamarin.Forms
{
    public static class VisualStateManager
    {
        public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(IList<VisualStateGroup>), typeof(VisualElement), null,
            defaultValueCreator: b => new ObservableCollection<VisualStateGroup>());

        public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement visualElement) => (IList<VisualStateGroup>)visualElement.GetValue(VisualStateGroupsProperty);

        public static bool GoToState(VisualElement visualElement, string name)
        {
            if (!visualElement.IsSet(VisualStateGroupsProperty)) return false;
            bool found = false;
            // Every group that holds a state of that name is switched, and the result comes back
            // only after all groups; Xamarin.Forms stops at the first such group and returns true
            // there.
            foreach (var group in GetVisualStateGroups(visualElement))
            {
                var target = group.States.FirstOrDefault(s => s.Name == name);
                if (target == null) continue;
                found = true;
                if (group.CurrentState == target) continue;
                if (group.CurrentState != null) foreach (var setter in group.CurrentState.Setters) visualElement.ClearValue(setter.Property);
                foreach (var setter in target.Setters) visualElement.SetValue(setter.Property, setter.Value);
                group.CurrentState = target;
            }
            return found;
        }
    }

    [ContentProperty(nameof(States))]
    public sealed class VisualStateGroup
    {
        public string Name { get; set; }
        public IList<VisualState> States { get; } = new List<VisualState>();
        internal VisualState CurrentState { get; set; }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class VisualState
    {
        public string Name { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }
}
