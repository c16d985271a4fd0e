/*
 * Width and height pair in plain ints; the parameterless constructor leaves both at zero, and the
 * other constructor sets both.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Retail
{
    public class ImageSize
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public ImageSize()
        {
        }

        public ImageSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
