// Stand-in for Android.Graphics.Color (Mono.Android is not on this machine).
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(uint argb)
        {
            _argb = unchecked((int)argb);
        }

        public Color(int r, int g, int b) : this(unchecked((int)0xFF000000) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF))
        {
        }

        public Color(int r, int g, int b, int a) : this(((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF))
        {
        }

        public int ToArgb() => _argb;
        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public static implicit operator int(Color color) => color._argb;

        public static bool operator ==(Color a, Color b) => a._argb == b._argb;
        public static bool operator !=(Color a, Color b) => a._argb != b._argb;
        public bool Equals(Color other) => other._argb == _argb;
        public override bool Equals(object obj) => obj is Color c && c._argb == _argb;
        public override int GetHashCode() => _argb;
        public override string ToString() => "#" + _argb.ToString("X8", CultureInfo.InvariantCulture);

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);
        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);
        public static int GetAlphaComponent(int color) => (color >> 24) & 0xFF;
        public static int GetRedComponent(int color) => (color >> 16) & 0xFF;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xFF;
        public static int GetBlueComponent(int color) => color & 0xFF;

        /// <summary>"#RRGGBB", "#AARRGGBB" or a color name (red, blue, green, black, white, gray, cyan, magenta, yellow, lightgray, darkgray).</summary>
        public static Color ParseColor(string colorString)
        {
            if (colorString != null && colorString.StartsWith("#"))
            {
                return new Color(Android.Content.Res.ResourceTable.ParseColor(colorString));
            }
            // Only these names are known here; names Android also accepts, such as grey, aqua or
            // navy, throw, and the exception is System.ArgumentException where Android throws
            // IllegalArgumentException.
            switch (colorString?.ToLowerInvariant())
            {
                case "black": return Black;
                case "darkgray": return DarkGray;
                case "gray": return Gray;
                case "lightgray": return LightGray;
                case "white": return White;
                case "red": return Red;
                case "green": return Green;
                case "blue": return Blue;
                case "yellow": return Yellow;
                case "cyan": return Cyan;
                case "magenta": return Magenta;
                case "transparent": return Transparent;
                default: throw new ArgumentException("Unknown color");
            }
        }

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color DarkGray => new Color(unchecked((int)0xFF444444));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF00FF00));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));
        public static Color Cyan => new Color(unchecked((int)0xFF00FFFF));
        public static Color Magenta => new Color(unchecked((int)0xFFFF00FF));
        public static Color Transparent => new Color(0);
        public static Color Orange => new Color(unchecked((int)0xFFFFA500));
    }
}
