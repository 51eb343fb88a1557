/*
 * Holds one custom setting of a profile in public fields, with its choices in ListItems; since it
 * is a struct, a copy taken from a list changes apart from the list's element.
 */
using DRM.Controls;
using System.Collections.Generic;

namespace ProFile.Controls
{
    public struct TagConfigItem
    {

        public string name, group;
        public int readyOnly;
        public string displayType, valueType;
        public string labels, desc;
        public List<TListItem> ListItems;
        public int listItemNum;
        /// <summary>
        /// default value
        /// </summary>
        public string defaultValue;
    }

}
