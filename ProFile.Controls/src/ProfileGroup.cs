namespace ProFile.Controls
{
    /// <summary>
    /// A group of profiles; type 2 is a device group, any other a format group.
    /// </summary>
    public class ProfileGroup
    {
        public int id;
        public string title;
        public int type;
        public int sort;
        public string icon;
    }
}
