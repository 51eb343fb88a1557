namespace Downloader
{
    /// <summary>  
    /// 下载状态  
    /// </summary>  
    public enum DownLoadStatus
    {
        /// <summary>  
        /// 正在等候  
        /// </summary>  
        WAITING,
        /// <summary>  
        /// 出现异常  
        /// </summary>  
        EXCEPTION,
        /// <summary>  
        /// 中 断( 暂停)  
        /// </summary>  
        ABOUT,
        /// <summary>  
        /// 成功  
        /// </summary>  
        SUCCESS,
        /// <summary>  
        /// 网络异常  
        /// </summary>  
        NETFAILED
    }
}
