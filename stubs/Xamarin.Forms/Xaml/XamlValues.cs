// Stand-in for Xamarin.Forms.Xaml's runtime loader, second part: members, types by xmlns, markup extensions
// ({Binding}, {StaticResource}, {x:Static}, {x:Reference}, {x:Null}, {x:Type}, {OnPlatform}, {OnIdiom})
// and string conversion.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    sealed partial class XamlLoader
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const BindingFlags PublicStatic = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        static readonly object Unset = new object();

        static readonly Dictionary<string, Type> XTypes = new Dictionary<string, Type> {
            ["String"] = typeof(string), ["Boolean"] = typeof(bool), ["Double"] = typeof(double), ["Single"] = typeof(float),
            ["Int16"] = typeof(short), ["Int32"] = typeof(int), ["Int64"] = typeof(long), ["Byte"] = typeof(byte), ["Char"] = typeof(char),
            ["Decimal"] = typeof(decimal), ["Object"] = typeof(object), ["TimeSpan"] = typeof(TimeSpan), ["Uri"] = typeof(Uri) };

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static readonly Dictionary<(Type, string, bool), Member> memberCache = new Dictionary<(Type, string, bool), Member>();
        static readonly Dictionary<Type, string> contentCache = new Dictionary<Type, string>();

        sealed class Member
        {
            public string Name; public PropertyInfo Prop; public BindableProperty BP; public EventInfo Event;
            public MethodInfo Setter; public Type Type; public MemberInfo Attrs; public bool Attached;
        }

        static XElement ScopeOf(XObject where) => where as XElement ?? where?.Parent;

        // ---- members ----
        Member GetMember(Type t, string name, XObject where)
        {
            lock (memberCache) if (memberCache.TryGetValue((t, name, false), out var cached)) return cached;
            var m = new Member { Name = name };
            for (var x = t; x != null && m.Prop == null; x = x.BaseType)
                m.Prop = x.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                          .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
            m.BP = t.GetField(name + "Property", PublicStatic)?.GetValue(null) as BindableProperty;
            if (m.Prop == null && m.BP == null)
                m.Event = t.GetEvents(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(ev => ev.Name == name);
            if (m.Prop == null && m.BP == null && m.Event == null)
                throw Error(where, $"{t.FullName} has no property, bindable property or event named {name}");
            m.Type = m.Prop?.PropertyType ?? m.BP?.ReturnType;
            m.Attrs = m.Prop;
            lock (memberCache) memberCache[(t, name, false)] = m;
            return m;
        }

        Member GetAttached(Type owner, string name, XObject where)
        {
            lock (memberCache) if (memberCache.TryGetValue((owner, name, true), out var cached)) return cached;
            var m = new Member { Name = name, Attached = true };
            m.BP = owner.GetField(name + "Property", PublicStatic)?.GetValue(null) as BindableProperty;
            m.Setter = owner.GetMethods(PublicStatic).FirstOrDefault(mi => mi.Name == "Set" + name && mi.GetParameters().Length == 2);
            if (m.BP == null && m.Setter == null) throw Error(where, $"{owner.FullName} has no attached property {name}");
            m.Type = m.BP?.ReturnType ?? m.Setter.GetParameters()[1].ParameterType;
            m.Attrs = owner.GetMethods(PublicStatic).FirstOrDefault(mi => mi.Name == "Get" + name && mi.GetParameters().Length == 1);
            lock (memberCache) memberCache[(owner, name, true)] = m;
            return m;
        }

        // A Setter's (or property Trigger's) Value takes the type of its Property.
        static Type TargetTypeOf(object target, Member m)
        {
            if (m.Type == typeof(object) && m.Name == "Value" &&
                target.GetType().GetProperty("Property")?.GetValue(target) is BindableProperty bp) return bp.ReturnType;
            return m.Type;
        }

        void Assign(object target, Member m, object value, XObject where, Ctx ctx)
        {
            if (value == Unset) return;
            if (value is BindingBase binding && (m.Type == null || m.Type == typeof(object) || !m.Type.IsInstanceOfType(binding)))
            {
                if (m.BP == null || !(target is BindableObject b)) throw Error(where, $"cannot bind {m.Name}: it is not a bindable property of {target.GetType().Name}");
                b.SetBinding(m.BP, binding);
                return;
            }
            var v = Coerce(value, TargetTypeOf(target, m), m.Attrs, where, ctx);
            if (m.BP != null && target is BindableObject bo && (m.Attached || m.Prop?.GetSetMethod() == null)) bo.SetValue(m.BP, v);
            else if (m.Attached) m.Setter.Invoke(null, new[] { target, v });
            else if (m.Prop?.GetSetMethod() != null) m.Prop.SetValue(target, v);
            else throw Error(where, $"{target.GetType().Name}.{m.Name} is read-only");
        }

        string ContentPropertyName(Type type)
        {
            lock (contentCache) if (contentCache.TryGetValue(type, out var cached)) return cached;
            string name = null;
            for (var t = type; t != null && name == null; t = t.BaseType)
            {
                var attr = t.GetCustomAttributes(false).FirstOrDefault(a => a.GetType().Name == "ContentPropertyAttribute");
                name = attr?.GetType().GetProperty("Name")?.GetValue(attr) as string;
            }
            lock (contentCache) contentCache[type] = name;
            return name;
        }

        // ---- types ----
        Type ResolveType(XName name, string typeArgs, XObject where)
        {
            var ns = name.NamespaceName; var local = name.LocalName;
            if (name.Namespace == X)
                return XTypes.TryGetValue(local, out var xt) ? xt : throw Error(where, $"x:{local} is not a supported type");
            string clrNs, asm = null;
            // Only the Xamarin.Forms xmlns, the empty namespace, clr-namespace: and using: are
            // mapped here; Xamarin.Forms also maps other xmlns URIs declared through
            // XmlnsDefinitionAttribute, which this stub never reads.
            if (ns == FormsNs || ns == "") clrNs = "Xamarin.Forms";
            else if (ns.StartsWith("clr-namespace:") || ns.StartsWith("using:"))
            {
                var parts = ns.Substring(ns.IndexOf(':') + 1).Split(';');
                clrNs = parts[0].Trim();
                asm = parts.Skip(1).Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("assembly="))?.Substring(9);
            }
            else throw Error(where, $"unknown xmlns \"{ns}\" for {local}");
            var args = string.IsNullOrEmpty(typeArgs) ? null : typeArgs.Split(',').Select(a => ResolveTypeName(a.Trim(), ScopeOf(where))).ToArray();
            var full = clrNs + "." + local + (args != null ? "`" + args.Length : "");
            var t = FindType(full, asm);
            if (t == null)
            {
                var prefix = ScopeOf(where)?.GetPrefixOfNamespace(name.Namespace);
                throw Error(where, $"type {(prefix != null ? prefix + ":" : "")}{local} not found: no {full}{(asm != null ? " (assembly " + asm + ")" : "")} in the app or the Xamarin.Forms stand-in");
            }
            return args != null ? t.MakeGenericType(args) : t;
        }

        Type ResolveTypeName(string qname, XElement scope)
        {
            int i = qname.IndexOf(':');
            var ns = i < 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(qname.Substring(0, i));
            if (ns == null) throw Error(scope, $"undeclared xmlns prefix in \"{qname}\"");
            return ResolveType(ns + qname.Substring(i + 1), null, scope);
        }

        Type FindType(string full, string asmName)
        {
            var key = full + "," + asmName + "," + rootType.Assembly.FullName;
            lock (typeCache) if (typeCache.TryGetValue(key, out var cached)) return cached;
            var candidates = new List<Assembly> { typeof(BindableObject).Assembly, rootType.Assembly };
            var loaded = AppDomain.CurrentDomain.GetAssemblies();
            if (asmName != null)
            {
                var named = loaded.FirstOrDefault(a => a.GetName().Name == asmName);
                if (named == null) try { named = Assembly.Load(new AssemblyName(asmName)); } catch (Exception) { }
                if (named != null) candidates.Insert(0, named);
            }
            var t = candidates.Concat(loaded).Select(a => a.GetType(full)).FirstOrDefault(x => x != null);
            lock (typeCache) typeCache[key] = t;
            return t;
        }

        BindableProperty ResolveBindableProperty(string s, XElement scope, Ctx ctx)
        {
            s = s.Trim();
            int dot = s.LastIndexOf('.');
            Type owner = dot > 0 ? ResolveTypeName(s.Substring(0, dot), scope)
                : Enumerable.Range(0, ctx.Ancestors.Count).Reverse().Select(i => ctx.Ancestors[i].GetType().GetProperty("TargetType")?.GetValue(ctx.Ancestors[i]) as Type)
                            .FirstOrDefault(t => t != null) ?? throw Error(scope, $"no TargetType to resolve the property {s}");
            var name = s.Substring(dot + 1);
            return owner.GetField(name + "Property", PublicStatic)?.GetValue(null) as BindableProperty
                ?? throw Error(scope, $"{owner.FullName} has no bindable property {name}");
        }

        // ---- markup extensions ----
        sealed class Markup { public string Name; public List<KeyValuePair<string, object>> Args = new List<KeyValuePair<string, object>>(); }

        object ProvideIfMarkup(string raw, XObject where, Ctx ctx, Type hint)
        {
            if (raw.StartsWith("{}")) return raw.Substring(2);
            if (!raw.StartsWith("{")) return raw;
            int i = 0;
            return Provide(ParseMarkup(raw, ref i, where), where, ctx, hint);
        }

        Markup ParseMarkup(string s, ref int i, XObject where)
        {
            var m = new Markup();
            i++; SkipWs(s, ref i);
            int start = i;
            while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != ',' && s[i] != '}') i++;
            m.Name = s.Substring(start, i - start);
            while (true)
            {
                SkipWs(s, ref i);
                if (i >= s.Length) throw Error(where, $"unterminated markup extension \"{s}\"");
                if (s[i] == '}') { i++; return m; }
                if (s[i] == ',') { i++; continue; }
                var piece = ParsePiece(s, ref i, where, true);
                SkipWs(s, ref i);
                if (i < s.Length && s[i] == '=' && piece is string key)
                {
                    i++; SkipWs(s, ref i);
                    m.Args.Add(new KeyValuePair<string, object>(key, ParsePiece(s, ref i, where, false)));
                }
                else m.Args.Add(new KeyValuePair<string, object>(null, piece));
            }
        }

        object ParsePiece(string s, ref int i, XObject where, bool stopAtEquals)
        {
            if (s[i] == '{') return ParseMarkup(s, ref i, where);
            if (s[i] == '\'' || s[i] == '"')
            {
                char q = s[i]; int end = s.IndexOf(q, i + 1);
                if (end < 0) throw Error(where, $"unterminated quote in \"{s}\"");
                var v = s.Substring(i + 1, end - i - 1); i = end + 1; return v;
            }
            var sb = new StringBuilder();
            while (i < s.Length && s[i] != ',' && s[i] != '}' && !(stopAtEquals && s[i] == '='))
            {
                if (s[i] == '\\' && i + 1 < s.Length) i++;
                sb.Append(s[i++]);
            }
            return sb.ToString().Trim();
        }

        static void SkipWs(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        object Provide(Markup m, XObject where, Ctx ctx, Type hint)
        {
            var scope = ScopeOf(where);
            int colon = m.Name.IndexOf(':');
            var ns = colon < 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(m.Name.Substring(0, colon));
            var local = m.Name.Substring(colon + 1);
            if (local.EndsWith("Extension")) local = local.Substring(0, local.Length - 9);
            object Eval(object v) => v is Markup mm ? Provide(mm, where, ctx, null) : v;
            object Arg(string key) => Eval(m.Args.FirstOrDefault(a => a.Key == null || string.Equals(a.Key, key, StringComparison.OrdinalIgnoreCase)).Value);
            object Pick(string key)
            {
                var a = m.Args.FirstOrDefault(x => x.Key == key);
                if (a.Key == null) a = m.Args.FirstOrDefault(x => x.Key == "Default");
                // With neither this key nor Default, Unset comes back and Assign leaves the member
                // untouched, whereas Xamarin.Forms' OnPlatform and OnIdiom give the property's
                // default value.
                return a.Key == null ? Unset : hint == null ? Eval(a.Value) : Coerce(Eval(a.Value), hint, null, where, ctx);
            }
            if (ns == X)
                switch (local)
                {
                    case "Null": return null;
                    case "Type": return ResolveTypeName((string)Arg("TypeName"), scope);
                    case "Reference":
                        var name = (string)Arg("Name");
                        return ctx.Scope.TryFind(name, out var r) ? r : throw new PendingReference(name);
                    case "Static":
                        var member = (string)Arg("Member");
                        int dot = member.LastIndexOf('.');
                        var type = ResolveTypeName(member.Substring(0, dot), scope);
                        var mname = member.Substring(dot + 1);
                        var f = type.GetField(mname, PublicStatic);
                        if (f != null) return f.GetValue(null);
                        var p = type.GetProperty(mname, PublicStatic);
                        if (p != null) return p.GetValue(null);
                        throw Error(where, $"x:Static: {type.FullName} has no static member {mname}");
                }
            else if (ns == XNamespace.None || ns.NamespaceName == FormsNs)
                switch (local)
                {
                    case "Binding":
                    case "TemplateBinding":
                        var btype = FindType("Xamarin.Forms." + local, null) ?? throw Error(where, $"Xamarin.Forms.{local} is missing");
                        var b = Activator.CreateInstance(btype);
                        foreach (var a in m.Args)
                        {
                            var prop = btype.GetProperty(a.Key ?? "Path") ?? throw Error(where, $"{local} has no option {a.Key}");
                            prop.SetValue(b, Coerce(Eval(a.Value), prop.PropertyType, prop, where, ctx));
                        }
                        return b;
                    case "StaticResource":
                        var key = (string)Arg("Key");
                        return TryFindResource(key, ctx, out var value) ? value : throw Error(where, $"StaticResource not found for key {key}");
                    case "OnPlatform": return Pick(Device.RuntimePlatform);
                    case "OnIdiom": return Pick(DeviceIdiom());
                }
            // Any other extension, such as DynamicResource or an app's own IMarkupExtension class,
            // fails here; Xamarin.Forms resolves such a type and calls its ProvideValue.
            throw Error(where, $"markup extension {{{m.Name}}} is not supported");
        }

        bool TryFindResource(string key, Ctx ctx, out object value)
        {
            for (int i = ctx.Ancestors.Count - 1; i >= 0; i--)
            {
                var o = ctx.Ancestors[i];
                var rd = o as ResourceDictionary;
                if (rd == null)
                {
                    var p = o.GetType().GetProperty("Resources", BindingFlags.Public | BindingFlags.Instance);
                    if (p != null && typeof(ResourceDictionary).IsAssignableFrom(p.PropertyType)) rd = p.GetValue(o) as ResourceDictionary;
                }
                if (rd != null && rd.TryGetValue(key, out value)) return true;
            }
            var app = Application.Current?.Resources;
            if (app != null && app.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        // ---- conversion ----
        object Coerce(object value, Type type, MemberInfo attrs, XObject where, Ctx ctx)
        {
            if (type == null || type == typeof(object)) return value;
            if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            var u = Nullable.GetUnderlyingType(type);
            if (u != null) return value is string e && e.Length == 0 ? null : Coerce(value, u, attrs, where, ctx);
            if (value is string s) return ConvertString(s, type, attrs, where, ctx);
            if (TypeConversion.TryConvert(value, type, out var result)) return result;
            throw Error(where, $"cannot assign a {value.GetType().Name} to a {type.Name}");
        }

        static MethodInfo FindImplicit(Type from, Type to) =>
            to.GetMethods(PublicStatic).Concat(from.GetMethods(PublicStatic))
              .FirstOrDefault(mi => mi.Name == "op_Implicit" && to.IsAssignableFrom(mi.ReturnType) && mi.GetParameters()[0].ParameterType.IsAssignableFrom(from));

        // A XAML string to `type`: [TypeConverter] on the property, then Core's TypeConversion (implicit operators,
        // [TypeConverter] on the type, enums, primitives...), then a static member of that name, Parse(string), ctor(string).
        object ConvertString(string s, Type type, MemberInfo attrs, XObject where, Ctx ctx)
        {
            if (type == typeof(string) || type == typeof(object)) return s;
            var t = s.Trim();
            if (type == typeof(Type)) return ResolveTypeName(t, ScopeOf(where));
            if (type == typeof(BindableProperty)) return ResolveBindableProperty(t, ScopeOf(where), ctx);
            try
            {
                var attr = attrs?.GetCustomAttribute<TypeConverterAttribute>();
                if (attr != null) return ((TypeConverter)Activator.CreateInstance(attr.ConverterType)).ConvertFromInvariantString(t);
                // A named size such as Large is always measured as for a Label; Xamarin.Forms'
                // FontSizeConverter measures it for the type of the element being set.
                if (type == typeof(double) && attrs?.Name == "FontSize" && Enum.TryParse(t, true, out NamedSize size)) return Device.GetNamedSize(size, typeof(Label));
                if (TypeConversion.TryConvert(t, type, out var result)) return result;
                var f = type.GetField(t, PublicStatic | BindingFlags.IgnoreCase);
                if (f != null && type.IsAssignableFrom(f.FieldType)) return f.GetValue(null);
                var p = type.GetProperty(t, PublicStatic | BindingFlags.IgnoreCase);
                if (p != null && type.IsAssignableFrom(p.PropertyType)) return p.GetValue(null);
                var parse = type.GetMethod("Parse", PublicStatic, null, new[] { typeof(string) }, null);
                if (parse != null && type.IsAssignableFrom(parse.ReturnType)) return parse.Invoke(null, new object[] { t });
                var ctor = type.GetConstructor(new[] { typeof(string) });
                if (ctor != null) return ctor.Invoke(new object[] { s });
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                throw Error(where, $"cannot convert \"{s}\" to {type.Name}: {ex.Message}", ex);
            }
            throw Error(where, $"cannot convert \"{s}\" to {type.Name}");
        }
    }
}
