/*
 * Stand-in for the maker's DRM.Controls list item, which is not to be had: a name and its value.
 */
namespace DRM.Controls
{
    public class TListItem
    {
        public string StrName { get; set; }
        public string StrValue { get; set; }
    }
}
