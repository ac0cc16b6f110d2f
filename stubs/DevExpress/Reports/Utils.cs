// Stand-in for the DevExpress.Utils helper types (PointFloat, DefaultBoolean), written from the
// calls in Desktop2; not DevExpress's code.
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }

    /// <summary>Punkt o współrzędnych zmiennoprzecinkowych (położenie kontrolki raportu).</summary>
    public struct PointFloat
    {
        public PointFloat(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }

        public static implicit operator PointF(PointFloat p) => new PointF(p.X, p.Y);
        public static implicit operator PointFloat(PointF p) => new PointFloat(p.X, p.Y);

        public override string ToString() => $"{{X={X}, Y={Y}}}";
    }
}
