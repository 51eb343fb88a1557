/*
 * Names the quality choices for a download. BEST_QUALITY, being first, is the default zero value.
 */
namespace Downloader.DataStruct
{
    /// <summary>
    /// 决定视频清晰度的三个标准
    /// </summary>
    public enum VideoQualitiyType
    {
        BEST_QUALITY, //高清
        OPTIMAL_PARAMETERS, //清晰
        MINIMAL_SIZE //短片
    }
}
