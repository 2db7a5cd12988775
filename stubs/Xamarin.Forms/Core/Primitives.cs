// Stand-in for Xamarin.Forms: value types (Color, Thickness, CornerRadius, GridLength, LayoutOptions, Point, Rectangle) and shared enums.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
    public enum GridUnitType { Absolute, Star, Auto }
    public enum LayoutAlignment { Start, Center, End, Fill }
    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }
    public enum TextAlignment { Start, Center, End }
    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }

    [TypeConverter(typeof(ColorTypeConverter))]
    public readonly struct Color : IEquatable<Color>
    {
        readonly double _r, _g, _b, _a;
        readonly bool _set; // false for default(Color), which is Color.Default

        public Color(double r, double g, double b, double a)
        {
            _r = Clamp(r); _g = Clamp(g); _b = Clamp(b); _a = Clamp(a); _set = true;
        }

        public double R => _set ? _r : -1;
        public double G => _set ? _g : -1;
        public double B => _set ? _b : -1;
        public double A => _set ? _a : -1;
        public bool IsDefault => !_set;

        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255d, g / 255d, b / 255d, a / 255d);

        /// <summary>"#RGB", "#ARGB", "#RRGGBB", "#AARRGGBB" (the '#' optional).</summary>
        public static Color FromHex(string hex)
        {
            var h = (hex ?? "").Trim().TrimStart('#');
            // In this stub a character that is not a hex digit makes int.Parse throw a
            // FormatException, while Xamarin.Forms reads such a character as 0.
            int D(int i) => int.Parse(h.Substring(i, 1), NumberStyles.HexNumber) * 17;
            int P(int i) => int.Parse(h.Substring(i, 2), NumberStyles.HexNumber);
            switch (h.Length)
            {
                case 3: return FromRgb(D(0), D(1), D(2));
                case 4: return FromRgba(D(1), D(2), D(3), D(0));
                case 6: return FromRgb(P(0), P(2), P(4));
                case 8: return FromRgba(P(2), P(4), P(6), P(0));
                default: return Default;
            }
        }

        /// <summary>
        /// Color.Default gives the text "Default" here; Xamarin.Forms has no such case in ToHex.
        /// </summary>
        public string ToHex() => IsDefault ? "Default" : $"#{(int)(A * 255):X2}{(int)(R * 255):X2}{(int)(G * 255):X2}{(int)(B * 255):X2}";

        public static readonly Color Default = default(Color);
        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color LightGray = FromRgb(211, 211, 211);
        public static readonly Color Blue = FromRgb(0, 0, 255);

        public bool Equals(Color other) => _set == other._set && R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(R, G, B, A);
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        /// <summary>
        /// This stub's ToString gives the hex form, such as "#FF0000FF" for Blue; Xamarin.Forms
        /// instead lists A, R, G, B, hue, saturation and luminosity in brackets.
        /// </summary>
        public override string ToString() => ToHex();
    }

    [TypeConverter(typeof(ThicknessTypeConverter))]
    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
        public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
    }

    [TypeConverter(typeof(CornerRadiusTypeConverter))]
    public struct CornerRadius : IEquatable<CornerRadius>
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }
        public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight)
        { TopLeft = topLeft; TopRight = topRight; BottomLeft = bottomLeft; BottomRight = bottomRight; }

        public double TopLeft { get; }
        public double TopRight { get; }
        public double BottomLeft { get; }
        public double BottomRight { get; }

        public static implicit operator CornerRadius(double uniformRadius) => new CornerRadius(uniformRadius);
        public bool Equals(CornerRadius o) => TopLeft == o.TopLeft && TopRight == o.TopRight && BottomLeft == o.BottomLeft && BottomRight == o.BottomRight;
        public override bool Equals(object obj) => obj is CornerRadius c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(TopLeft, TopRight, BottomLeft, BottomRight);
    }

    [TypeConverter(typeof(GridLengthTypeConverter))]
    public struct GridLength : IEquatable<GridLength>
    {
        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public GridLength(double value, GridUnitType type)
        {
            if (value < 0 || double.IsNaN(value)) throw new ArgumentException("value is less than 0 or is not a number", nameof(value));
            Value = value; GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public bool IsStar => GridUnitType == GridUnitType.Star;

        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
        public bool Equals(GridLength o) => Value == o.Value && GridUnitType == o.GridUnitType;
        public override bool Equals(object obj) => obj is GridLength g && Equals(g);
        public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
        /// <summary>
        /// This stub gives "Auto", "2*" or "50"; Xamarin.Forms writes the value and the unit type
        /// joined by a dot, such as "2.Star".
        /// </summary>
        public override string ToString() => IsAuto ? "Auto" : IsStar ? $"{Value}*" : $"{Value}";
    }

    [TypeConverter(typeof(LayoutOptionsConverter))]
    public struct LayoutOptions : IEquatable<LayoutOptions>
    {
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }

        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        public bool Equals(LayoutOptions o) => Alignment == o.Alignment && Expands == o.Expands;
        public override bool Equals(object obj) => obj is LayoutOptions l && Equals(l);
        public override int GetHashCode() => HashCode.Combine(Alignment, Expands);
        public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
    }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        public override string ToString() => $"{{X={X} Y={Y}}}";
    }

    public struct Rectangle
    {
        public Rectangle(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public override string ToString() => $"{{X={X} Y={Y} Width={Width} Height={Height}}}";
    }
}
