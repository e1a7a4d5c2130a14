// Stand-in for Android.Graphics: Bitmap and BitmapFactory (real decode/scale/rotate/encode with SixLabors.ImageSharp), Matrix, Rect, Typeface, drawables (Mono.Android is not on this machine).
using System;
using System.IO;
using System.Numerics;
using Android.Runtime;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Formats.Webp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using ImageSharpImage = SixLabors.ImageSharp.Image;

namespace Android.Graphics
{
    /// <summary>A decoded picture held in memory.</summary>
    [Register("android/graphics/Bitmap")]
    public sealed class Bitmap : Java.Lang.Object
    {
        private Image<Rgba32> _image;

        /// <summary>
        /// Pixels are always held as 8-bit RGBA whatever the config, so the config is only a label,
        /// and Rgb565 or Alpha8 bitmaps keep full color and alpha, unlike on a device.
        /// </summary>
        internal Bitmap(Image<Rgba32> image, Config config)
        {
            _image = image;
            BitmapConfig = config ?? Config.Argb8888;
        }

        internal Image<Rgba32> Image => _image ?? throw new Java.Lang.IllegalStateException("Can't call on a recycled bitmap");

        public int Width => Image.Width;
        public int Height => Image.Height;
        public bool IsRecycled => _image == null;
        public bool IsMutable { get; internal set; }
        public bool HasAlpha => BitmapConfig != Config.Rgb565;
        public Config BitmapConfig { get; }
        /// <summary>
        /// Four bytes per pixel for every config, whereas Android uses two for Rgb565 and Argb4444
        /// and one for Alpha8.
        /// </summary>
        public int RowBytes => Width * 4;
        public int ByteCount => RowBytes * Height;
        public int Density { get; set; } = 160;

        public Config GetConfig() => BitmapConfig;

        public void Recycle()
        {
            _image?.Dispose();
            _image = null;
        }

        protected override void Dispose(bool disposing)
        {
            Recycle();
            base.Dispose(disposing);
        }

        public int GetPixel(int x, int y)
        {
            var p = Image[x, y];
            return (p.A << 24) | (p.R << 16) | (p.G << 8) | p.B;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (!IsMutable) throw new Java.Lang.IllegalStateException("Bitmap is immutable");
            Image[x, y] = new Rgba32(color.R, color.G, color.B, color.A);
        }

        public void EraseColor(Color color)
        {
            // There is no IsMutable check here, unlike Android, which throws
            // IllegalStateException. ImageSharp's BackgroundColor also paints the color behind the
            // pixels, so opaque pixels stay, whereas Android replaces every pixel.
            var pixel = new Rgba32(color.R, color.G, color.B, color.A);
            Image.Mutate(x => x.BackgroundColor(SixLabors.ImageSharp.Color.FromRgba(pixel.R, pixel.G, pixel.B, pixel.A)));
        }

        public Bitmap Copy(Config config, bool isMutable) => new Bitmap(Image.Clone(), config) { IsMutable = isMutable };

        /// <summary>Encodes the picture to the stream (JPEG and WEBP at the given quality, PNG lossless); false when the stream cannot be written.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            // Out-of-range quality is clamped here; Android throws IllegalArgumentException for
            // quality outside 0 to 100.
            quality = Math.Max(0, Math.Min(100, quality));
            try
            {
                IImageEncoder encoder;
                if (format == CompressFormat.Png) encoder = new PngEncoder();
                else if (format == CompressFormat.Webp) encoder = new WebpEncoder { Quality = quality };
                else encoder = new JpegEncoder { Quality = Math.Max(1, quality) };
                Image.Save(stream, encoder);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0) throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            return new Bitmap(new Image<Rgba32>(width, height), config) { IsMutable = true };
        }

