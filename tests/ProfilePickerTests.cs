/*
 * These xUnit tests drive the profile picker through ProfileManager, using the manager and data
 * built by ProfileDataTests.Loaded(). A class fixture places the skin beside the test host so
 * InitControl can read it. Each test then pulls the private box and tool strip out by reflection
 * and fills them with items. User actions are simulated by invoking Control's protected On*
 * methods. Results are checked through the IDs that each row carries in its Tag.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ProFile.Controls;
using Xunit;

/// <summary>
/// The picker reads its skin beside the host program, which here is the test host: puts the
/// skin that the build copied beside the tests there for as long as these tests run.
/// </summary>
public class SkinBesideHost : IDisposable
{
    /// <summary>
    /// Stays null when the skins folder already existed, so Dispose deletes only a folder this
    /// fixture created.
    /// </summary>
    private readonly string _copied;

    public SkinBesideHost()
    {
        // The build copies skins into the test output folder, while the picker looks in
        // Application.StartupPath, the test host's folder.
        string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "skins");
        string target = Path.Combine(Application.StartupPath, "skins");
        // An existing folder is left as it is and is not recorded for deletion.
        if (Directory.Exists(target))
        {
            return;
        }

        _copied = target;
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            // The substring keeps the path below source, including its leading separator, so a
            // file at source plus "/a/b.png" is copied to target plus "/a/b.png".
            string copy = target + file.Substring(source.Length);
            // Nested folders are created first because File.Copy does not create missing
            // directories.
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
    }

    public void Dispose()
    {
        if (_copied != null)
        {
            Directory.Delete(_copied, true);
        }
    }
}

/// <summary>
/// xUnit shares one fixture across the class but creates a new test class instance per test, so
/// every test gets a fresh manager and controls.
/// </summary>
public class ProfilePickerTests : IClassFixture<SkinBesideHost>
{
    private readonly ProfileManager _manager = ProfileDataTests.Loaded();
    private readonly ProfileBox _box;
    private readonly ProfileToolStrip _tool;

    public ProfilePickerTests()
    {
        // InitControl runs before the private fields are read and before SetProfileBoxItems fills
        // the panels.
        Assert.True(_manager.InitControl());
        _box = Private<ProfileBox>("_profileBox");
        _tool = Private<ProfileToolStrip>("_profileTool");
        _manager.SetProfileBoxItems();
    }

    private T Private<T>(string field)
    {
        return (T)typeof(ProfileManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_manager);
    }

    private static void Raise(Control control, string method, EventArgs e)
    {
        // Calling the protected handler raises the event as a user action would, without showing a
        // window.
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
    }

    private static void Click(Control control)
    {
        Raise(control, "OnClick", EventArgs.Empty);
    }

    private static Control Row(Panel panel, int id)
    {
        // Single throws unless exactly one row carries the ID, and every row's Tag must be a
        // ProfileBoxItem.
        return panel.Controls.Cast<Control>().Single(row => ((ProfileBoxItem)row.Tag).ID == id);
    }

    private static int[] Ids(Panel panel)
    {
        return panel.Controls.Cast<Control>().Select(row => ((ProfileBoxItem)row.Tag).ID).ToArray();
    }

    /// <summary>
    /// Whether the painted row shows the image beside its text.
    /// </summary>
    private static bool Shows(Control row, Image image)
    {
        // Paints the row off screen and compares one pixel with the image's top-left pixel. For a
        // 200 by 28 row, the pixel sampled is (180, 7).
        using (Bitmap bitmap = new Bitmap(row.Width, row.Height))
        {
            row.DrawToBitmap(bitmap, new Rectangle(Point.Empty, row.Size));
            return bitmap.GetPixel(row.Width * 9 / 10, row.Height / 4) == ((Bitmap)image).GetPixel(0, 0);
        }
    }

    [Fact]
    public void InitControlAppliesTheSkinBesideTheProgram()
    {
        // These values come from the skin copied in by the fixture.
        Assert.Equal(460, _manager.ProfileBoxSize.Width);
        Assert.InRange(_manager.ProfileBoxSize.Height, 300, 480);
        Assert.Equal(28, _box.Group_item_height);
        Assert.Equal(ColorTranslator.FromHtml("#F4F7FB"), _box.pan_format.BackColor);
        Assert.Equal(ColorTranslator.FromHtml("#3B8A5A"), _box.DeviceLeftColor);
        Assert.NotNull(_box.Sub_selectedImage);
        Assert.NotNull(_box.Group_mouseOnImage);
    }

    [Fact]
    public void SetProfileBoxItemsPutsFormatAndDeviceGroupsApart()
    {
        Assert.Equal(new[] { ProfileManager.RecentId, 1, 2 }, Ids(_box.pan_format));
        Assert.Equal(new[] { 3 }, Ids(_box.pan_device));
        ProfileBoxItem video = _box.GetItem(ItemType.FormatGroup, 1, null);
        // The IDs are sorted, so the order returned by GetGroupItems is not tested.
        Assert.Equal(new[] { 101, 102 }, _box.GetGroupItems(video).Select(item => item.ID).OrderBy(id => id));
        Assert.Equal("MP4 Video(*.mp4)", _box.GetItem(ItemType.SubItem, 101, video).Title);
        // ID 1 belongs to a format group, so looking it up as a device group finds nothing.
        Assert.Null(_box.GetItem(ItemType.DeviceGroup, 1, null));
    }

    [Fact]
    public void SetRecentItemsReplacesTheRecentGroup()
    {
        ProfileBoxItem recent = _box.GetItem(ItemType.None, ProfileManager.RecentId, null);

        _manager.SetRecentItems(new[] { 301, 101 });
        // The second call replaces the first list rather than adding to it, and the unknown ID 999
        // is dropped.
        _manager.SetRecentItems(new[] { 201, 999, 102 });

        Assert.Equal(new[] { 201, 102 }, _box.GetGroupItems(recent).Select(item => item.ID));
    }

    [Fact]
    public void PickingAGroupThenAProfileClosesThePickerWithIt()
    {
        ProfileInfo picked = null;
        _manager.SelectedItemChanged += (sender, e) => picked = e.Info;

        // Showing with profile 101 selects its group, 1.
        _manager.Show(new Point(20, 20), 101);
        Assert.True(_tool.Visible);
        Assert.Equal(Point.Empty, _box.Location);
        Assert.Equal(1, _box.SelectedGroup.ID);
        Click(Row(_box.pan_format, 2));
        Assert.Equal(new[] { 201 }, Ids(_box.pan_sub));
        // Clicking a profile closes the strip and raises SelectedItemChanged with that profile.
        Click(Row(_box.pan_sub, 201));

        Assert.False(_tool.Visible);
        Assert.Equal(201, picked.Id);

        _manager.Show(new Point(20, 20), 301);
        // Closing the strip without a click still leaves picked at 301, the profile that Show was
        // given.
        _tool.Close();
        Assert.Equal(301, picked.Id);
    }

    [Fact]
    public void CustomizeButtonIsRaised()
    {
        int clicks = 0;
        _manager.CustomizeButtonClick += (sender, e) => clicks++;

        Click(_box.btn_custom);

        Assert.Equal(1, clicks);
    }

    [Fact]
    public void SearchListsMatchingProfilesOfEveryGroup()
    {
        _manager.SetRecentItems(new[] { 101 });
        _manager.Show(new Point(20, 20), 201);

        _box.txt_input.Text = "AUDIO";
        // With the host item selected, the drop-down's ProcessDialogKey must return false for
        // Enter, so the key reaches the text box instead of being consumed by the strip.
        _tool.Items[0].Select(); // as clicking into the search box does
        Assert.False((bool)typeof(ToolStripDropDown).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_tool, new object[] { Keys.Enter }));
        Raise(_box.txt_input, "OnKeyDown", new KeyEventArgs(Keys.Enter));
        // The search ignores case, and "AUDIO" matches only 201.
        Assert.Equal(new[] { 201 }, Ids(_box.pan_sub));

        _box.txt_input.Text = "vIDeo";
        Click(_box.btn_search);
        // Matches come from every group, not just the selected one.
        Assert.Equal(new[] { 101, 102, 301 }, Ids(_box.pan_sub).OrderBy(id => id));

        _box.txt_input.Text = "";
        Click(_box.btn_search);
        // Empty text brings back the list of the selected group.
        Assert.Equal(new[] { 201 }, Ids(_box.pan_sub));
    }

    [Fact]
    public void SearchWithNoMatchListsNothing()
    {
        _manager.Show(new Point(20, 20), 101);

        _box.txt_input.Text = "zzz";
        Click(_box.btn_search);

        Assert.Empty(_box.pan_sub.Controls);
    }

    [Fact]
    public void UpAndDownScrollOneRowWithinTheList()
    {
        _manager.SetRecentItems(new[] { 101, 102, 201, 301 });
        _manager.Show(new Point(20, 20), 101);
        Click(Row(_box.pan_format, ProfileManager.RecentId));
        Control first = _box.pan_sub.Controls[0];
        // Fewer than four rows fit, so the four recent rows overflow the panel.
        Assert.True(_box.pan_sub.Height / _box.Sub_item_height < 4);

        Click(_box.btn_down);
        // One down click moves the list up by one row height.
        Assert.Equal(-_box.Sub_item_height, first.Top);
        Click(_box.btn_down);
        Click(_box.btn_down);
        Click(_box.btn_down);
        // Further clicks past the end leave the list where it is.
        Assert.Equal(-_box.Sub_item_height, first.Top);
        Click(_box.btn_up);
        Click(_box.btn_up);
        // The two up clicks stop at the top rather than moving past it.
        Assert.Equal(0, first.Top);
    }

    [Fact]
    public void RowsShowTheSkinsMouseOnAndSelectedImages()
    {
        _manager.Show(new Point(20, 20), 102);
        Control other = Row(_box.pan_format, 2);
        // The mouse enters group 2 while group 1, which holds the shown profile 102, stays
        // selected.
        Raise(other, "OnMouseEnter", EventArgs.Empty);

        Assert.True(Shows(Row(_box.pan_format, 1), _box.Group_selectedImage));
        Assert.True(Shows(other, _box.Group_mouseOnImage));
        Assert.True(Shows(Row(_box.pan_sub, 102), _box.Sub_selectedImage));
        Assert.False(Shows(Row(_box.pan_sub, 101), _box.Sub_selectedImage));
        Raise(other, "OnMouseLeave", EventArgs.Empty);
        // Once the mouse leaves, the mouse-on image no longer shows.
        Assert.False(Shows(other, _box.Group_mouseOnImage));
    }
}
