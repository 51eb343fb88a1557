namespace Downloader
{
    /// <summary>  
    /// 下载完成事件  
    /// </summary>  
    /// <param name="sender"></param>  
    /// <param name="e"></param>  
    public delegate void DownloadCompleteEventHandler(object sender, DownloadCompleteEventArgs e);
}
