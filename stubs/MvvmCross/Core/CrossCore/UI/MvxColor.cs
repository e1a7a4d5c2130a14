// Replacement for MvvmCross 3's Cirrious.CrossCore.UI.MvxColor: a platform-neutral RGBA colour.
namespace Cirrious.CrossCore.UI
{
    public class MvxColor
    {
        public MvxColor(int red, int green, int blue, int alpha = 255)
        {
            R = red;
            G = green;
            B = blue;
            A = alpha;
        }

        public MvxColor(int argb)
        {
            A = (argb >> 24) & 0xFF;
            R = (argb >> 16) & 0xFF;
            G = (argb >> 8) & 0xFF;
            B = argb & 0xFF;
        }

        public int R { get; private set; }
        public int G { get; private set; }
        public int B { get; private set; }
        public int A { get; private set; }

        /// <summary>The colour packed as 0xAARRGGBB.</summary>
        public int ARGB
        {
            get { return (A << 24) | (R << 16) | (G << 8) | B; }
        }

        public override string ToString()
        {
            return string.Format("argb({0},{1},{2},{3})", A, R, G, B);
        }
    }
}
