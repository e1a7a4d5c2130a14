// Stand-in for Android.Graphics.Color (Mono.Android is not on this machine).
namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b) : this(unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b)
        {
        }

        public int ToArgb() => _argb;
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;
    }
}
