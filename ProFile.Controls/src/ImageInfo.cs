using System.Drawing;

namespace ProFile.Controls
{
    /// <summary>
    /// One icon cut from an icon sheet, under the id of its slice.
    /// </summary>
    public class ImageInfo
    {
        public string ID;
        public Image Image;
    }
}
