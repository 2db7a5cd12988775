// Stand-in for Xamarin.Forms: Device (an Android phone), OnPlatform/OnIdiom, DependencyService and Command.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>What the platform project calls first (MainActivity: Forms.Init(...)), on the phone's main thread.</summary>
    public static class Forms
    {
        /// <summary>The phone's main thread (the host's main loop), taken where Init is called.</summary>
        internal static SynchronizationContext MainThread;

        public static void Init() => MainThread = SynchronizationContext.Current;
    }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";

        public static string RuntimePlatform => Android;
        public static TargetIdiom Idiom => TargetIdiom.Phone;

        /// <summary>Posts the action to the phone's main thread: it runs after the work in hand, as on a phone.</summary>
        public static void BeginInvokeOnMainThread(Action action) => Forms.MainThread.Post(_ => action(), null);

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

    /// <summary>A value per platform; converts to the value of Device.RuntimePlatform (Android), else Default.</summary>
    public class OnPlatform<T>
    {
        T _android, _ios;
        bool _hasAndroid, _hasIos;

        public T Default { get; set; }
        public T Android { get => _android; set { _android = value; _hasAndroid = true; } }
        public T iOS { get => _ios; set { _ios = value; _hasIos = true; } }

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            if (onPlatform == null) return default;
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
        public T Default { get; set; }

        T Get(TargetIdiom idiom) => _values.TryGetValue(idiom, out var v) ? v : Default;

        public static implicit operator T(OnIdiom<T> onIdiom) => onIdiom == null ? default : onIdiom.Get(Device.Idiom);
    }

    /// <summary>Platform services registered by the host; Get returns the one global instance.</summary>
    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> Types = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();
        static readonly object Gate = new object();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (Gate) { Types[typeof(T)] = typeof(TImpl); Instances.Remove(typeof(T)); }
        }

        public static T Get<T>() where T : class
        {
            lock (Gate)
            {
                if (!Types.TryGetValue(typeof(T), out var impl)) return null;
                if (!Instances.TryGetValue(typeof(T), out var obj)) Instances[typeof(T)] = obj = Activator.CreateInstance(impl);
                return (T)obj;
            }
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;

        public Command(Action<object> execute) { _execute = execute ?? throw new ArgumentNullException(nameof(execute)); }
        public Command(Action execute) : this(o => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => _execute(parameter);
    }
}
