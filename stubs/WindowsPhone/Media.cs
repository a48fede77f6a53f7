// Stand-in for Silverlight's System.Windows.Media (brush values the app builds; nothing is drawn),
// and for .Media.Animation and .Ink, which the app's pages only import.
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
    }

    public class GradientStop
    {
        public Color Color { get; set; }
        public double Offset { get; set; }
    }

    public class GradientStopCollection : Collection<GradientStop> { }

    public class LinearGradientBrush
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public GradientStopCollection GradientStops { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>Only imported by the app; nothing is animated.</summary>
    public class Storyboard { }
}

namespace System.Windows.Ink
{
    /// <summary>Only imported by the app; there is no ink.</summary>
    public class Stroke { }
}
