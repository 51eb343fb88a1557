/*
 * Checks ProfileManager's loading against the data folder beside the test binaries: icon sheets
 * cut into icons, groups sorted and filtered, profiles read from a folder. Each test gets its own
 * random temporary folder, which the constructor creates and Dispose deletes with its contents
 * after the test. Tests write incomplete files there to show which input is refused and which is
 * skipped.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ProFile.Controls;
using Xunit;

public class ProfileDataTests : IDisposable
{
    public static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "profile");
    private readonly string _temp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public ProfileDataTests()
    {
        Directory.CreateDirectory(_temp);
    }

    public void Dispose()
    {
        Directory.Delete(_temp, true);
    }

    /// <summary>
    /// Loads in the order icons, groups, profiles, and asserts that each step returns true.
    /// </summary>
    public static ProfileManager Loaded()
    {
        ProfileManager manager = new ProfileManager();
        Assert.True(manager.InitImage(Path.Combine(Data, "Icons.xml")));
        Assert.True(manager.InitGroup(Path.Combine(Data, "Group.xml")));
        Assert.True(manager.InitInfo(Path.Combine(Data, "Profiles")));
        return manager;
    }

    private string Write(string name, string text)
    {
        string file = Path.Combine(_temp, name);
        File.WriteAllText(file, text);
        return file;
    }

    [Fact]
    public void InitImageCutsTheSheetsIntoIcons()
    {
        ProfileManager manager = new ProfileManager();

        Assert.True(manager.InitImage(Path.Combine(Data, "Icons.xml")));

        // Group icons come out 16 by 16 and profile icons 48 by 48, each checked against one fixed
        // pixel colour; an unknown id gives null.
        Bitmap group = (Bitmap)manager.GetThumbnails("video");
        Bitmap profile = (Bitmap)manager.GetThumbnails("avi");
        Assert.Equal(new Size(16, 16), group.Size);
        Assert.Equal(ColorTranslator.FromHtml("#3070C0").ToArgb(), group.GetPixel(15, 15).ToArgb());
        Assert.Equal(new Size(48, 48), profile.Size);
        Assert.Equal(ColorTranslator.FromHtml("#B04F2F").ToArgb(), profile.GetPixel(0, 47).ToArgb());
        Assert.Null(manager.GetThumbnails("none"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("<Skin><Graphic Name='GroupIcons.png'><Item Name='ProfileMenuIcons' Width='16' Height='16'><Slice Id='a' Left='0' Top='0'/></Item></Graphic></Skin>")]
    [InlineData("<Skin><Graphic Name='GroupIcons.png'><Item Name='Other' Width='16' Height='16'><Slice Id='a' Left='0' Top='0'/></Item></Graphic>"
        + "<Graphic Name='GroupIcons.png'><Item Name='ProfileIcons' Width='16' Height='16'><Slice Id='b' Left='0' Top='0'/></Item></Graphic></Skin>")]
    public void InitImageRefusesAMissingFileOneSheetOrAnUnknownItem(string xml)
    {
        File.Copy(Path.Combine(Data, "GroupIcons.png"), Path.Combine(_temp, "GroupIcons.png"));
        // A null case names a file that is never written; the sheet image is copied beside the XML
        // in every case, so the false result comes from the XML itself.
        string file = xml == null ? Path.Combine(_temp, "missing.xml") : Write("Icons.xml", xml);

        Assert.False(new ProfileManager().InitImage(file));
    }

    [Fact]
    public void InitGroupSortsTheGroupsWithALoadedIcon()
    {
        ProfileManager manager = new ProfileManager();
        manager.InitImage(Path.Combine(Data, "Icons.xml"));

        Assert.True(manager.InitGroup(Path.Combine(Data, "Group.xml")));

        // AllGroups is expected to start with id 1000, titled Recent in ProfileGroup_Display,
        // followed by 1, 2 and 3, the last of type 2.
        Assert.Equal(new[] { 1000, 1, 2, 3 }, manager.AllGroups.Select(group => group.id));
        Assert.Equal(new[] { "Recent", "Common Video", "Common Audio", "Apple Devices" }, manager.ProfileGroup_Display.Select(group => group.title));
        Assert.Equal(2, manager.AllGroups.Last().type);
    }

    [Fact]
    public void InitGroupDropsAGroupWithoutItsIconOrAnAttribute()
    {
        ProfileManager manager = new ProfileManager();
        manager.InitImage(Path.Combine(Data, "Icons.xml"));

        // Of the three groups only id 1 is kept: id 2 names an icon that was not loaded and id 3
        // has no sort attribute.
        Assert.True(manager.InitGroup(Write("Group.xml", "<Group><Item id='1' title='A' type='1' sort='2' icon='video'/>"
            + "<Item id='2' title='B' type='1' sort='1' icon='unknown'/><Item id='3' title='C' type='1' icon='audio'/></Group>")));

        Assert.Equal(new[] { 1 }, manager.AllGroups.Select(group => group.id));
    }

    [Fact]
    public void InitInfoReadsEveryProfileOfTheFolder()
    {
        ProfileManager manager = Loaded();

        ProfileInfo mp4 = manager.GetProfileInfo(101);
        Assert.Equal("MP4 Video", mp4.DisplayName);
        Assert.Equal("mp4", mp4.ExtName);
        Assert.Equal("mp4", mp4.IconName);
        Assert.Equal(1, mp4.IsSysProfile);
        Assert.Equal(new Size(320, 240), mp4.MinResolution);
        Assert.Equal(new Size(1920, 1080), mp4.MaxResolution);
        TagConfigItem size = mp4.CusConfigList.Single();
        Assert.Equal("VideoSize", size.name);
        Assert.Equal("Video Size", size.labels);
        Assert.Equal("1280x720", size.defaultValue);
        // Index 1 is read, so the list has at least two entries, and that entry's name and value
        // both equal the default.
        Assert.Equal(new[] { "1280x720", "1280x720" }, new[] { size.ListItems[1].StrName, size.ListItems[1].StrValue });
        // No order is asserted for GetProfileInfos, hence the OrderBy.
        Assert.Equal(new[] { 101, 102 }, manager.GetProfileInfos(1).Select(info => info.Id).OrderBy(id => id));
        Assert.Equal(4, manager.ProfileInfos_Display.Count);
        Assert.Null(manager.GetProfileInfo(999));
    }

    [Fact]
    public void InitInfoSkipsAProfileWhoseIconIsNotLoadedOrWithoutMainAndKeepsTheRest()
    {
        ProfileManager manager = new ProfileManager();
        manager.InitImage(Path.Combine(Data, "Icons.xml"));
        File.Copy(Path.Combine(Data, "Profiles", "MP3.xml"), Path.Combine(_temp, "MP3.xml"));
        // Other.xml names an icon that was not loaded and NoMain.xml has no Main element;
        // Noted.xml puts an XML comment before its DefaultValue, which is still expected to be
        // read.
        Write("Other.xml", "<Profile><Main><ID>7</ID><IconName>unknown</IconName><GroupID>2</GroupID></Main></Profile>");
        Write("NoMain.xml", "<Profile><Config/></Profile>");
        Write("Noted.xml", "<Profile><Main><ID>8</ID><IconName>mp3</IconName><GroupID>2</GroupID></Main><Config><ConfigItem name='Rate' group='Audio'"
            + " readyOnly='0' displayType='ComboBox' valueType='int'><!-- kbit/s --><DefaultValue>128</DefaultValue></ConfigItem></Config></Profile>");

        Assert.True(manager.InitInfo(_temp));

        // Only profile 8 and the copied MP3 profile, 201, are kept, and InitInfo still returns
        // true after skipping the other two.
        Assert.Equal(new[] { 8, 201 }, manager.ProfileInfos_Display.Select(info => info.Id).OrderBy(id => id));
        Assert.Equal("128", manager.GetProfileInfo(8).CusConfigList.Single().defaultValue);
    }
}
