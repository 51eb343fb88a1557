using System;

namespace Downloader
{
    /// <summary>
    /// 下载完成事件的参数: the status the download ended in.
    /// </summary>
    public class DownloadCompleteEventArgs : EventArgs
    {
        public DownloadCompleteEventArgs(DownLoadStatus status)
        {
            Status = status;
        }

        public DownLoadStatus Status { get; }
    }

    /// <summary>  
    /// 下载完成事件  
    /// </summary>  
    /// <param name="sender"></param>  
    /// <param name="e"></param>  
    public delegate void DownloadCompleteEventHandler(object sender, DownloadCompleteEventArgs e);
}
