/*
 * Loads a catalogue of output profiles from XML and skin files and presents it in a drop-down
 * ProfileBox hosted by a ProfileToolStrip. InitImage cuts icon sprite sheets into two
 * dictionaries. InitGroup and InitInfo keep only groups and profiles whose icon is already in
 * those dictionaries, so InitImage must run first. InitControl creates the box, wires its events
 * and applies the skin, and must run before SetProfileBoxItems, SetRecentItems, Show or
 * ProfileBoxSize touch the box. SetProfileBoxItems fills the box from the display lists, Show
 * opens it on one profile, and closing it raises SelectedItemChanged with the chosen profile and
 * then clears the box's selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Drawing;

using DRM.Controls;
using DRM.MessagePro;

namespace ProFile.Controls
{
    /// <summary>
    /// Kinds of entries in the ProfileBox. Group rows read from the group file become FormatGroup
    /// or DeviceGroup, and profiles become SubItem. None is passed to GetItem when a group row is
    /// looked up by id, as SetRecentItems and Show do.
    /// </summary>
    public enum ItemType
    {
        None = 0,
        FormatGroup = 1, 
        /// <summary>
        /// Matched against the numeric type attribute of a group in AddGroupItems; every other
        /// value there becomes FormatGroup.
        /// </summary>
        DeviceGroup =2 , 
        SubItem = 3 
    }

    /// <summary>
    /// Signature of SelectedItemChanged, which is raised once each time the drop-down closes.
    /// </summary>
    public delegate void ProfileEventHandler(object sender, ProfileEventArgs e);
    public class ProfileEventArgs : EventArgs
    {
        /// <summary>
        /// Profile behind the selected sub item when the drop-down closed, or null when no sub item
        /// was selected.
        /// </summary>
        public ProfileInfo Info;
    }

    /// <summary>
    /// Holds the loaded catalogue, the image dictionaries built for it and the box and drop-down
    /// that display it.
    /// </summary>
    public class ProfileManager
    {
        /// <summary>
        /// Group icons keyed by slice Id, filled by InitImage from the graphic whose Item is named
        /// ProfileMenuIcons; InitGroup drops groups whose icon key is absent.
        /// </summary>
        private Dictionary<string, ImageInfo> _groupImages = new Dictionary<string, ImageInfo>();
        /// <summary>
        /// Profile icons keyed by slice Id from the ProfileIcons graphic. InitInfo drops profiles
        /// whose IconName is absent, which lets AddSubItems and SetRecentItems index this
        /// dictionary directly.
        /// </summary>
        private Dictionary<string, ImageInfo> _itemImages = new Dictionary<string, ImageInfo>();
        /// <summary>
        /// Every group accepted by InitGroup, sorted by its sort value.
        /// </summary>
        private List<ProfileGroup> _profileGroup = new List<ProfileGroup>();
        /// <summary>
        /// Every profile accepted by InitInfo, in directory listing order. Lookups by id and
        /// SetRecentItems search this list, not the display list.
        /// </summary>
        private List<ProfileInfo> _profileInfos = new List<ProfileInfo>();

        /// <summary>
        /// Lists that SetProfileBoxItems actually puts into the box. InitGroup and InitInfo append
        /// all loaded entries to them, and callers may replace them through the properties to show
        /// a subset.
        /// </summary>
        private List<ProfileGroup> _profileGroup_Display = new List<ProfileGroup>();
        private List<ProfileInfo> _profileInfos_Display = new List<ProfileInfo>();

        /// <summary>
        /// Drop-down host around _profileBox; both exist only after InitControl.
        /// </summary>
        private ProfileToolStrip _profileTool;
        private ProfileBox _profileBox;

        /// <summary>
        /// Id of the group row whose children SetRecentItems rebuilds.
        /// </summary>
        public const int RecentId = 1000;

        /// <summary>
        /// Forwarded unchanged, with the original sender, from the box's custom button.
        /// </summary>
        public event EventHandler CustomizeButtonClick;
        /// <summary>
        /// Raised from _profileTool_Closed, with the box as sender.
        /// </summary>
        public event ProfileEventHandler SelectedItemChanged;

        public List<ProfileGroup> ProfileGroup_Display
        {
            get { return _profileGroup_Display; }
            set { _profileGroup_Display = value; }
        }



        public List<ProfileInfo> ProfileInfos_Display
        {
            get { return _profileInfos_Display; }
            set { _profileInfos_Display = value; }
        }
        /// <summary>
        /// Reads the box created by InitControl, so it cannot be used before that call.
        /// </summary>
        public Size ProfileBoxSize
        {
            get { return _profileBox.Size; }
        }

        /// <summary>
        /// Linear search of all loaded profiles that returns the first one with a matching Id, or
        /// null when none matches.
        /// </summary>
        public ProfileInfo GetProfileInfo(int id)
        {
            foreach (ProfileInfo info in _profileInfos)
            {
                if (info.Id == id)
                {
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every loaded profile of the group in load order; an unknown group yields an
        /// empty list.
        /// </summary>
        public List<ProfileInfo> GetProfileInfos(int groupId)
        {
            return _profileInfos.FindAll(info => info.GroupID == groupId);
        }

        /// <summary>
        /// Looks in the profile icons before the group icons, so a key present in both returns the
        /// profile icon. Returns null when neither dictionary has the key.
        /// </summary>
        public Image GetThumbnails(string iconName)
        {
            if (_itemImages.ContainsKey(iconName))
            {
                return _itemImages[iconName].Image;
            }

            if (_groupImages.ContainsKey(iconName))
            {
                return _groupImages[iconName].Image;
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the children of the recent group row from the given profile ids, keeping their
        /// order. Ids that are not among the loaded profiles are skipped.
        /// </summary>
        public void SetRecentItems(int[] ids)
        {
            // Group rows are looked up with ItemType.None and no parent, the same way Show does
            // it.
            ProfileBoxItem recentGroup = _profileBox.GetItem(ItemType.None, RecentId, null);
            List<ProfileBoxItem> items = _profileBox.GetGroupItems(recentGroup);
            if (items != null)
            {
                // Empties the list returned for the recent group before the new entries are added;
                // a null list means there is nothing to clear.
                items.Clear();
            }
            

            foreach (int id in ids)
            {
                ProfileInfo info = _profileInfos.Find(infos => infos.Id == id);
                if (info != null)
                {
                    // Built the same way as in AddSubItems, but attached to the recent group item
                    // rather than to the profile's own group id.
                    ProfileBoxItem boxItem = new ProfileBoxItem();
                    boxItem.Type = ItemType.SubItem;
                    boxItem.ID = info.Id;
                    boxItem.ThumbnailsImage = _itemImages[info.IconName].Image;
                    // For example, DisplayName "MP4 Video" with ExtName "mp4" gives the title "MP4
                    // Video(*.mp4)".
                    boxItem.Title = string.Format("{0}(*.{1})", info.DisplayName, info.ExtName);
                    boxItem.Description = info.Description;
                    boxItem.ShowDescription = true;
                    boxItem.Tag = info;
                    // The row keeps the profile's own GroupID even though it is placed under the
                    // recent group.
                    boxItem.GroupID = info.GroupID;

                    _profileBox.AddItem(boxItem, recentGroup);
                }
            }
        }

        /// <summary>
        /// All loaded groups, whatever the display list currently holds.
        /// </summary>
        public List<ProfileGroup> AllGroups
        {
            get { return _profileGroup; }
        }

        #region 初始化图片设置信息

        /// <summary>
        /// Reads a skin description whose Skin/Graphic nodes each name a sprite sheet next to the
        /// XML file, and cuts every listed slice out of it into _groupImages or _itemImages.
        /// Returns false as soon as the file, a sheet, or a required node or attribute is missing,
        /// or when the Item name is neither of the two known ones. Slices stored before such a
        /// failure stay in the dictionaries.
        /// </summary>
        public bool InitImage(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }

            // Sheet names in the XML are resolved relative to the XML file's own folder.
            string path = Path.GetDirectoryName(fileName);
            Image img = null;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(fileName);

                XmlNodeList nodes = xmlDoc.SelectNodes("Skin/Graphic");

                // Fewer than two Graphic nodes fails the whole load before any sheet is opened.
                if (nodes == null || nodes.Count < 2)
                {
                    return false;
                }

                foreach (XmlNode node in nodes)
                {
                    string imagename = Path.Combine(path, node.Attributes["Name"].Value);

                    if (string.IsNullOrEmpty(imagename) || !File.Exists(imagename))
                    {
                        return false;
                    }

                    // The sheet stays open while its slices are cut and is disposed after the
                    // slice loop. The finally block disposes whatever sheet is still held if the
                    // loop ends early.
                    img = Image.FromFile(imagename);

                    XmlNode itemNode = node.SelectSingleNode("Item");
                    if (itemNode == null)
                    {
                        return false;
                    }

                    XmlAttribute attrWidth = itemNode.Attributes["Width"];
                    XmlAttribute attrHeight = itemNode.Attributes["Height"];
                    XmlAttribute attrName = itemNode.Attributes["Name"];
                    if (attrWidth == null || attrHeight == null || attrName == null)
                    {
                        return false;
                    }
                    // All slices of one graphic share this size; only their top-left corners
                    // differ.
                    Size pieceSize = new Size(Convert.ToInt32(attrWidth.Value), Convert.ToInt32(attrHeight.Value));

                    Dictionary<string, ImageInfo> imgInfo = null;
                    // The Item name selects the target dictionary: ProfileMenuIcons feeds group
                    // icons and ProfileIcons feeds profile icons.
                    if (attrName.Value == "ProfileMenuIcons")
                    {
                        imgInfo = _groupImages;
                    }
                    else if (attrName.Value == "ProfileIcons")
                    {
                        imgInfo = _itemImages;
                    }
                    else
                    {
                        return false;
                    }

                    // Slices are read from every Item child, although the piece size and the
                    // target name come from the first Item only.
                    XmlNodeList slices = node.SelectNodes("Item/Slice");

                    if (slices == null || slices.Count < 1)
                    {
                        return false;
                    }

                    foreach (XmlNode sliceNode in slices)
                    {
                        XmlAttribute attrID = null;
                        XmlAttribute attrLeft = null;
                        XmlAttribute attrTop = null;
                        ImageInfo imageInfo = null;

                        // Per-slice errors, such as a non-numeric Left, are logged and skipped, so
                        // one bad slice does not abort the sheet.
                        try
                        {
                            attrID = sliceNode.Attributes["Id"];
                            attrLeft = sliceNode.Attributes["Left"];
                            attrTop = sliceNode.Attributes["Top"];

                            // A slice missing Id, Left or Top is skipped without logging.
                            if (attrID == null || attrLeft == null || attrTop == null)
                            {
                                continue;
                            }

                            imageInfo = new ImageInfo();
                            imageInfo.ID = attrID.Value;

                            Point start = new Point(Convert.ToInt32(attrLeft.Value),
                                Convert.ToInt32(attrTop.Value));

                            // For example, Left 40 and Top 0 with a 32x32 piece size pass start
                            // (40, 0) and size 32x32 to ImageProcess.CutImage.
                            imageInfo.Image = ImageProcess.CutImage(img, start.X, start.Y,
                                pieceSize.Width, pieceSize.Height);

                            // The first slice with a given Id wins. Later duplicates are ignored,
                            // including those from other sheets that feed the same dictionary.
                            if (!imgInfo.ContainsKey(imageInfo.ID))
                            {
                                imgInfo.Add(imageInfo.ID, imageInfo);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.WriteLineError("Failed to add one image info, error:" + ex.Message + attrID);
                        }
                    }

                    img.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any failure outside a slice ends the load with false. This includes XML load
                // errors and a Graphic without a Name attribute.
                LogManager.WriteLineError("Failed to add image info, error:" + ex.Message);
                return false;
            }
            finally
            {
                if (img != null)
                {
                    img.Dispose();
                }
            }

            return true;
        }
        #endregion

        #region 初始化公共设置

        /// <summary>
        /// Reads group definitions from Group/Item nodes with id, title, type, sort and icon
        /// attributes, keeping only groups whose icon InitImage has already loaded. Accepted groups
        /// are sorted and appended to the display list. Returns false only when the file is
        /// missing, has no items or cannot be loaded.
        /// </summary>
        public bool InitGroup(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(fileName);

                XmlNodeList nodes = xmlDoc.SelectNodes("Group/Item");

                if (nodes == null || nodes.Count < 1)
                {
                    return false;
                }

                foreach (XmlNode node in nodes)
                {
                    try
                    {
                        XmlAttribute attrID = node.Attributes["id"];
                        XmlAttribute attrTitle = node.Attributes["title"];
                        XmlAttribute attrType = node.Attributes["type"];
                        XmlAttribute attrSort = node.Attributes["sort"];
                        XmlAttribute attrIcon = node.Attributes["icon"];

                        // An item missing any attribute is logged, with -1 in place of each absent
                        // value, and then skipped.
                        if (attrID == null ||
                            attrTitle == null ||
                            attrType == null ||
                            attrSort == null ||
                            attrIcon == null)
                        {
                            LogManager.WriteLineWarning(
                                string.Format("Failed to init one group info, id={0},title={1},type={2},sort={3},icon={4}.",
                                attrID == null ? "-1" : attrID.Value,
                                attrTitle == null ? "-1" : attrTitle.Value,
                                attrType == null ? "-1" : attrType.Value,
                                attrSort == null ? "-1" : attrSort.Value,
                                attrIcon == null ? "-1" : attrIcon.Value));
                            continue;
                        }

                        ProfileGroup group = new ProfileGroup();

                        // A non-numeric id, type or sort throws into the per-item catch, which
                        // drops only that group.
                        group.id = Convert.ToInt32(attrID.Value);
                        group.title = attrTitle.Value;
                        group.type = Convert.ToInt32(attrType.Value);
                        group.sort = Convert.ToInt32(attrSort.Value);
                        group.icon = attrIcon.Value;

                        // Groups whose icon key is not in _groupImages are dropped silently, so
                        // AddGroupItems can index the dictionary without a check.
                        if (_groupImages.ContainsKey(group.icon))
                        {
                            _profileGroup.Add(group);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.WriteLineError("Failed to init one group info, error :" + ex.Message);
                    }
                }

                // Sorts ascending by sort value. For sort values 3 and 1 the comparison gives 2,
                // so the group with 1 comes first. The sort runs over all groups accepted so far,
                // including any from earlier calls.
                _profileGroup.Sort(delegate(ProfileGroup item1, ProfileGroup item2)
                {
                    return item1.sort - item2.sort;
                });

                // Appends every group in _profileGroup to the display list rather than replacing
                // that list.
                foreach (var item in _profileGroup)
                {
                    ProfileGroup_Display.Add(item);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLineError("Failed to init group info, error :" + ex.Message);
                return false;
            }

            return true;
        }
        #endregion

        #region 初始化功能组的配置
        /// <summary>
        /// 初始化详细信息
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool InitInfo(string path)
        {
            // Treats each top-level .xml file in the folder as one profile. Only a missing folder
            // returns false; files that fail to parse are logged and skipped.
            if (!Directory.Exists(path))
            {
                return false;
            }

            string[] infoFiles = Directory.GetFiles(path, "*.xml", SearchOption.TopDirectoryOnly);
            // One XmlDocument is reused for every file, and each Load replaces its previous
            // content.
            XmlDocument xmlDoc = new XmlDocument();

            foreach (string file in infoFiles)
            {
                try
                {
                    xmlDoc.Load(file);

                    ProfileInfo info = new ProfileInfo();
                    XmlNode node = xmlDoc.SelectSingleNode("Profile/Main");
                    // Files without a Profile/Main element are skipped without a log entry.
                    if (node == null)
                    {
                        continue;
                    }
                    // Fields are read from the children of Main. A conversion error there throws
                    // into the catch below and drops the whole file.
                    GetProfileInfo(node.ChildNodes, ref info);

                    XmlNodeList nodes = xmlDoc.SelectNodes("Profile/Config/ConfigItem");
                    info.CusConfigList = GetProfileConfigItems(nodes);

                    // Only profiles whose icon was cut by InitImage are kept, which lets
                    // AddSubItems and SetRecentItems index _itemImages directly.
                    if (_itemImages.ContainsKey(info.IconName))
                    {
                        _profileInfos.Add(info);
                    }
                    else
                    {
                        LogManager.WriteLineWarning("The icon is not exist, name:" + info.IconName + ".");
                    }
                }
                catch(Exception ex)
                {
                    LogManager.WriteLineError("Failed to init profile info, the file name :" + file + ", \nerror :" + ex.Message);
                }
            }

            // Copies all loaded profiles, including any from earlier calls, onto the end of the
            // display list.
            foreach (var item in _profileInfos)
            {
                ProfileInfos_Display.Add(item);
            }


            return true;
        }

        /// <summary>
        /// Fills pfi from Main's child elements by local name. Unknown names are ignored, and a
        /// repeated name overwrites the earlier value. Numeric fields use Convert.ToInt32, whose
        /// exceptions reach the caller.
        /// </summary>
        private void GetProfileInfo(XmlNodeList xmlNodes, ref ProfileInfo pfi)
        {
            foreach (XmlNode profile in xmlNodes)
            {
                switch (profile.LocalName)
                {
                    case "ID":
                        pfi.Id = Convert.ToInt32(profile.InnerText);
                        break;
                    case "Name":
                        pfi.Name = profile.InnerText;
                        break;
                    case "DisplayName":
                        pfi.DisplayName = profile.InnerText;
                        break;
                    case "Desc":
                        pfi.Description = profile.InnerText;
                        break;
                    case "Format":
                        pfi.Format = profile.InnerText;
                        break;
                    case "ExtName":
                        pfi.ExtName = profile.InnerText;
                        break;
                    case "IsSysProfile":
                        pfi.IsSysProfile = Convert.ToInt32(profile.InnerText);
                        break;
                    case "Type":
                        pfi.Type = profile.InnerText;
                        break;
                    case "IconName":
                        pfi.IconName = profile.InnerText;
                        break;
                    case "GroupID":
                        pfi.GroupID = Convert.ToInt32(profile.InnerText);
                        break;
                    // Expects min and max as WxH separated by a comma: "320x240,1920x1080" gives
                    // MinResolution 320x240 and MaxResolution 1920x1080. Any other shape leaves
                    // both unset, and a non-numeric part is only logged.
                    case "Resolution":
                        string[] strRes = profile.InnerText.Split(',');
                        if (strRes.Length == 2)
                        {
                            string[] strMinRes = strRes[0].Split('x');
                            string[] strMaxRes = strRes[1].Split('x');
                            if (strMaxRes.Length == 2 && strMinRes.Length == 2)
                            {
                                try
                                {
                                    pfi.MinResolution = new Size(Convert.ToInt32(strMinRes[0]), Convert.ToInt32(strMinRes[1]));
                                    pfi.MaxResolution = new Size(Convert.ToInt32(strMaxRes[0]), Convert.ToInt32(strMaxRes[1]));
                                }
                                catch (Exception ex)
                                {
                                    LogManager.WriteLineError("Failed to get resolution, error:" + ex.Message);
                                }
 
                            }
                        }
                        
                        break;
                }
            }
        }


        /// <summary>
        /// Builds one config entry for each ConfigItem that carries all five attributes: name,
        /// group, readyOnly, displayType and valueType. Items lacking any of them are skipped
        /// silently.
        /// </summary>
        private List<TagConfigItem> GetProfileConfigItems(XmlNodeList xmlNodes)
        {
            List<TagConfigItem> cusConfigList = new List<TagConfigItem>();

            foreach (XmlNode node in xmlNodes)
            {
                TagConfigItem configItem = new TagConfigItem();

                XmlAttribute attrname = node.Attributes["name"];
                XmlAttribute attrgroup = node.Attributes["group"];
                XmlAttribute attrreadyOnly = node.Attributes["readyOnly"];
                XmlAttribute attrdisplayType = node.Attributes["displayType"];
                XmlAttribute attrvalueType = node.Attributes["valueType"];
                if (attrname != null && attrgroup != null && attrreadyOnly != null
                    && attrdisplayType != null && attrvalueType != null)
                {
                    configItem.name = attrname.Value;
                    configItem.group = attrgroup.Value;
                    configItem.readyOnly = Convert.ToInt32(attrreadyOnly.Value);
                    configItem.displayType = attrdisplayType.Value;
                    configItem.valueType = attrvalueType.Value;

                    string listitemStr = string.Empty;
                    string itemValue = string.Empty;
                    // Label and Description are taken only when lang is en_us. For every child
                    // name, a later element overwrites an earlier one.
                    foreach (XmlNode xmlnode in node.ChildNodes)
                    {
                        XmlElement xmlElement = xmlnode as XmlElement;
                        if (xmlElement == null)
                        {
                            continue;
                        }

                        if (xmlElement.LocalName == "Label" && xmlElement.GetAttribute("lang") == "en_us")
                        {
                            configItem.labels = xmlElement.InnerText;
                        }
                        if (xmlElement.LocalName == "Description" && xmlElement.GetAttribute("lang") == "en_us")
                        {
                            configItem.desc = xmlElement.InnerText;
                        }
                        if (xmlElement.LocalName == "DefaultValue")
                        {
                            configItem.defaultValue = xmlElement.InnerText;
                        }
                        if (xmlElement.LocalName == "ListItem")
                        {
                            listitemStr = xmlElement.InnerText;
                        }
                        if (xmlElement.LocalName == "ListValue")
                        {
                            itemValue = xmlElement.InnerText;
                        }

                    }
                    // When the item has neither ListItem nor ListValue, each empty string still
                    // splits into one element, so the list holds a single entry with empty name
                    // and value.
                    configItem.ListItems = GetItemListValue(listitemStr, itemValue);
                    cusConfigList.Add(configItem);

                }
            }

            return cusConfigList;
        }

        /// <summary>
        /// 得到ListItem和着对应值
        /// </summary>
        /// <param name="listitem"></param>
        /// <param name="itemvalue"></param>
        /// <returns></returns>
        private List<TListItem> GetItemListValue(string listitem, string itemvalue)
        {

            // Pairs names and values by position, with the count following the names. "Low, High"
            // with "1, 2" gives names "Low" and " High" with values "1" and "2", since only the
            // values are trimmed.
            List<TListItem> listItems = new List<TListItem>();

            TListItem item;
            string[] nameStr = listitem.Split(',');    //Name

            string[] valueStr = itemvalue.Split(',');
            for (int i = 0; i < nameStr.Length; i++)
            {
                item = new TListItem();
                item.StrName = nameStr[i];
                item.StrValue = valueStr[i].Trim();
                listItems.Add(item);
            }

            return listItems;
        }
        #endregion
        #region 初始化控件的属性信息
        /// <summary>
        /// Built-in layout applied before any skin file is read. layout.txt then overrides only the
        /// keys it names, and a missing skin folder leaves these values in place.
        /// </summary>
        private void setDefaultPar()
        {
            _profileBox.Width = 450;
            _profileBox.MinHeight = 300;
            _profileBox.MaxHeight = 500;
            _profileBox.txt_input.Width = 130;
            _profileBox.txt_input.Height = 24;
            _profileBox.txt_input.Top = 3;
            _profileBox.txt_input.Left = 6;
            _profileBox.Group_pan_width = 165;
            _profileBox.Sub_pan_width = 285;
            _profileBox.Group_pan_minHeight = 100;
            _profileBox.Group_item_height = 26;
            _profileBox.Sub_item_height = 60;
            _profileBox.Group_pan_left = 25;

        }
        /// <summary>
        /// Applies the skin folder to _profileBox. Known .png names set button state images and
        /// highlight images, color.txt sets colours, and layout.txt sets sizes. Extensions match
        /// case-insensitively, but .png base names must match exactly; unknown .png and .txt names
        /// are ignored.
        /// </summary>
        private void LoadSkinsForProfile(string skinPath)
        {
            setDefaultPar();

            if (!Directory.Exists(skinPath))
            {
                return;
            }

            string[] pngFile = Directory.GetFiles(skinPath);
            foreach (var item in pngFile)
            {
                string ext = Path.GetExtension(item);
                if (".png".Equals(ext.ToLower()))
                {
                    string pngItem = Path.GetFileNameWithoutExtension(item);
                    if (pngItem == "CustBtn.MouNormal")
                    {
                        _profileBox.btn_custom.MouNormal = Image.FromFile(item);
                    }
                    else if (pngItem == "CustBtn.MouMouseOn")
                    {
                        _profileBox.btn_custom.MouMouseOn = Image.FromFile(item);
                    }
                    else if (pngItem == "CustBtn.MouMouseDown")
                    {
                        _profileBox.btn_custom.MouMouseDown = Image.FromFile(item);
                    }
                    else if (pngItem == "CustBtn.MouDisabled")
                    {
                        _profileBox.btn_custom.MouDisabled = Image.FromFile(item);
                    }
                    else if (pngItem == "DownBtn.MouNormal")
                    {
                        _profileBox.btn_down.MouNormal = Image.FromFile(item);
                    }
                    else if (pngItem == "DownBtn.MouMouseOn")
                    {
                        _profileBox.btn_down.MouMouseOn = Image.FromFile(item);
                    }
                    else if (pngItem == "DownBtn.MouMouseDown")
                    {
                        _profileBox.btn_down.MouMouseDown = Image.FromFile(item);
                    }
                    else if (pngItem == "DownBtn.MouDisabled")
                    {
                        _profileBox.btn_down.MouDisabled = Image.FromFile(item);
                    }
                    else if (pngItem == "UpBtn.MouNormal")
                    {
                        _profileBox.btn_up.MouNormal = Image.FromFile(item);
                    }
                    else if (pngItem == "UpBtn.MouMouseOn")
                    {
                        _profileBox.btn_up.MouMouseOn = Image.FromFile(item);
                    }
                    else if (pngItem == "UpBtn.MouMouseDown")
                    {
                        _profileBox.btn_up.MouMouseDown = Image.FromFile(item);
                    }
                    else if (pngItem == "UpBtn.MouDisabled")
                    {
                        _profileBox.btn_up.MouDisabled = Image.FromFile(item);
                    }
                    else if (pngItem == "SearchBtn.MouNormal")
                    {
                        _profileBox.btn_search.MouNormal = Image.FromFile(item);
                    }
                    else if (pngItem == "SearchBtn.MouMouseOn")
                    {
                        _profileBox.btn_search.MouMouseOn = Image.FromFile(item);
                    }
                    else if (pngItem == "SearchBtn.MouMouseDown")
                    {
                        _profileBox.btn_search.MouMouseDown = Image.FromFile(item);
                    }
                    else if (pngItem == "SearchBtn.Picture")
                    {
                        // The search button's disabled state takes its image from
                        // SearchBtn.Picture.
                        _profileBox.btn_search.MouDisabled = Image.FromFile(item);
                    }
                    else if (pngItem == "MouOn")
                    {
                        // One Image instance serves as both the group and the sub item hover
                        // background.
                        _profileBox.Group_mouseOnImage = _profileBox.Sub_mouseOnImage = Image.FromFile(item);
                    }
                    else if (pngItem == "PitchOn")
                    {
                        _profileBox.Sub_selectedImage = Image.FromFile(item);
                    }
                    else if (pngItem == "ItemMenu.MouseOnImage")
                    {
                        _profileBox.Group_selectedImage = Image.FromFile(item);
                    }
                }
                else if (".txt".Equals(ext.ToLower()))
                {
                    string extfile = Path.GetFileNameWithoutExtension(item).ToLower();
                    if (extfile == "color")
                    {

                        // Each line has the form code=value, with a case-insensitive code and a
                        // colour accepted by ColorTranslator.FromHtml, such as backcolor=#FFFFFF.
                        // Lines without '=' are ignored. Unlike layout.txt there is no per-line
                        // catch, so an exception here leaves this method.
                        using (StreamReader strDisControl = new StreamReader(item))
                        {
                            while (strDisControl.Peek() > -1)
                            {
                                string strTmp = strDisControl.ReadLine();
                                int index = strTmp.IndexOf('=');
                                if (index != -1)
                                {
                                    string code = strTmp.Substring(0, index).Trim().ToLower();
                                    string value = strTmp.Substring(index + 1).Trim();

                                    if (code == "formatpanbackcolor")
                                    {
                                        _profileBox.pan_format.BackColor = ColorTranslator.FromHtml(value);
                                    }
                                    else if (code == "devicepanbackcolor")
                                    {
                                        _profileBox.pan_device.BackColor = ColorTranslator.FromHtml(value);

                                    }
                                    else if (code == "subpanbackcolor")
                                    {
                                        _profileBox.pan_sub.BackColor = ColorTranslator.FromHtml(value);

                                    }
                                    else if (code == "formatleftcolor")
                                    {
                                        _profileBox.FormatLeftColor = ColorTranslator.FromHtml(value);
                                    }
                                    else if (code == "deviceleftcolor")
                                    {
                                        _profileBox.DeviceLeftColor = ColorTranslator.FromHtml(value);
                                    }
                                    else if (code == "linecolor")
                                    {
                                        _profileBox.LineColor = ColorTranslator.FromHtml(value);
                                    }
                                    else if (code == "backcolor")
                                    {
                                        _profileBox.BackColor = ColorTranslator.FromHtml(value);
                                    }
                                    else
                                    {
                                        LogManager.WriteLineWarning("Unknown information, code:" + code + ".");
                                    }

                                }

                            }
                        }
                    }
                    else if (extfile == "layout")
                    {
                        // Uses the same code=value format with integer values; for example,
                        // groupwidth=180 sets Group_pan_width to 180. A bad number is logged, and
                        // only that line is lost.
                        using (StreamReader sr = new StreamReader(item))
                        {
                            while (sr.Peek() > -1)
                            {
                                try
                                {
                                    string strTmp = sr.ReadLine();
                                    int index = strTmp.IndexOf('=');
                                    if (index == -1)
                                    {
                                        continue;
                                    }

                                    string code = strTmp.Substring(0, index).Trim().ToLower();
                                    string value = strTmp.Substring(index + 1).Trim();

                                    LogManager.WriteLine("Load layout info, the property=" + code
                                        + ", the value=" + value + ".\n", InfoType.DEBUG);

                                    switch (code)
                                    {
                                        case "width":
                                            _profileBox.Width = Convert.ToInt32(value);
                                            break;
                                        case "minheight":
                                            _profileBox.MinHeight = Convert.ToInt32(value);
                                            break;
                                        case "maxheight":
                                            _profileBox.MaxHeight = Convert.ToInt32(value);
                                            break;
                                        case "textwidth":
                                            _profileBox.txt_input.Width = Convert.ToInt32(value);
                                            break;
                                        case "textheight":
                                            _profileBox.txt_input.Height = Convert.ToInt32(value);
                                            break;
                                        case "textmargintop":
                                            _profileBox.txt_input.Top = Convert.ToInt32(value);
                                            break;
                                        case "textmarginleft":
                                            _profileBox.txt_input.Left = Convert.ToInt32(value);
                                            break;
                                        case "groupwidth":
                                            _profileBox.Group_pan_width = Convert.ToInt32(value);
                                            break;
                                        case "subwidth":
                                            _profileBox.Sub_pan_width = Convert.ToInt32(value);
                                            break;
                                        case "groupheight":
                                            _profileBox.Group_pan_minHeight = Convert.ToInt32(value);
                                            break;
                                        case "groupitemheight":
                                            _profileBox.Group_item_height = Convert.ToInt32(value);
                                            break;
                                        case "subitemheight":
                                            _profileBox.Sub_item_height = Convert.ToInt32(value);
                                            break;
                                        case "grouppanleft":
                                            _profileBox.Group_pan_left = Convert.ToInt32(value);
                                            break;
                                        default:
                                            LogManager.WriteLineWarning("Unknown information, code:" + code + ".");
                                            break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogManager.WriteLineError("Failed load layout info, error:" + ex.Message + ".");
                                }

                            }
                        }
                    }
                }



            }

        }


        #endregion

        #region 控件赋值

        /// <summary>
        /// Rebuilds the box from the display lists. It clears the box, adds groups before profiles,
        /// and logs the geometry of both panels at debug level.
        /// </summary>
        public void SetProfileBoxItems()
        {
            LogManager.WriteLine("Start add all items, the group count = " + ProfileGroup_Display.Count
                + ", the sub count = " + ProfileInfos_Display.Count + ".", InfoType.DEBUG);

            // Layout is suspended while the items are added and resumed before ChangeLayouts is
            // called.
            _profileBox.SuspendLayout();

            _profileBox.ClearItem();

            AddGroupItems(ProfileGroup_Display.ToArray());

            // Profiles are added after groups, because AddSubItems passes each profile's GroupID
            // when adding it.
            AddSubItems(ProfileInfos_Display.ToArray());

            string str = string.Format("The format panel visable = {0}, x={1}, y={2}, w={3}, h={4}.",
                _profileBox.pan_format.Visible,
                _profileBox.pan_format.Location.X,
                _profileBox.pan_format.Location.Y, 
                _profileBox.pan_format.Width,
                _profileBox.pan_format.Height);

            LogManager.WriteLine(str, InfoType.DEBUG);


            str = string.Format("The device panel visable = {0}, x={1}, y={2}, w={3}, h={4}.",
         _profileBox.pan_device.Visible,
         _profileBox.pan_device.Location.X,
         _profileBox.pan_device.Location.Y,
         _profileBox.pan_device.Width,
         _profileBox.pan_device.Height);
            LogManager.WriteLine(str, InfoType.DEBUG);


            _profileBox.ResumeLayout();

            _profileBox.ChangeLayouts();
        }

        /// <summary>
        /// Adds one top-level row per group, with no parent. Type 2 becomes DeviceGroup and any
        /// other value becomes FormatGroup.
        /// </summary>
        private void AddGroupItems(ProfileGroup[] groups)
        {
            foreach (ProfileGroup group in groups)
            {
                ProfileBoxItem boxItem = new ProfileBoxItem();
                boxItem.Type = group.type == (int)ItemType.DeviceGroup ? ItemType.DeviceGroup : ItemType.FormatGroup;
                boxItem.ID = group.id;
                // Indexed without a check. Groups from InitGroup always have their icon in
                // _groupImages, and a group that a caller puts into the display list must have one
                // too.
                boxItem.ThumbnailsImage = _groupImages[group.icon].Image;
                boxItem.Title = group.title;
                boxItem.ShowDescription = false;

                _profileBox.AddItem(boxItem, null);
            }
        }

        /// <summary>
        /// Adds one row per profile under the group id it names. The profile is kept in Tag so
        /// _profileTool_Closed can hand it back.
        /// </summary>
        private void AddSubItems(ProfileInfo[] infos)
        {
            foreach (ProfileInfo info in infos)
            {
                ProfileBoxItem boxItem = new ProfileBoxItem();
                boxItem.Type = ItemType.SubItem;
                boxItem.ID = info.Id;
                boxItem.ThumbnailsImage = _itemImages[info.IconName].Image;
                boxItem.Title = string.Format("{0}(*.{1})", info.DisplayName, info.ExtName);
                boxItem.Description = info.Description;
                boxItem.ShowDescription = true;
                boxItem.Tag = info;
                boxItem.GroupID = info.GroupID;
                _profileBox.AddItem(boxItem, info.GroupID);
            }
        }
        #endregion

        #region 控件事件处理
        /// <summary>
        /// Creates a new box and drop-down, wires their events to the handlers below, and loads the
        /// default skin folder under the application's startup path. Returns true whenever it
        /// finishes; exceptions from skin loading reach the caller.
        /// </summary>
        public bool InitControl()
        {
            _profileBox = new ProfileBox();

            _profileBox.SelectedSubItemChanged +=
               new EventHandler(_profileBox_SelectedSubItemChanged);

            _profileBox.ClickSubItem +=
                new EventHandler(_profileBox_ClickSubItem);

            _profileBox.CustomButtonClick +=
                new EventHandler(_profileBox_CustomButtonClick);

            // The tool strip wraps the box: Show opens it, and the handlers below close it.
            _profileTool = new ProfileToolStrip(_profileBox);


            _profileTool.Closed +=
                new ToolStripDropDownClosedEventHandler(_profileTool_Closed);

            LoadSkinsForProfile(Path.Combine(Application.StartupPath, "skins", "default", "profile resource"));

            return true;
        }

        /// <summary>
        /// Opens the drop-down at location with the given profile's row selected and shown. The id
        /// must belong to a loaded profile, since its GroupID is read without a check.
        /// </summary>
        public void Show(Point location, int profileId)
        {
            ProfileInfo info = _profileInfos.Find(info1 => info1.Id == profileId);

            // Finds the group row by the profile's GroupID, then finds the profile row inside that
            // group.
            ProfileBoxItem group = _profileBox.GetItem(ItemType.None, info.GroupID, null);
            ProfileBoxItem sub = _profileBox.GetItem(ItemType.SubItem, profileId, group);
            _profileBox.SelectedSubItem = sub;

            // When a text box holds focus it is cleared as the active control, so the Focus call
            // at the end lands on the box.
            if (_profileBox.ActiveControl is TextBox)
            {
                _profileBox.ActiveControl = null;
            }

            _profileBox.ShowSelectedItem();
            _profileTool.Show(location);
            _profileBox.Focus();
        }

        private void _profileBox_CustomButtonClick(object sender, EventArgs e)
        {
            if (CustomizeButtonClick != null)
            {
                CustomizeButtonClick(sender, e);
            }
        }

        /// <summary>
        /// Closes the drop-down as soon as another sub item is selected. While the drop-down is
        /// hidden, selection changes do nothing, including the one Show makes before opening it.
        /// </summary>
        private void _profileBox_SelectedSubItemChanged(object sender, EventArgs e)
        {
            if (!_profileTool.Visible)
            {
                return;
            }

            _profileTool.Close();
        }

        /// <summary>
        /// A click on a sub item closes the drop-down even when the selection did not change.
        /// </summary>
        private void _profileBox_ClickSubItem(object sender, EventArgs e)
        {
            _profileTool.Close();
        }

        /// <summary>
        /// Runs on every close, whether it comes from the handlers above or from the tool strip
        /// closing itself. It reports the selection before clearing it.
        /// </summary>
        private void _profileTool_Closed(object sender, EventArgs e)
        {
            if (SelectedItemChanged != null)
            {
                ProfileEventArgs args = new ProfileEventArgs();

                if (_profileBox.SelectedSubItem != null)
                {
                    args.Info = _profileBox.SelectedSubItem.Tag as ProfileInfo;
                }

                SelectedItemChanged(_profileBox,
                    args);
            }

            // Both selections are reset after the event, so the next Show starts with only the
            // profile it selects.
            _profileBox.SelectedGroup = null;
            _profileBox.SelectedSubItem = null;
        }
        #endregion
    }
}