        public static Bitmap CreateBitmap(Bitmap source) => new Bitmap(source.Image.Clone(), source.BitmapConfig);

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) => CreateBitmap(source, x, y, width, height, null, false);

        /// <summary>
        /// The part (x, y, width, height) of the source, transformed by the matrix (rotation, scale,
        /// flip); the result is the size of the transformed part's bounds, so 90 or 270 degrees swap
        /// width and height.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
            {
                throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width() and y + height must be <= bitmap.height()");
            }
            // Android hands back the source itself when it is immutable, the area is the whole
            // bitmap and the matrix is null or identity; this stub always makes a copy.
            var image = source.Image.Clone(c => c.Crop(new Rectangle(x, y, width, height)));
            if (m != null && !m.IsIdentity)
            {
                // Only scale, a vertical flip and rotation are read from the matrix, and the
                // filter flag is ignored, so translation and skew have no effect, unlike Android,
                // which draws through the full matrix.
                var matrix = m.Value;
                var scaleX = Math.Sqrt(matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12);
                var angle = Math.Atan2(matrix.M12, matrix.M11) * 180.0 / Math.PI;
                var determinant = matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21;
                var scaleY = scaleX == 0 ? 0 : determinant / scaleX;
                var newWidth = Math.Max(1, (int)Math.Round(width * scaleX));
                var newHeight = Math.Max(1, (int)Math.Round(height * Math.Abs(scaleY)));
                image.Mutate(c =>
                {
                    if (newWidth != width || newHeight != height) c.Resize(newWidth, newHeight);
                    if (scaleY < 0) c.Flip(FlipMode.Vertical);
                    var normalized = ((angle % 360) + 360) % 360;
                    var quarter = Math.Round(normalized / 90.0);
                    if (Math.Abs(normalized - quarter * 90) < 0.001)
                    {
                        switch ((int)quarter % 4)
                        {
                            case 1: c.Rotate(RotateMode.Rotate90); break;
                            case 2: c.Rotate(RotateMode.Rotate180); break;
                            case 3: c.Rotate(RotateMode.Rotate270); break;
                        }
                    }
                    else
                    {
                        c.Rotate((float)normalized);
                    }
                });
            }
            return new Bitmap(image, source.BitmapConfig);
        }

        /// <summary>The source scaled to exactly dstWidth x dstHeight (aspect ratio not kept).</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0) throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            // Returns src even when it is mutable; Android returns the same object only for an
            // immutable source and otherwise makes a copy.
            if (dstWidth == src.Width && dstHeight == src.Height) return src;
            var sampler = filter ? KnownResamplers.Bicubic : KnownResamplers.NearestNeighbor;
            return new Bitmap(src.Image.Clone(c => c.Resize(dstWidth, dstHeight, sampler)), src.BitmapConfig);
        }

        public sealed class Config : Java.Lang.Object
        {
            private readonly string _name;
            private Config(string name) { _name = name; }
            public static readonly Config Alpha8 = new Config("ALPHA_8");
            public static readonly Config Rgb565 = new Config("RGB_565");
            public static readonly Config Argb4444 = new Config("ARGB_4444");
            public static readonly Config Argb8888 = new Config("ARGB_8888");
            public override string ToString() => _name;
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            private readonly string _name;
            private CompressFormat(string name) { _name = name; }
            public static readonly CompressFormat Jpeg = new CompressFormat("JPEG");
            public static readonly CompressFormat Png = new CompressFormat("PNG");
            public static readonly CompressFormat Webp = new CompressFormat("WEBP");
            public override string ToString() => _name;
        }
    }

    /// <summary>Decodes pictures from files, streams and bytes; null when the data is not a picture (as on a device).</summary>
    public static class BitmapFactory
    {
        [Register("android/graphics/BitmapFactory$Options")]
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public Bitmap.Config InPreferredConfig { get; set; } = Bitmap.Config.Argb8888;
            public bool InMutable { get; set; }
            public bool InPurgeable { get; set; }
            public bool InInputShareable { get; set; }
            public bool InDither { get; set; }
            public bool InScaled { get; set; } = true;
            public int InDensity { get; set; }
            public int InTargetDensity { get; set; }
            public byte[] InTempStorage { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
            public string OutMimeType { get; set; }
        }

        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (pathName == null || !File.Exists(pathName))
            {
                Android.Util.Log.Error("BitmapFactory", $"Unable to decode stream: java.io.FileNotFoundException: {pathName}: open failed: ENOENT (No such file or directory)");
                return null;
            }
            using (var stream = File.OpenRead(pathName))
            {
                return DecodeStream(stream, null, opts);
            }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using (var stream = new MemoryStream(data, offset, length, false))
            {
                return DecodeStream(stream, null, opts);
            }
        }

        public static Bitmap DecodeStream(Stream stream) => DecodeStream(stream, null, null);

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            if (stream == null) return null;
            var sample = 1;
            if (opts != null && opts.InSampleSize > 1)
            {
                while (sample * 2 <= opts.InSampleSize) sample *= 2;
            }
            try
            {
                if (opts != null && opts.InJustDecodeBounds)
                {
                    var info = ImageSharpImage.Identify(stream, out var format);
                    if (info == null) return Failed(opts);
                    opts.OutWidth = (info.Width + sample - 1) / sample;
                    opts.OutHeight = (info.Height + sample - 1) / sample;
                    opts.OutMimeType = format?.DefaultMimeType;
                    return null;
                }
                // InScaled, InDensity and InTargetDensity are ignored here, so the density scaling
                // a device can apply never happens, and InPreferredConfig only labels the result.
                var image = ImageSharpImage.Load<Rgba32>(stream, out var decodedFormat);
                if (sample > 1)
                {
                    image.Mutate(c => c.Resize(Math.Max(1, (image.Width + sample - 1) / sample), Math.Max(1, (image.Height + sample - 1) / sample)));
                }
                if (opts != null)
                {
                    opts.OutWidth = image.Width;
                    opts.OutHeight = image.Height;
                    opts.OutMimeType = decodedFormat?.DefaultMimeType;
                }
                return new Bitmap(image, opts?.InPreferredConfig) { IsMutable = opts?.InMutable == true };
            }
            catch (UnknownImageFormatException)
            {
                return Failed(opts);
            }
            catch (InvalidImageContentException)
            {
                return Failed(opts);
            }
        }

        private static Bitmap Failed(Options opts)
        {
            if (opts != null)
            {
                opts.OutWidth = -1;
                opts.OutHeight = -1;
                opts.OutMimeType = null;
            }
            Android.Util.Log.Debug("skia", "--- Failed to create image decoder with message 'unimplemented'");
            return null;
        }

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => DecodeResource(res, id, null);

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts)
        {
            // Unlike Android, which decodes the raw resource with density scaling, this copies the
            // bitmap of the resource's drawable, leaves OutMimeType unset and ignores InMutable
            // and InSampleSize.
            var drawable = res.GetDrawable(id) as Android.Graphics.Drawables.BitmapDrawable;
            if (drawable?.Bitmap == null) return null;
            if (opts != null)
            {
                opts.OutWidth = drawable.Bitmap.Width;
                opts.OutHeight = drawable.Bitmap.Height;
                if (opts.InJustDecodeBounds) return null;
            }
            return Bitmap.CreateBitmap(drawable.Bitmap);
        }
    }

    /// <summary>A 2D transform (rotations, scales, translations), composed as on a device: Post* applies after, Pre* before.</summary>
    [Register("android/graphics/Matrix")]
    public class Matrix : Java.Lang.Object
    {
        internal Matrix3x2 Value { get; private set; } = Matrix3x2.Identity;

        public Matrix()
        {
        }

        public Matrix(Matrix src)
        {
            Value = src?.Value ?? Matrix3x2.Identity;
        }

        public bool IsIdentity => Value.IsIdentity;

        private static float Radians(float degrees) => (float)(degrees * Math.PI / 180.0);

        private static Matrix3x2 Rotation(float degrees, float px, float py) => Matrix3x2.CreateRotation(Radians(degrees), new Vector2(px, py));

        public void Reset() => Value = Matrix3x2.Identity;
        public void Set(Matrix src) => Value = src?.Value ?? Matrix3x2.Identity;

        public void SetRotate(float degrees) => Value = Rotation(degrees, 0, 0);
        public void SetRotate(float degrees, float px, float py) => Value = Rotation(degrees, px, py);
        public void SetScale(float sx, float sy) => Value = Matrix3x2.CreateScale(sx, sy);
        public void SetTranslate(float dx, float dy) => Value = Matrix3x2.CreateTranslation(dx, dy);

        public bool PostRotate(float degrees) { Value = Value * Rotation(degrees, 0, 0); return true; }
        public bool PostRotate(float degrees, float px, float py) { Value = Value * Rotation(degrees, px, py); return true; }
        public bool PostScale(float sx, float sy) { Value = Value * Matrix3x2.CreateScale(sx, sy); return true; }
        public bool PostScale(float sx, float sy, float px, float py) { Value = Value * Matrix3x2.CreateScale(sx, sy, new Vector2(px, py)); return true; }
        public bool PostTranslate(float dx, float dy) { Value = Value * Matrix3x2.CreateTranslation(dx, dy); return true; }
        public bool PreRotate(float degrees) { Value = Rotation(degrees, 0, 0) * Value; return true; }
        public bool PreRotate(float degrees, float px, float py) { Value = Rotation(degrees, px, py) * Value; return true; }
        public bool PreScale(float sx, float sy) { Value = Matrix3x2.CreateScale(sx, sy) * Value; return true; }
        public bool PreTranslate(float dx, float dy) { Value = Matrix3x2.CreateTranslation(dx, dy) * Value; return true; }

        public void MapPoints(float[] pts)
        {
            for (var i = 0; i + 1 < pts.Length; i += 2)
            {
                var v = Vector2.Transform(new Vector2(pts[i], pts[i + 1]), Value);
                pts[i] = v.X;
                pts[i + 1] = v.Y;
            }
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) => Set(left, top, right, bottom);
        public Rect(Rect r) => Set(r.Left, r.Top, r.Right, r.Bottom);

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        public int CenterX() => (Left + Right) / 2;
        public int CenterY() => (Top + Bottom) / 2;
        public bool IsEmpty => Left >= Right || Top >= Bottom;
        public bool Contains(int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public void SetEmpty() => Set(0, 0, 0, 0);
        public override string ToString() => $"Rect({Left}, {Top} - {Right}, {Bottom})";
    }

    public class RectF : Java.Lang.Object
    {
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        public float Width() => Right - Left;
        public float Height() => Bottom - Top;
    }

    public class Point : Java.Lang.Object
    {
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public class PointF : Java.Lang.Object
    {
        public PointF() { }
        public PointF(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string family, TypefaceStyle style)
        {
            Family = family;
            Style = style;
        }

        public string Family { get; }
        public TypefaceStyle Style { get; }
        public bool IsBold => Style == TypefaceStyle.Bold || Style == TypefaceStyle.BoldItalic;
        public bool IsItalic => Style == TypefaceStyle.Italic || Style == TypefaceStyle.BoldItalic;

        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold);
        public static Typeface SansSerif { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static Typeface Serif { get; } = new Typeface("serif", TypefaceStyle.Normal);
        public static Typeface Monospace { get; } = new Typeface("monospace", TypefaceStyle.Normal);

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Family ?? "sans-serif", style);
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName ?? "sans-serif", style);
        public static Typeface DefaultFromStyle(TypefaceStyle style) => new Typeface("sans-serif", style);
        /// <summary>
        /// No font is loaded and a missing asset or file does not fail, unlike Android, which
        /// throws; the path just becomes the family name.
        /// </summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface(path, TypefaceStyle.Normal);
        public static Typeface CreateFromFile(string path) => new Typeface(path, TypefaceStyle.Normal);
    }

    public enum PaintStyle
    {
        Fill = 0,
        Stroke = 1,
        FillAndStroke = 2,
    }

    public class Paint : Java.Lang.Object
    {
        public Paint() { }
        /// <summary>
        /// The flags are ignored, so AntiAlias stays false, and Color starts transparent where
        /// Android's Paint starts black.
        /// </summary>
        public Paint(PaintFlags flags) { }
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; }
        public bool AntiAlias { get; set; }
        public PaintStyle Style { get; private set; }
        public void SetStyle(PaintStyle style) => Style = style;
        public void SetTypeface(Typeface typeface) { }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas() { }
        /// <summary>
        /// There is no check for an immutable bitmap here, unlike Android, which throws
        /// IllegalStateException. Every draw call below does nothing except DrawColor, which fills
        /// through EraseColor.
        /// </summary>
        public Canvas(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public int Width => Bitmap?.Width ?? 0;
        public int Height => Bitmap?.Height ?? 0;
        public void DrawColor(Color color) => Bitmap?.EraseColor(color);
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint) { }
        public void DrawRect(Rect r, Paint paint) { }
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
        public void DrawText(string text, float x, float y, Paint paint) { }
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        /// <summary>
        /// This is always 1 and nothing is saved, whereas Android returns the save level to hand
        /// back to RestoreToCount, and Restore pops that state.
        /// </summary>
        public int Save() => 1;
        public void Restore() { }
        public void Translate(float dx, float dy) { }
        public void Rotate(float degrees) { }
        public void Scale(float sx, float sy) { }
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            Clear = 0,
            Src = 1,
            Dst = 2,
            SrcOver = 3,
            Multiply = 13,
            SrcIn = 5,
            SrcAtop = 9,
            Screen = 14,
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>The resource the drawable was made from (0 when made in code).</summary>
        public int ResourceId { get; set; }
        public int Alpha { get; set; } = 255;
        public Rect Bounds { get; } = new Rect();
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public void SetBounds(int left, int top, int right, int bottom) => Bounds.Set(left, top, right, bottom);
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public void ClearColorFilter() { }
        public Drawable Mutate() => this;
        public void SetAlpha(int alpha) => Alpha = alpha;
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        /// <summary>
        /// This is the bitmap's pixel size with no density scaling, while Android scales it from
        /// the bitmap's density to the target density.
        /// </summary>
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class GradientDrawable : Drawable
    {
        public Color Color { get; private set; }
        public float CornerRadius { get; private set; }
        public void SetColor(Color color) => Color = color;
        public void SetColor(int argb) => Color = new Color(argb);
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        /// <summary>
        /// Stroke and shape are not stored, while Android keeps both for drawing.
        /// </summary>
        public void SetStroke(int width, Color color) { }
        public void SetShape(ShapeType shape) { }
    }

    public enum ShapeType
    {
        Rectangle = 0,
        Oval = 1,
        Line = 2,
        Ring = 3,
    }

    public class StateListDrawable : Drawable
    {
        /// <summary>
        /// States are not stored, so the drawable never switches with view state as Android's does.
        /// </summary>
        public void AddState(int[] stateSet, Drawable drawable) { }
    }
}
