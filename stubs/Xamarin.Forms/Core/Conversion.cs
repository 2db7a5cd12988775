// Stand-in for Xamarin.Forms: TypeConverter and the converters of the value types (strings from XAML and bindings).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type) { ConverterType = type; }
        public Type ConverterType { get; }
    }

    public abstract class TypeConverter
    {
        public abstract object ConvertFromInvariantString(string value);

        internal static double D(string s) => double.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        internal static double[] Ds(string s) => s.Split(',').Select(D).ToArray();
    }

    public class ColorTypeConverter : TypeConverter
    {
        /// <summary>
        /// Accepts only "#" hex strings and the names of Color's static fields, with an optional
        /// "Color." prefix. The ColorTypeConverter of Xamarin.Forms also parses the rgb(), rgba(),
        /// hsl() and hsla() forms, which throw here.
        /// </summary>
        public override object ConvertFromInvariantString(string value)
        {
            var v = value?.Trim() ?? throw new InvalidOperationException("Cannot convert null into Color");
            if (v.StartsWith("#")) return Color.FromHex(v);
            if (v.StartsWith("Color.", StringComparison.Ordinal)) v = v.Substring(6);
            var f = typeof(Color).GetField(v, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (f != null && f.FieldType == typeof(Color)) return f.GetValue(null);
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Color");
        }
    }

    public class ThicknessTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var d = Ds(value);
            switch (d.Length)
            {
                case 1: return new Thickness(d[0]);
                case 2: return new Thickness(d[0], d[1]);
                case 4: return new Thickness(d[0], d[1], d[2], d[3]);
                default: throw new InvalidOperationException($"Cannot convert \"{value}\" into Thickness");
            }
        }
    }

    public class CornerRadiusTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var d = Ds(value);
            // Any count other than four gives a uniform radius from the first number, so "1,2"
            // yields CornerRadius(1). Xamarin.Forms' converter takes only one or four values and
            // throws InvalidOperationException on the rest.
            return d.Length == 4 ? new CornerRadius(d[0], d[1], d[2], d[3]) : new CornerRadius(d[0]);
        }
    }

    public class GridLengthTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var v = (value ?? "").Trim();
            if (v.Equals("auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
            if (v == "*") return GridLength.Star;
            if (v.EndsWith("*")) return new GridLength(D(v.TrimEnd('*')), GridUnitType.Star);
            return new GridLength(D(v));
        }
    }

    public class LayoutOptionsConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var v = (value ?? "").Trim();
            if (v.StartsWith("LayoutOptions.")) v = v.Substring(14);
            var f = typeof(LayoutOptions).GetField(v, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (f == null) throw new InvalidOperationException($"Cannot convert \"{value}\" into LayoutOptions");
            return f.GetValue(null);
        }
    }

    /// <summary>Font sizes: a number, or a named size (Micro, Small, Medium, Large, Default...) as on an Android phone.</summary>
    public class FontSizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var v = (value ?? "").Trim();
            if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
            // A named size comes from the fixed Android-phone table of this stub's
            // Device.GetNamedSize, with no element type passed. In Xamarin.Forms the running
            // platform supplies the number.
            if (Enum.TryParse(v.Replace("NamedSize.", ""), true, out NamedSize size)) return Device.GetNamedSize(size, (Type)null);
            throw new InvalidOperationException($"Cannot convert \"{value}\" into font size");
        }
    }

    public class TextAlignmentConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var v = (value ?? "").Trim();
            if (v.Equals("left", StringComparison.OrdinalIgnoreCase)) return TextAlignment.Start;
            if (v.Equals("right", StringComparison.OrdinalIgnoreCase)) return TextAlignment.End;
            if (v.Equals("middle", StringComparison.OrdinalIgnoreCase)) return TextAlignment.Center;
            return Enum.Parse(typeof(TextAlignment), v.Replace("TextAlignment.", ""), true);
        }
    }
}

namespace Xamarin.Forms.Internals
{
    /// <summary>Converts a value (or a XAML string) to the type a property wants: assignable values pass, user-defined
    /// implicit conversions (OnPlatform&lt;T&gt;→T, double→Thickness, string→ImageSource...), [TypeConverter] on the
    /// target type, enums, Uri, TimeSpan, and IConvertible (invariant culture).</summary>
    public static class TypeConversion
    {
        public static object ConvertTo(object value, Type targetType)
            => TryConvert(value, targetType, out var result) ? result
               : throw new InvalidCastException($"Cannot convert {value?.GetType().Name ?? "null"} \"{value}\" to {targetType}");

        public static bool TryConvert(object value, Type targetType, out object result)
        {
            result = value;
            if (targetType == null || targetType == typeof(object)) return true;
            if (value == null)
            {
                if (targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null) result = Activator.CreateInstance(targetType);
                return true;
            }
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type.IsInstanceOfType(value)) return true;
            try
            {
                var op = FindImplicit(value.GetType(), type);
                if (op != null) { result = op.Invoke(null, new[] { value }); return true; }
                if (value.GetType().IsPrimitive && FindImplicit(typeof(double), type) is MethodInfo fromDouble)
                {
                    result = fromDouble.Invoke(null, new[] { Convert.ChangeType(value, typeof(double), CultureInfo.InvariantCulture) }); return true;
                }
                if (value is string s)
                {
                    var attr = type.GetCustomAttribute<TypeConverterAttribute>();
                    if (attr != null) { result = ((TypeConverter)Activator.CreateInstance(attr.ConverterType)).ConvertFromInvariantString(s); return true; }
                    if (type.IsEnum) { result = Enum.Parse(type, s.Trim().Replace(type.Name + ".", ""), true); return true; }
                    if (type == typeof(Uri)) { result = new Uri(s, UriKind.RelativeOrAbsolute); return true; }
                    if (type == typeof(TimeSpan)) { result = TimeSpan.Parse(s, CultureInfo.InvariantCulture); return true; }
                    if (type == typeof(bool)) { result = bool.Parse(s.Trim()); return true; }
                }
                if (type == typeof(string)) { result = Convert.ToString(value, CultureInfo.InvariantCulture); return true; }
                if (type.IsEnum && value.GetType().IsPrimitive) { result = Enum.ToObject(type, value); return true; }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum)
                {
                    result = Convert.ChangeType(value, type, CultureInfo.InvariantCulture); return true;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException || e is InvalidOperationException)
            {
            }
            result = null;
            return false;
        }

        static MethodInfo FindImplicit(Type from, Type to)
        {
            foreach (var t in new[] { from, to })
                for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                    foreach (var m in x.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                        if (m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
                            return m;
            return null;
        }
    }
}
