// Stand-in for Xamarin.Forms.Xaml: LoadFromXaml (finds the embedded .xaml of a class by its x:Class and builds it
// onto the instance), XamlParseException and XamlFilePathAttribute.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        static readonly Dictionary<Assembly, Dictionary<string, (string resource, XDocument doc)>> cache =
            new Dictionary<Assembly, Dictionary<string, (string, XDocument)>>();

        /// <summary>Builds the .xaml whose x:Class is <paramref name="callingType"/> onto <paramref name="view"/>.</summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var (resource, doc) = Find(callingType);
            var file = callingType.GetCustomAttribute<XamlFilePathAttribute>()?.FilePath ?? resource;
            new XamlLoader(view, callingType, file).LoadRoot(doc.Root);
            return view;
        }

        /// <summary>
        /// Finds the .xaml by loading every embedded .xaml resource of the assembly and matching
        /// its x:Class, whereas Xamarin.Forms maps types to resources through
        /// XamlResourceIdAttribute.
        /// </summary>
        static (string, XDocument) Find(Type type)
        {
            var asm = type.Assembly;
            Dictionary<string, (string, XDocument)> byClass;
            lock (cache)
            {
                if (!cache.TryGetValue(asm, out byClass))
                {
                    byClass = new Dictionary<string, (string, XDocument)>();
                    foreach (var name in asm.GetManifestResourceNames())
                    {
                        if (!name.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)) continue;
                        XDocument doc;
                        using (var stream = asm.GetManifestResourceStream(name))
                        {
                            try { doc = XDocument.Load(stream, LoadOptions.SetLineInfo); }
                            catch (XmlException e) { throw new XamlParseException(name + ": " + e.Message, e); }
                        }
                        var cls = (string)doc.Root.Attribute(XamlLoader.X + "Class");
                        if (cls != null && !byClass.ContainsKey(cls)) byClass[cls] = (name, doc);
                    }
                    cache[asm] = byClass;
                }
            }
            if (!byClass.TryGetValue(type.FullName, out var found))
                throw new XamlParseException($"No embedded .xaml with x:Class=\"{type.FullName}\" in assembly {asm.GetName().Name}");
            return found;
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        /// <summary>
        /// Without [CallerFilePath], which the Xamarin.Forms attribute has, FilePath stays empty
        /// unless a path is passed.
        /// </summary>
        public XamlFilePathAttribute(string filePath = "") { FilePath = filePath; }
        public string FilePath { get; }
    }
}
