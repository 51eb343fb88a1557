/*
 * Gives fixed numeric identifiers to the supported video sites and to each stage a video item
 * moves through, from parsing its page to downloading and later importing.
 */

namespace Downloader
{
    public enum WebSiteID
    {
        /// <summary>
        /// NONE is zero, the default of an unset WebSiteID.
        /// </summary>
        WEBPAGE_IDENTITY_NONE = 0,
        /// <summary>
        /// Site identifiers start at 1001 and rise by one per site.
        /// </summary>
        WEBPAGE_IDENTITY_YOUTUBE = 1001,
        WEBPAGE_IDENTITY_LIVELEAK = 1002,
        WEBPAGE_IDENTITY_BREAK = 1003,
        WEBPAGE_IDENTITY_METACAFE = 1004,
        WEBPAGE_IDENTITY_VIMEO = 1005,
        WEBPAGE_IDENTITY_VEOH = 1006,
        WEBPAGE_IDENTITY_COLLEGEHUMOR = 1007,
        WEBPAGE_IDENTITY_SEVENLOAD = 1008,
        WEBPAGE_IDENTITY_TUTV = 1009,
        WEBPAGE_IDENTITY_INA = 1010,
        WEBPAGE_IDENTITY_WIMP = 1011,
        WEBPAGE_IDENTITY_KEEK = 1012,
        WEBPAGE_IDENTITY_FUNNYORDIE = 1013,
        WEBPAGE_IDENTITY_JUSTINTV = 1014,
        WEBPAGE_IDENTITY_DAILYMOTION = 1015,
        WEBPAGE_IDENTITY_YOUKU = 1016
    }

    public enum VideoItemStatus
    {
        /// <summary>
        /// Values 1 to 4 track page parsing, and values 5 to 9 track downloading.
        /// </summary>
        NONE = 0,
        WAITING_PARSE = 1,
        PARSING = 2,
        PARSED_SUCCESS = 3,
        PARSED_FAILED = 4,
        DOWNLOAD_WAITING = 5,
        DOWNLOADING = 6,
        DOWNLOAD_PAUSE = 7,
        DOWNLOAD_SUCCESS = 8,
        DOWNLOAD_FAILED = 9,
        IMPORTED = 10,
        MISS_FILE = 11
    }
}
