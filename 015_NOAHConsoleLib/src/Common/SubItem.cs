/*
 * Holds one node of a plugin's sub-item tree: display text, a Guid identifier and an optional list
 * of child nodes.
 */
using System;
using System.Collections.Generic;

namespace NOAHConsoleLib.Common
{
    public class SubItem
    {
        private string _text;
        private Guid _guid;
        private List<SubItem> _subItems;

        /// <summary>
        /// Leaves Text null and Guid as Guid.Empty; neither constructor creates SubItems, so it
        /// stays null until assigned and callers must check for null before enumerating.
        /// </summary>
        public SubItem()
        {
            _text = null;
            _guid = Guid.Empty;
        }

        public SubItem(string text, Guid guid)
        {
            _text = text;
            _guid = guid;
        }

        public Guid Guid
        {
            get
            {
                return _guid;
            }
            set
            {
                _guid = value;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public List<SubItem> SubItems
        {
            get
            {
                return _subItems;
            }
            set
            {
                _subItems = value;
            }
        }
    }
}
