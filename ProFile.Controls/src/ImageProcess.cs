using System.Drawing;

namespace ProFile.Controls
{
    public static class ImageProcess
    {
        /// <summary>
        /// Copies the piece of img that starts at (x, y) and is width by height into a new image.
        /// </summary>
        public static Image CutImage(Image img, int x, int y, int width, int height)
        {
            Bitmap piece = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(piece))
            {
                g.DrawImage(img, new Rectangle(0, 0, width, height),
                    new Rectangle(x, y, width, height), GraphicsUnit.Pixel);
            }

            return piece;
        }
    }
}
