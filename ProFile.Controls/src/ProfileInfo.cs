/*
 * Holds one profile as plain settable properties: its ids, names, extension, group, resolution
 * range and custom setting items; the tests read these back after ProfileManager loads a profile
 * folder.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ProFile.Controls
{
    /// <summary>
    /// One output profile, as read from its profile file.
    /// </summary>
    public class ProfileInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string Format { get; set; }
        public string ExtName { get; set; }
        public int IsSysProfile { get; set; }
        public string Type { get; set; }
        public string IconName { get; set; }
        public int GroupID { get; set; }
        public Size MinResolution { get; set; }
        public Size MaxResolution { get; set; }
        public List<TagConfigItem> CusConfigList { get; set; }
    }
}
