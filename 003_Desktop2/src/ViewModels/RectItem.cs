/*
 * A plain data holder for a rectangle: its position, size, tag, fill flag and color string.
 */
namespace Desktop2.ViewModels
{
    public class RectItem
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public string Tag { get; set; }
        public bool isFill { get; set; }
        public string Color { get; set; }
    }
}
