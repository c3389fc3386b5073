/*
 * Describes the control a plugin shows in the console: its caption, group, image index and
 * assembly. Entries are ordered by Group first and then by SubIndex, either through CompareTo for
 * a default sort or through the two-argument Compare when used as an IComparer.
 */
using System;
using System.Collections;

namespace NOAHConsoleLib
{
    public class PluginControl : IComparer, IComparable
    {
        public PluginControl(string caption)
        {
            Caption = caption;
        }
        public string AssemblyFile { get; set; }
        public string GroupCaption { get; set; }
        public string Caption { get; set; }
        public int Group { get; set; }
        public int SubIndex { get; set; }
        public Object Ctrl { get; set; }
        public int ImageIndex { get; set; }

        /// <summary>
        /// Gives the same ordering as CompareTo against this instance; it is not part of IComparer,
        /// whose method takes two arguments.
        /// </summary>
        public int Compare(object o1)
        {
            if (o1 == null)
                return 1;
            PluginControl two = (PluginControl)o1;
            int result = Group - two.Group;
            if (result != 0)
                return result;
            return SubIndex - two.SubIndex;
        }

        /// <summary>
        /// Nulls sort after all items. For example, Group 2/SubIndex 5 against Group 2/SubIndex 3
        /// gives 0 for the groups and then 5-3=2, so the first item sorts later.
        /// </summary>
        public int Compare(object o1, object o2)
        {
            if (o1 == null && o2 == null)
                return 0;
            if (o1 == null)
                return 1;
            if (o2 == null)
                return -1;

            PluginControl one = (PluginControl)o1;
            PluginControl two = (PluginControl)o2;
            int result = one.Group - two.Group;
            if (result != 0)
                return result;
            return one.SubIndex - two.SubIndex;
        }

        /// <summary>
        /// An argument that is not a PluginControl throws InvalidCastException from the cast.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;
            var two = (PluginControl)obj;
            int result = Group - two.Group;
            if (result != 0)
                return result;
            return SubIndex - two.SubIndex;
        }
    }
}
