// Stand-in for Xamarin.Forms: Device (an Android phone), OnPlatform/OnIdiom, DependencyService and Command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>What the platform project calls first (MainActivity: Forms.Init(...)).</summary>
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static void Init() => IsInitialized = true;
    }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";

        public static string RuntimePlatform => Android;
        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;

        // One "main thread": the app's code runs where it is called, so these run the work right away.
        public static void BeginInvokeOnMainThread(Action action) => action();
        public static Task InvokeOnMainThreadAsync(Action action) { action(); return Task.CompletedTask; }
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => funcTask();
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => Task.FromResult(func());
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => funcTask();

        /// <summary>Font sizes of an Android phone.</summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }
    }

    [ContentProperty(nameof(Value))]
    public class On
    {
        [TypeConverter(typeof(ListStringTypeConverter))]
        public IList<string> Platform { get; set; } = new List<string>();
        public object Value { get; set; }
    }

    /// <summary>A value per platform; converts to the value of Device.RuntimePlatform (Android), else Default.</summary>
    [ContentProperty(nameof(Platforms))]
    public class OnPlatform<T>
    {
        T _android, _ios;
        bool _hasAndroid, _hasIos;

        public IList<On> Platforms { get; } = new List<On>();
        public T Default { get; set; }
        public T Android { get => _android; set { _android = value; _hasAndroid = true; } }
        public T iOS { get => _ios; set { _ios = value; _hasIos = true; } }

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            if (onPlatform == null) return default;
            var on = onPlatform.Platforms.FirstOrDefault(o => o.Platform?.Contains(Device.RuntimePlatform) == true);
            if (on != null) return (T)TypeConversion.ConvertTo(on.Value, typeof(T));
            if (Device.RuntimePlatform == Device.Android && onPlatform._hasAndroid) return onPlatform._android;
            if (Device.RuntimePlatform == Device.iOS && onPlatform._hasIos) return onPlatform._ios;
            return onPlatform.Default;
        }
    }

    /// <summary>A value per idiom; converts to the value of Device.Idiom (Phone), else Default.</summary>
    public class OnIdiom<T>
    {
        readonly Dictionary<TargetIdiom, T> _values = new Dictionary<TargetIdiom, T>();

        public T Phone { get => Get(TargetIdiom.Phone); set => _values[TargetIdiom.Phone] = value; }
        public T Tablet { get => Get(TargetIdiom.Tablet); set => _values[TargetIdiom.Tablet] = value; }
        public T Desktop { get => Get(TargetIdiom.Desktop); set => _values[TargetIdiom.Desktop] = value; }
        public T Default { get; set; }

        T Get(TargetIdiom idiom) => _values.TryGetValue(idiom, out var v) ? v : Default;

        public static implicit operator T(OnIdiom<T> onIdiom) => onIdiom == null ? default : onIdiom.Get(Device.Idiom);
    }

    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    /// <summary>Platform services registered by the host; Get returns the one global instance (or a new one).</summary>
    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> Types = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();
        static readonly object Gate = new object();

        public static void Register<T>() where T : class => Register<T, T>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (Gate) { Types[typeof(T)] = typeof(TImpl); Instances.Remove(typeof(T)); }
        }

        public static void RegisterSingleton<T>(T instance) where T : class
        {
            lock (Gate) { Types[typeof(T)] = instance.GetType(); Instances[typeof(T)] = instance; }
        }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (Gate)
            {
                if (!Types.TryGetValue(typeof(T), out var impl)) return null;
                if (fetchTarget == DependencyFetchTarget.NewInstance) return (T)Activator.CreateInstance(impl);
                if (!Instances.TryGetValue(typeof(T), out var obj)) Instances[typeof(T)] = obj = Activator.CreateInstance(impl);
                return (T)obj;
            }
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        public Command(Action<object> execute) { _execute = execute ?? throw new ArgumentNullException(nameof(execute)); }
        public Command(Action execute) : this(o => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }
        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute) { _canExecute = canExecute; }
        public Command(Action execute, Func<bool> canExecute) : this(execute) { _canExecute = canExecute == null ? null : new Func<object, bool>(o => canExecute()); }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;
        public void Execute(object parameter) => _execute(parameter);
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
