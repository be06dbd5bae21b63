// Stand-in for Mono.Android (Android.Graphics, Android.Graphics.Drawables): values kept, nothing drawn.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public partial struct Color : IEquatable<Color>
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
        }

        public byte A => (byte)((argb >> 24) & 0xff);

        public byte R => (byte)((argb >> 16) & 0xff);

        public byte G => (byte)((argb >> 8) & 0xff);

        public byte B => (byte)(argb & 0xff);

        public int ToArgb() => argb;

        public static Color Black => new Color(unchecked((int)0xFF000000));

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        public static Color Green => new Color(unchecked((int)0xFF00FF00));

        public static Color Blue => new Color(unchecked((int)0xFF0000FF));

        public static Color Gray => new Color(unchecked((int)0xFF888888));

        public static Color Transparent => new Color(0);

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        // Android's parseColor: #RRGGBB, #AARRGGBB or a colour name; #RGB and #ARGB as resource files allow.
        public static Color ParseColor(string colorString)
        {
            var s = colorString?.Trim() ?? string.Empty;
            if (s.StartsWith("#"))
            {
                var hex = s.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    var expanded = string.Empty;
                    foreach (var c in hex)
                    {
                        expanded += new string(c, 2);
                    }
                    hex = expanded;
                }
                if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
                {
                    return new Color(unchecked((int)(hex.Length == 6 ? value | 0xFF000000 : value)));
                }
            }
            else
            {
                // Only these names are known, while Android's parseColor also accepts others such
                // as cyan, magenta and yellow.
                switch (s.ToLowerInvariant())
                {
                    case "black": return Black;
                    case "white": return White;
                    case "red": return Red;
                    case "green": return Green;
                    case "blue": return Blue;
                    case "gray":
                    case "grey": return Gray;
                    case "transparent": return Transparent;
                }
            }
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public static implicit operator int(Color color) => color.argb;

        public static bool operator ==(Color a, Color b) => a.argb == b.argb;

        public static bool operator !=(Color a, Color b) => a.argb != b.argb;

        public bool Equals(Color other) => argb == other.argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => argb;

        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    public partial class Point : Java.Lang.Object
    {
        public Point()
        {
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }
    }

    public partial class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }

    public partial class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            Clear = 0,
            Src = 1,
            Dst = 2,
            SrcOver = 3,
            DstOver = 4,
            SrcIn = 5,
            DstIn = 6,
            SrcOut = 7,
            DstOut = 8,
            SrcAtop = 9,
            DstAtop = 10,
            Xor = 11,
            Darken = 16,
            Lighten = 17,
            Multiply = 13,
            Screen = 14,
            Add = 12,
            Overlay = 15
        }
    }

    public partial class ColorFilter : Java.Lang.Object
    {
    }

    public partial class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }

        public PorterDuff.Mode Mode { get; }
    }

    public sealed partial class Bitmap : Java.Lang.Object
    {
        public enum Config
        {
            Alpha8 = 1,
            Rgb565 = 3,
            Argb8888 = 5
        }

        private Bitmap(int width, int height, Config config)
        {
            Width = width;
            Height = height;
            BitmapConfig = config;
        }

        /// <summary>
        /// Any width and height are accepted here, even zero or negative, where Android throws
        /// IllegalArgumentException unless both are above zero.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, config);

        public int Width { get; }

        public int Height { get; }

        public Config BitmapConfig { get; }

        public bool IsRecycled { get; private set; }

        public int ByteCount => Width * Height * (BitmapConfig == Config.Argb8888 ? 4 : BitmapConfig == Config.Rgb565 ? 2 : 1);

        public int AllocationByteCount => IsRecycled ? 0 : ByteCount;

        public void Recycle()
        {
            IsRecycled = true;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
        public ColorFilter ColorFilter { get; private set; }

        public int Alpha { get; set; } = 255;

        public Android.Content.Res.ColorStateList TintList { get; private set; }

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            ColorFilter = new PorterDuffColorFilter(color, mode);
        }

        public void SetColorFilter(ColorFilter colorFilter)
        {
            ColorFilter = colorFilter;
        }

        public void ClearColorFilter()
        {
            ColorFilter = null;
        }

        public void SetTintList(Android.Content.Res.ColorStateList tint)
        {
            TintList = tint;
        }

        public Drawable Mutate() => this;
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable()
        {
        }

        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap)
        {
            // The Resources argument is ignored, while Android takes the display density from it
            // for the bitmap's scaling.
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }

    // Stand-in only: a drawable resource, known by its id and name (no image is loaded).
    public partial class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int resourceId, string name)
        {
            ResourceId = resourceId;
            Name = name;
        }

        public int ResourceId { get; }

        public string Name { get; }
    }
}
