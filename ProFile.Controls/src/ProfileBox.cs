/*
 * Keeps a list of groups and a dictionary from each group to its profiles. AddItem fills both and
 * gives each group a row in the format or device panel, while profile rows are built only when a
 * list is shown through ListProfiles into pan_sub. A click on a row goes to ClickRow: a group row
 * sets SelectedGroup, which repaints both group panels and lists that group's profiles, and a
 * profile row sets SelectedSubItem and raises ClickSubItem. Search lists matching titles from
 * every group, and ChangeLayouts sizes the control from the layout fields and places every child.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DRM.Controls;

namespace ProFile.Controls
{
    /// <summary>
    /// The profile picker: a search row on top, the format groups and the device groups on the
    /// left with the Customize button below them, and the profiles of the selected group on the
    /// right between the up and down buttons.
    /// </summary>
    public class ProfileBox : UserControl
    {
        public TextBox txt_input = new TextBox();
        public ImageButton btn_search = new ImageButton();
        public ImageButton btn_custom = new ImageButton();
        public ImageButton btn_up = new ImageButton();
        public ImageButton btn_down = new ImageButton();
        public Panel pan_format = new Panel();
        public Panel pan_device = new Panel();
        public Panel pan_sub = new Panel();

        /// <summary>
        /// MinHeight and MaxHeight bound the height ChangeLayouts gives the control; the other
        /// sizes are pixels read by ChangeLayouts and the scrolling code, and Sub_item_height
        /// divides the profile panel's height, so it has to be set before any scrolling.
        /// </summary>
        public int MinHeight;
        public int MaxHeight;
        public int Group_pan_width;
        public int Sub_pan_width;
        public int Group_pan_minHeight;
        public int Group_item_height;
        public int Sub_item_height;
        /// <summary>
        /// Group_pan_left is the width of the coloured strip PaintLeftStrip fills at the left of
        /// each group panel; group rows start to the right of it.
        /// </summary>
        public int Group_pan_left;

        public Color FormatLeftColor = Color.SteelBlue;
        public Color DeviceLeftColor = Color.SeaGreen;
        public Color LineColor = Color.Silver;

        /// <summary>
        /// ItemRow draws one of these behind a row: the selected image takes precedence over the
        /// mouse-on image, and a null image leaves the row's background unpainted.
        /// </summary>
        public Image Group_mouseOnImage;
        public Image Sub_mouseOnImage;
        public Image Group_selectedImage;
        public Image Sub_selectedImage;

        public event EventHandler SelectedSubItemChanged;
        public event EventHandler ClickSubItem;
        public event EventHandler CustomButtonClick;

        /// <summary>
        /// _subItems gets a key for every group AddItem adds, and Search and AddItem(item, group)
        /// look groups up with the indexer, so a group that was never added throws
        /// KeyNotFoundException there.
        /// </summary>
        private List<ProfileBoxItem> _groups = new List<ProfileBoxItem>();
        private Dictionary<ProfileBoxItem, List<ProfileBoxItem>> _subItems = new Dictionary<ProfileBoxItem, List<ProfileBoxItem>>();
        private ProfileBoxItem _selectedGroup;
        private ProfileBoxItem _selectedSubItem;
        /// <summary>
        /// Index of the profile row shown at the top of pan_sub; ListProfiles resets it to 0, and
        /// ScrollRows keeps it between 0 and the last full page.
        /// </summary>
        private int _firstRow;

        public ProfileBox()
        {
            // ImageButton paints these texts only while it has no image for its current state.
            btn_search.Text = "Search";
            btn_custom.Text = "Customize";
            btn_up.Text = "▲";
            btn_down.Text = "▼";

            btn_search.Click += delegate { Search(); };
            // SuppressKeyPress keeps Enter from reaching the TextBox itself after it has started
            // the search.
            txt_input.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    Search();
                }
            };
            btn_custom.Click += delegate { CustomButtonClick?.Invoke(this, EventArgs.Empty); };
            // One row per click; ScrollRows clamps the result, so clicks past either end do
            // nothing.
            btn_up.Click += delegate { ScrollRows(-1); };
            btn_down.Click += delegate { ScrollRows(1); };
            pan_format.Paint += PaintLeftStrip;
            pan_device.Paint += PaintLeftStrip;
            // Only the group panels scroll by themselves; pan_sub is scrolled by moving its rows
            // through _firstRow.
            pan_format.AutoScroll = pan_device.AutoScroll = true;

            Controls.AddRange(new Control[] { txt_input, btn_search, pan_format, pan_device, btn_custom, btn_up, pan_sub, btn_down });
        }

        /// <summary>
        /// The selected group; setting it lists its profiles.
        /// </summary>
        public ProfileBoxItem SelectedGroup
        {
            get { return _selectedGroup; }
            // There is no check against the old value, so setting the same group again rebuilds
            // its rows and scrolls back to the top; null lists nothing, because GetGroupItems
            // returns null and ListProfiles takes null as empty.
            set
            {
                _selectedGroup = value;
                pan_format.Invalidate(true);
                pan_device.Invalidate(true);
                ListProfiles(GetGroupItems(value));
            }
        }

        public ProfileBoxItem SelectedSubItem
        {
            get { return _selectedSubItem; }
            set
            {
                // The check is by reference, so the event is raised only for a different object,
                // even one with the same ID.
                if (_selectedSubItem == value)
                {
                    return;
                }

                _selectedSubItem = value;
                pan_sub.Invalidate(true);
                SelectedSubItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adds a group row where group is null, else a profile of that group.
        /// </summary>
        public void AddItem(ProfileBoxItem item, ProfileBoxItem group)
        {
            // A profile added here gets no row until its group is listed again.
            if (group != null)
            {
                _subItems[group].Add(item);
                return;
            }

            _groups.Add(item);
            _subItems[item] = new List<ProfileBoxItem>();
            // Any type other than DeviceGroup goes to the format panel; the new row stays unplaced
            // until ChangeLayouts runs.
            Panel panel = item.Type == ItemType.DeviceGroup ? pan_device : pan_format;
            panel.Controls.Add(new ItemRow(this, item));
        }

        public void AddItem(ProfileBoxItem item, int groupId)
        {
            // Only groups are searched, of any type; when no group has groupId, the item is
            // dropped silently.
            ProfileBoxItem group = GetItem(ItemType.None, groupId, null);
            if (group != null)
            {
                AddItem(item, group);
            }
        }

        /// <summary>
        /// Finds an item of the group, or a group where group is null; ItemType.None matches any type.
        /// </summary>
        public ProfileBoxItem GetItem(ItemType type, int id, ProfileBoxItem group)
        {
            // GetGroupItems returns null for a group that was never added, hence the null check.
            List<ProfileBoxItem> items = group == null ? _groups : GetGroupItems(group);
            if (items == null)
            {
                return null;
            }

            // Find returns the first match in the order added, so with duplicate IDs the earliest
            // item wins.
            return items.Find(item => item.ID == id && (type == ItemType.None || item.Type == type));
        }

        public List<ProfileBoxItem> GetGroupItems(ProfileBoxItem group)
        {
            List<ProfileBoxItem> items = null;
            if (group != null)
            {
                _subItems.TryGetValue(group, out items);
            }

            return items;
        }

        public void ClearItem()
        {
            // The fields are cleared directly instead of through the setters, so no
            // SelectedSubItemChanged is raised.
            _groups.Clear();
            _subItems.Clear();
            _selectedGroup = null;
            _selectedSubItem = null;
            ClearRows(pan_format);
            ClearRows(pan_device);
            ListProfiles(null);
        }

        public void ChangeLayouts()
        {
            // The content starts below the search row, with a gap equal to the box's top margin:
            // Top 6 and Height 20 give Bottom 26 and top 32.
            int top = txt_input.Bottom + txt_input.Top;
            Size search = ButtonSize(btn_search, new Size(60, txt_input.Height));
            btn_search.SetBounds(txt_input.Right + 4, txt_input.Top, search.Width, search.Height);

            // Each group panel is as tall as its rows but at least Group_pan_minHeight: 3 rows of
            // 24 with a minimum of 60 give 72.
            int formatHeight = Math.Max(Group_pan_minHeight, pan_format.Controls.Count * Group_item_height);
            int deviceHeight = Math.Max(Group_pan_minHeight, pan_device.Controls.Count * Group_item_height);
            Size custom = ButtonSize(btn_custom, new Size(Group_pan_width - 12, 28));
            Size up = ButtonSize(btn_up, new Size(Sub_pan_width, 20));
            Size down = ButtonSize(btn_down, new Size(Sub_pan_width, 20));

            // This is the height the left column needs: the search row, both panels each with a
            // one-pixel line under it, the Customize button and 12 pixels around it, clamped to
            // MinHeight and MaxHeight.
            int groups = top + formatHeight + 1 + deviceHeight + 1 + custom.Height + 12;
            Height = Math.Min(MaxHeight, Math.Max(MinHeight, groups));

            int groupWidth = Group_pan_width - 1;
            pan_format.SetBounds(0, top, groupWidth, formatHeight);
            // The Customize button is centred in the group column, 6 pixels above the bottom of
            // the control.
            btn_custom.SetBounds((groupWidth - custom.Width) / 2, Height - custom.Height - 6, custom.Width, custom.Height);
            // The device panel takes whatever is left between the format panel's line and 7 pixels
            // above the button, so deviceHeight only enters the height sum; Math.Max keeps the
            // height from going negative when the control was clamped short, and AutoScroll
            // scrolls the rows that do not fit.
            pan_device.SetBounds(0, pan_format.Bottom + 1, groupWidth, Math.Max(0, btn_custom.Top - 7 - pan_format.Bottom));
            foreach (Panel panel in new[] { pan_format, pan_device })
            {
                for (int i = 0; i < panel.Controls.Count; i++)
                {
                    // Rows are stacked at a fixed height, right of the coloured strip.
                    panel.Controls[i].SetBounds(Group_pan_left, i * Group_item_height, groupWidth - Group_pan_left, Group_item_height);
                }
            }

            // The up button sits at the top of the right column and the down button at its bottom,
            // with pan_sub between them; the profile rows are placed again because pan_sub's width
            // may have changed.
            btn_up.SetBounds(Group_pan_width, top, up.Width, up.Height);
            btn_down.SetBounds(Group_pan_width, Height - down.Height, down.Width, down.Height);
            pan_sub.SetBounds(Group_pan_width, btn_up.Bottom, Sub_pan_width, btn_down.Top - btn_up.Bottom);
            PlaceSubRows();
            Invalidate();
        }

        /// <summary>
        /// Selects the group of the selected profile, lists it and scrolls the profile into view.
        /// </summary>
        public void ShowSelectedItem()
        {
            // The group is looked up by the profile's GroupID; when none matches, SelectedGroup
            // becomes null and the list is empty. The setter lists the rows that the loop below
            // goes through.
            SelectedGroup = SelectedSubItem == null ? null : GetItem(ItemType.None, SelectedSubItem.GroupID, null);
            for (int i = 0; i < pan_sub.Controls.Count; i++)
            {
                if (IsSelected((ProfileBoxItem)pan_sub.Controls[i].Tag))
                {
                    // This scrolls the selected row to the bottom of the view, and because
                    // ListProfiles has just reset _firstRow to 0 the value acts as an absolute
                    // position: row 7 with 5 rows visible gives ScrollRows(3), so rows 3 to 7
                    // show. A row that is already visible gives a negative value, which clamps to
                    // 0.
                    ScrollRows(i + 1 - pan_sub.Height / Sub_item_height);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(LineColor))
            {
                // These draw a line across the full width above the panels, a line under each
                // group panel in the left column, and the vertical divider between the two
                // columns.
                e.Graphics.DrawLine(pen, 0, pan_format.Top - 1, Width, pan_format.Top - 1);
                e.Graphics.DrawLine(pen, 0, pan_format.Bottom, Group_pan_width - 1, pan_format.Bottom);
                e.Graphics.DrawLine(pen, 0, pan_device.Bottom, Group_pan_width - 1, pan_device.Bottom);
                e.Graphics.DrawLine(pen, Group_pan_width - 1, pan_format.Top, Group_pan_width - 1, Height);
            }
        }

        private static Size ButtonSize(ImageButton button, Size plain)
        {
            // A button with a normal image takes that image's size, and the given size applies
            // only without one.
            return button.MouNormal == null ? plain : button.MouNormal.Size;
        }

        private bool IsSelected(ProfileBoxItem item)
        {
            // Groups match by reference and profiles by ID, so a profile listed in several groups
            // or in search results is highlighted wherever it is shown.
            if (item.Type != ItemType.SubItem)
            {
                return item == SelectedGroup;
            }

            return SelectedSubItem != null && SelectedSubItem.ID == item.ID;
        }

        private void PaintLeftStrip(object sender, PaintEventArgs e)
        {
            using (Brush brush = new SolidBrush(sender == pan_device ? DeviceLeftColor : FormatLeftColor))
            {
                e.Graphics.FillRectangle(brush, 0, 0, Group_pan_left, ((Control)sender).Height);
            }
        }

        private void Search()
        {
            string text = txt_input.Text;
            // An empty search box brings back the selected group's list.
            if (text.Length == 0)
            {
                ListProfiles(GetGroupItems(SelectedGroup));
                return;
            }

            List<ProfileBoxItem> found = new List<ProfileBoxItem>();
            foreach (ProfileBoxItem group in _groups)
            {
                foreach (ProfileBoxItem item in _subItems[group])
                {
                    // The title is matched as an ordinal, case-insensitive substring, and
                    // duplicates by ID are dropped, so a profile in several groups appears once,
                    // at its first group in the order added.
                    if (item.Title.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 && !found.Exists(f => f.ID == item.ID))
                    {
                        found.Add(item);
                    }
                }
            }

            // SelectedGroup is left as it is, so its row stays highlighted over the search
            // results.
            ListProfiles(found);
        }

        private void ListProfiles(List<ProfileBoxItem> items)
        {
            _firstRow = 0;
            ClearRows(pan_sub);
            foreach (ProfileBoxItem item in items ?? new List<ProfileBoxItem>())
            {
                pan_sub.Controls.Add(new ItemRow(this, item));
            }

            PlaceSubRows();
        }

        private static void ClearRows(Panel panel)
        {
            // Disposing a child control removes it from its parent's Controls, so index 0 is
            // always the next one until the count reaches zero.
            while (panel.Controls.Count > 0)
            {
                panel.Controls[0].Dispose();
            }
        }

        private void PlaceSubRows()
        {
            for (int i = 0; i < pan_sub.Controls.Count; i++)
            {
                // Rows before _firstRow get a negative top and are clipped: with _firstRow 2 and a
                // row height of 30, row 0 sits at -60 and row 2 at 0.
                pan_sub.Controls[i].SetBounds(0, (i - _firstRow) * Sub_item_height, pan_sub.Width, Sub_item_height);
            }
        }

        private void ScrollRows(int rows)
        {
            // last is the highest first row that still fills the panel: 12 rows with room for 5
            // full rows gives 7, and fewer rows than fit give 0.
            int last = Math.Max(0, pan_sub.Controls.Count - pan_sub.Height / Sub_item_height);
            _firstRow = Math.Max(0, Math.Min(last, _firstRow + rows));
            PlaceSubRows();
        }

        private void ClickRow(ProfileBoxItem item)
        {
            if (item.Type != ItemType.SubItem)
            {
                SelectedGroup = item;
                return;
            }

            SelectedSubItem = item;
            // ClickSubItem is raised on every click, even on the selected profile, while
            // SelectedSubItemChanged is raised only on a change.
            ClickSubItem?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// One group or profile row: the skin's selected or mouse-on image behind its icon and title.
        /// </summary>
        private class ItemRow : Control
        {
            /// <summary>
            /// The row reads the box's images and selection through _box and passes its clicks to
            /// ClickRow.
            /// </summary>
            private readonly ProfileBox _box;
            private bool _mouseOn;

            public ItemRow(ProfileBox box, ProfileBoxItem item)
            {
                _box = box;
                // The item is stored in Tag, which the box reads back to find a row's item.
                Tag = item;
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            }

            protected override void OnMouseEnter(EventArgs e)
            {
                _mouseOn = true;
                Invalidate();
                base.OnMouseEnter(e);
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                _mouseOn = false;
                Invalidate();
                base.OnMouseLeave(e);
            }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
                _box.ClickRow((ProfileBoxItem)Tag);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                ProfileBoxItem item = (ProfileBoxItem)Tag;
                // Any type other than SubItem counts as a group when picking the background image.
                bool group = item.Type != ItemType.SubItem;
                Image back = null;
                if (_box.IsSelected(item))
                {
                    back = group ? _box.Group_selectedImage : _box.Sub_selectedImage;
                }
                else if (_mouseOn)
                {
                    back = group ? _box.Group_mouseOnImage : _box.Sub_mouseOnImage;
                }

                if (back != null)
                {
                    e.Graphics.DrawImage(back, ClientRectangle);
                }

                // The thumbnail is square, its side the smaller of the image's height and the
                // row's height minus 4, and vertically centred: a 48-pixel icon in a 30-pixel row
                // gives a side of 26 at y 2, and the text starts at x 36.
                int x = 4;
                if (item.ThumbnailsImage != null)
                {
                    int side = Math.Min(item.ThumbnailsImage.Height, Height - 4);
                    e.Graphics.DrawImage(item.ThumbnailsImage, x, (Height - side) / 2, side, side);
                    x += side + 6;
                }

                Rectangle text = new Rectangle(x, 0, Width - x - 2, Height);
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
                if (!item.ShowDescription)
                {
                    TextRenderer.DrawText(e.Graphics, item.Title, Font, text, ForeColor, flags);
                    return;
                }

                // With a description, the title is drawn bold in the top half and the description
                // in grey in the bottom half, both in the same width.
                using (Font bold = new Font(Font, FontStyle.Bold))
                {
                    TextRenderer.DrawText(e.Graphics, item.Title, bold, new Rectangle(x, 0, text.Width, Height / 2), ForeColor, flags);
                }

                TextRenderer.DrawText(e.Graphics, item.Description, Font, new Rectangle(x, Height / 2, text.Width, Height / 2), Color.DimGray, TextFormatFlags.EndEllipsis);
            }
        }
    }
}
