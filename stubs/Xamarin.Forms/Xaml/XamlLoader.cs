// Stand-in for Xamarin.Forms.Xaml's runtime loader: builds an object tree from a parsed .xaml by reflection
// (types by xmlns, content properties, property elements, collections, attached properties, events, x:Name scopes,
// DataTemplates built on each CreateContent, setters, triggers, OnPlatform/OnIdiom, resource dictionaries).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    sealed partial class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        internal const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        readonly object root;
        readonly Type rootType;
        readonly string file;

        internal XamlLoader(object root, Type rootType, string file) { this.root = root; this.rootType = rootType; this.file = file; }

        // The x:Name scope of the page, or of one instance of a DataTemplate (falling back to the page's).
        sealed class Scope
        {
            public readonly Scope Parent;
            public readonly INameScope Forms;
            public readonly List<Action> Pending = new List<Action>();
            readonly Dictionary<string, object> names = new Dictionary<string, object>();
            public Scope(Scope parent, INameScope forms) { Parent = parent; Forms = forms; }
            public void Register(string name, object value) { names[name] = value; Forms?.RegisterName(name, value); }
            public bool TryFind(string name, out object value)
            {
                for (var s = this; s != null; s = s.Parent) if (s.names.TryGetValue(name, out value)) return true;
                value = null; return false;
            }
            public void RunPending() { var list = Pending.ToArray(); Pending.Clear(); foreach (var a in list) a(); }
        }

        // Where an element is being built: its name scope and the objects around it (innermost last), for resources.
        sealed class Ctx
        {
            public readonly Scope Scope;
            public readonly List<object> Ancestors;
            public Ctx(Scope scope, List<object> ancestors) { Scope = scope; Ancestors = ancestors; }
        }

        sealed class PendingReference : Exception { public PendingReference(string name) : base(name) { } }

        internal void LoadRoot(XElement e)
        {
            INameScope ns = null;
            if (root is BindableObject bo) NameScope.SetNameScope(bo, ns = new NameScope());
            var ctx = new Ctx(new Scope(null, ns), new List<object>());
            try
            {
                RegisterName(root, e, ctx);
                ApplyMembers(root, e, ctx);
                ctx.Scope.RunPending();
            }
            catch (Exception ex) when (!(ex is XamlParseException)) { throw Error(e, ex); }
        }

        // ---- errors ----
        XamlParseException Error(IXmlLineInfo where, string message, Exception inner = null)
        {
            var pos = where != null && where.HasLineInfo() ? $"({where.LineNumber},{where.LinePosition})" : "";
            return new XamlParseException($"{file}{pos}: {message}", inner);
        }
        XamlParseException Error(IXmlLineInfo where, Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            if (ex is PendingReference) return Error(where, $"x:Reference: no element named '{ex.Message}'");
            return ex as XamlParseException ?? Error(where, ex.GetType().Name + ": " + ex.Message, ex);
        }

        // ---- elements ----
        object Build(XElement e, Ctx ctx)
        {
            try
            {
                var type = ResolveType(e.Name, (string)e.Attribute(X + "TypeArguments"), e);
                if (type.Name == "DataTemplate" || type.Name == "ControlTemplate") return MakeTemplate(type, e, ctx);
                if (type.IsGenericType && (type.Name == "OnPlatform`1" || type.Name == "OnIdiom`1"))
                    return EvaluateOn(e, ctx, type.GetGenericArguments()[0], type.Name == "OnIdiom`1");
                if (!e.HasElements && (type == typeof(string) || type.IsValueType || type == typeof(Uri) || type == typeof(Type)))
                    return ConvertString(Text(e) ?? "", type, null, e, ctx);
                var obj = Create(type, e, ctx, out var consumed);
                RegisterName(obj, e, ctx);
                ApplyMembers(obj, e, ctx, consumed);
                return obj;
            }
            catch (Exception ex) when (!(ex is XamlParseException)) { throw Error(e, ex); }
        }

        object Create(Type type, XElement e, Ctx ctx, out HashSet<string> consumed)
        {
            consumed = null;
            // Without a parameterless constructor, this stub calls the constructor with the most
            // parameters whose parameter names all match plain attributes, ignoring case.
            // Xamarin.Forms instead takes those attribute names from each parameter's
            // ParameterAttribute.
            if (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(type);
            // No parameterless constructor (DataTrigger...): match constructor parameters to attributes by name.
            foreach (var c in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var ps = c.GetParameters();
                var attrs = ps.Select(p => e.Attributes().FirstOrDefault(a => a.Name.Namespace == XNamespace.None &&
                    string.Equals(a.Name.LocalName, p.Name, StringComparison.OrdinalIgnoreCase))).ToArray();
                if (ps.Length == 0 || attrs.Any(a => a == null)) continue;
                var args = ps.Select((p, i) => Coerce(ProvideIfMarkup(attrs[i].Value, attrs[i], ctx, p.ParameterType), p.ParameterType, null, attrs[i], ctx)).ToArray();
                consumed = new HashSet<string>(attrs.Select(a => a.Name.LocalName));
                return c.Invoke(args);
            }
            throw Error(e, $"{type.FullName} has no public parameterless constructor");
        }

        void RegisterName(object obj, XElement e, Ctx ctx)
        {
            var name = (string)e.Attribute(X + "Name");
            if (name == null) return;
            ctx.Scope.Register(name, obj);
            var styleId = obj.GetType().GetProperty("StyleId");
            if (styleId != null && styleId.CanWrite && styleId.GetValue(obj) == null) styleId.SetValue(obj, name);
        }

        void ApplyMembers(object obj, XElement e, Ctx ctx, HashSet<string> consumed = null)
        {
            ctx.Ancestors.Add(obj);
            try
            {
                var children = e.Elements().Where(c => !IsIgnorable(c, c.Name)).ToList();
                // Resources first, so that the element's own attributes and children can use them.
                foreach (var c in children.Where(c => c.Name.LocalName.EndsWith(".Resources"))) ApplyPropertyElement(obj, c, ctx);
                var attrs = e.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace != X && !IsIgnorable(e, a.Name)
                                                      && !(consumed?.Contains(a.Name.LocalName) ?? false))
                             .OrderBy(a => a.Name.LocalName == "Property" || a.Name.LocalName == "TargetType" ? 0 : 1).ToList();
                foreach (var a in attrs) ApplyAttribute(obj, a, e, ctx);
                foreach (var c in children)
                {
                    if (c.Name.LocalName.EndsWith(".Resources")) continue;
                    if (c.Name.LocalName.Contains('.')) ApplyPropertyElement(obj, c, ctx);
                    else AddContent(obj, c, Build(c, ctx), ctx);
                }
                var text = children.Count == 0 ? Text(e) : null;
                if (!string.IsNullOrEmpty(text))
                {
                    var cp = ContentPropertyName(obj.GetType()) ?? throw Error(e, $"{obj.GetType().Name} has no content property for its text");
                    Assign(obj, GetMember(obj.GetType(), cp, e), text, e, ctx);
                }
            }
            finally { ctx.Ancestors.RemoveAt(ctx.Ancestors.Count - 1); }
        }

        void ApplyAttribute(object obj, XAttribute a, XElement e, Ctx ctx, bool retry = false)
        {
            try
            {
                var local = a.Name.LocalName;
                Member m;
                int dot = local.LastIndexOf('.');
                if (dot > 0)
                {
                    var ownerNs = a.Name.Namespace == XNamespace.None ? e.GetDefaultNamespace() : a.Name.Namespace;
                    var owner = ResolveType(ownerNs + local.Substring(0, dot), null, e);
                    m = owner.IsInstanceOfType(obj) ? GetMember(obj.GetType(), local.Substring(dot + 1), a) : GetAttached(owner, local.Substring(dot + 1), a);
                }
                else m = GetMember(obj.GetType(), local, a);
                if (m.Event != null) { HookEvent(obj, m.Event, a.Value, a); return; }
                object value;
                try { value = ProvideIfMarkup(a.Value, a, ctx, TargetTypeOf(obj, m)); }
                catch (PendingReference) when (!retry) { ctx.Scope.Pending.Add(() => ApplyAttribute(obj, a, e, ctx, true)); return; }
                Assign(obj, m, value, a, ctx);
            }
            catch (PendingReference r) { throw Error(a, $"x:Reference: no element named '{r.Message}'"); }
            catch (Exception ex) when (!(ex is XamlParseException)) { throw Error(a, ex); }
        }

        void ApplyPropertyElement(object obj, XElement pe, Ctx ctx)
        {
            try
            {
                var local = pe.Name.LocalName;
                int dot = local.LastIndexOf('.');
                var owner = ResolveType(pe.Name.Namespace + local.Substring(0, dot), null, pe);
                var name = local.Substring(dot + 1);
                var attached = !owner.IsInstanceOfType(obj);
                var m = attached ? GetAttached(owner, name, pe) : GetMember(obj.GetType(), name, pe);
                var elems = pe.Elements().Where(c => !IsIgnorable(c, c.Name)).ToList();
                if (elems.Count == 0) { var t = Text(pe); if (!string.IsNullOrEmpty(t)) Assign(obj, m, t, pe, ctx); return; }
                if (!attached && m.Prop != null && m.Prop.CanRead)
                {
                    var current = m.Prop.GetValue(obj);
                    bool settable = m.Prop.CanWrite && m.Prop.GetSetMethod() != null || m.BP != null;
                    if (current != null && (!settable || elems.Count > 1 || !IsInstanceOrConvertible(elems[0], m.Type, pe)))
                    {
                        foreach (var c in elems) AddToCollection(current, c, Build(c, ctx), ctx);
                        return;
                    }
                    if (current == null && IsDictionary(m.Type) && elems.Count > 0 && !IsDictionaryElement(elems[0], pe))
                    {
                        var dict = Activator.CreateInstance(m.Type);
                        foreach (var c in elems) AddToCollection(dict, c, Build(c, ctx), ctx);
                        Assign(obj, m, dict, pe, ctx);
                        return;
                    }
                }
                if (elems.Count > 1) throw Error(elems[1], $"property {name} takes a single value");
                Assign(obj, m, Build(elems[0], ctx), elems[0], ctx);
            }
            catch (Exception ex) when (!(ex is XamlParseException)) { throw Error(pe, ex); }
        }

        // Whether the element `c` (not yet built) gives a value of `type` rather than an item of a collection.
        bool IsInstanceOrConvertible(XElement c, Type type, XElement where)
        {
            var t = ResolveType(c.Name, (string)c.Attribute(X + "TypeArguments"), c);
            if (t.IsGenericType && (t.Name == "OnPlatform`1" || t.Name == "OnIdiom`1")) t = t.GetGenericArguments()[0];
            if (t.Name == "DataTemplate" || t.Name == "ControlTemplate") return type.IsAssignableFrom(t);
            if (type.IsAssignableFrom(t) || Nullable.GetUnderlyingType(type) == t) return true;
            return FindImplicit(t, type) != null;
        }

        static bool IsDictionary(Type t) { for (; t != null; t = t.BaseType) if (t.Name == "ResourceDictionary") return true; return false; }
        bool IsDictionaryElement(XElement c, XElement where) => IsDictionary(ResolveType(c.Name, null, c));

        void AddContent(object obj, XElement c, object value, Ctx ctx)
        {
            var type = obj.GetType();
            if (IsDictionary(type)) { AddToCollection(obj, c, value, ctx); return; }
            var cp = ContentPropertyName(type);
            if (cp == null)
            {
                if (FindAdd(type, value) != null) { AddToCollection(obj, c, value, ctx); return; }
                throw Error(c, $"{type.FullName} has no content property for <{c.Name.LocalName}>");
            }
            var m = GetMember(type, cp, c);
            var current = m.Prop != null && m.Prop.CanRead ? m.Prop.GetValue(obj) : null;
            if (current != null && !(current is string) && !m.Type.IsInstanceOfType(value) && FindAdd(current.GetType(), value) != null)
                AddToCollection(current, c, value, ctx);
            else Assign(obj, m, value, c, ctx);
        }

        void AddToCollection(object coll, XElement c, object value, Ctx ctx)
        {
            if (IsDictionary(coll.GetType()))
            {
                var key = (string)c.Attribute(X + "Key");
                // An element without x:Key throws here, so an implicit Style is refused in this
                // stub; Xamarin.Forms adds such a Style keyed by the full name of its TargetType.
                if (key == null) throw Error(c, "a resource needs an x:Key");
                var add = coll.GetType().GetMethod("Add", new[] { typeof(string), typeof(object) }) ?? throw Error(c, "ResourceDictionary has no Add(string, object)");
                add.Invoke(coll, new[] { key, value });
                return;
            }
            var m = FindAdd(coll.GetType(), value) ?? throw Error(c, $"cannot add {value?.GetType().Name ?? "null"} to {coll.GetType().Name}");
            m.Invoke(coll, new[] { Coerce(value, m.GetParameters()[0].ParameterType, null, c, ctx) });
        }

        static MethodInfo FindAdd(Type t, object value)
        {
            bool Fits(MethodInfo m) { var ps = m.GetParameters(); return m.Name == "Add" && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)); }
            return t.GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(Fits)
                ?? t.GetInterfaces().SelectMany(i => i.GetMethods()).FirstOrDefault(Fits);
        }

        // ---- DataTemplate: the child subtree is built anew on each CreateContent(), with its own name scope ----
        object MakeTemplate(Type type, XElement e, Ctx ctx)
        {
            var content = e.Elements().FirstOrDefault(c => !c.Name.LocalName.Contains('.') && !IsIgnorable(c, c.Name));
            var outer = ctx.Scope;
            var ancestors = ctx.Ancestors.ToArray();
            Func<object> factory = () =>
            {
                if (content == null) return null;
                var scope = new Scope(outer, new NameScope());
                var inner = new Ctx(scope, new List<object>(ancestors));
                var value = Build(content, inner);
                scope.RunPending();
                if (value is BindableObject bo) NameScope.SetNameScope(bo, scope.Forms);
                return value;
            };
            var ctor = type.GetConstructor(new[] { typeof(Func<object>) }) ?? throw Error(e, $"{type.FullName} has no constructor taking Func<object>");
            return ctor.Invoke(new object[] { factory });
        }

        // ---- OnPlatform<T> / OnIdiom<T> elements: the value for this device, converted to T ----
        object EvaluateOn(XElement e, Ctx ctx, Type t, bool idiom)
        {
            var key = idiom ? DeviceIdiom() : Device.RuntimePlatform;
            object raw = null; bool found = false; XObject where = e;
            foreach (var on in e.Elements().Where(c => c.Name.LocalName == "On"))
            {
                var platforms = ((string)on.Attribute("Platform") ?? "").Split(',').Select(p => p.Trim());
                if (!platforms.Contains(key)) continue;
                var va = on.Attribute("Value");
                var child = on.Elements().FirstOrDefault();
                raw = va != null ? ProvideIfMarkup(va.Value, va, ctx, t) : child != null ? Build(child, ctx) : Text(on);
                where = (XObject)va ?? on; found = true;
                break;
            }
            if (!found)
            {
                var a = e.Attribute(key) ?? e.Attribute("Default");
                if (a != null) { raw = ProvideIfMarkup(a.Value, a, ctx, t); where = a; found = true; }
            }
            if (!found) return t.IsValueType ? Activator.CreateInstance(t) : null;
            return Coerce(raw, t, null, where, ctx);
        }

        static string DeviceIdiom() => Device.Idiom.ToString();

        // ---- events: the handler is a method of the x:Class instance, of any visibility ----
        void HookEvent(object obj, EventInfo ev, string handler, IXmlLineInfo where)
        {
            var nparams = ev.EventHandlerType.GetMethod("Invoke").GetParameters().Length;
            for (var t = rootType; t != null; t = t.BaseType)
                foreach (var method in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).Where(mi => mi.Name == handler && mi.GetParameters().Length == nparams))
                {
                    var d = Delegate.CreateDelegate(ev.EventHandlerType, root, method, false);
                    if (d != null) { ev.AddEventHandler(obj, d); return; }
                }
            throw Error(where, $"no method {handler} on {rootType.FullName} to handle {ev.DeclaringType.Name}.{ev.Name} ({ev.EventHandlerType.Name})");
        }

        // ---- text and namespaces ----
        static string Text(XElement e)
        {
            var t = string.Concat(e.Nodes().OfType<XText>().Select(n => n.Value)).Trim();
            return e.Nodes().OfType<XText>().Any() ? t : null;
        }

        static bool IsIgnorable(XElement scope, XName name)
        {
            var ns = name.NamespaceName;
            if (ns == "" || ns == FormsNs || name.Namespace == X || ns.StartsWith("clr-namespace:") || ns.StartsWith("using:")) return false;
            if (ns == "http://schemas.openxmlformats.org/markup-compatibility/2006" || ns == "http://xamarin.com/schemas/2014/forms/design") return true;
            var ignorable = scope.AncestorsAndSelf().Select(a => (string)a.Attribute(XName.Get("Ignorable", "http://schemas.openxmlformats.org/markup-compatibility/2006")))
                                 .Where(v => v != null).SelectMany(v => v.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            return ignorable.Any(p => scope.GetNamespaceOfPrefix(p)?.NamespaceName == ns);
        }
    }
}
