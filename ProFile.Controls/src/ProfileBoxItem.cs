using System.Drawing;

namespace ProFile.Controls
{
    /// <summary>
    /// A row of the profile box: a group, or a profile of a group.
    /// </summary>
    public class ProfileBoxItem
    {
        public ItemType Type { get; set; }
        public int ID { get; set; }
        public int GroupID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool ShowDescription { get; set; }
        public Image ThumbnailsImage { get; set; }
        public object Tag { get; set; }
    }
}
