// Stand-in for Xamarin.Forms.Xaml: the [XamlCompilation] attribute (kept for the app's pages; it changes nothing here).
using System;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Compile = 2 }

    // AllowMultiple: several partial files of one page carry it.
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, AllowMultiple = true)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }
}
