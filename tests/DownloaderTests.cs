/*
 * Checks that VideoInfo raises PropertyChanged once per property set, in order, and that a
 * BindingSource turns each into an item change, then that the completion event args carry their
 * status. Test parallelization is turned off for the whole assembly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Downloader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DownloaderTests
{
    [Fact]
    public void VideoInfoNotifiesEachChangeButTheThumbnail()
    {
        VideoInfo video = new VideoInfo();
        List<string> changed = new List<string>();
        video.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
        BindingSource binding = new BindingSource { DataSource = video };
        int itemChanges = 0;
        binding.ListChanged += (sender, e) => itemChanges += e.ListChangedType == ListChangedType.ItemChanged ? 1 : 0;

        video.Width = 640;
        video.Height = 480;
        video.DownloadUrl = "http://127.0.0.1/v.mp4";
        video.Extention = "mp4";
        video.Length = 90;
        video.VideoSize = 1024;
        video.VideoTitle = "Clip";
        // Thumbnails is set last and appears in neither count, so eight assignments yield seven
        // names and seven item changes.
        video.Thumbnails = new Bitmap(1, 1);

        Assert.Equal(new[] { "Width", "Height", "DownloadUrl", "Extention", "Length", "VideoSize", "VideoTitle" }, changed);
        Assert.Equal(7, itemChanges);
    }

    [Fact]
    public void DownloadCompleteCarriesTheStatus()
    {
        DownLoadStatus? ended = null;
        // The handler is invoked directly, so only the Status round trip through the event args is
        // checked.
        DownloadCompleteEventHandler handler = (sender, e) => ended = e.Status;

        handler(this, new DownloadCompleteEventArgs(DownLoadStatus.NETFAILED));

        Assert.Equal(DownLoadStatus.NETFAILED, ended);
    }
}
