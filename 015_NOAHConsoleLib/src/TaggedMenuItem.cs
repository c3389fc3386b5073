/*
 * A Windows Forms MenuItem that carries an arbitrary Tag object, which the base MenuItem lacks. It
 * overrides CloneMenu and MergeMenu so that copies made by the menu system are still
 * TaggedMenuItem instances and keep the same Tag.
 */
using System;
using System.Windows.Forms;

namespace NOAHConsoleLib
{
    public class TaggedMenuItem : MenuItem
    {

        private object _tag;
        /// <summary>
        /// Needed by CloneMenu and MergeMenu, which create an empty item and then fill it from this
        /// one.
        /// </summary>
        public TaggedMenuItem() 
        {}
        
        public TaggedMenuItem(string text) : base(text)
        {}
        
        public TaggedMenuItem(string text, EventHandler onClick) : base (text, onClick)
        {}
        
        public TaggedMenuItem(string text, MenuItem[] items) : base(text, items)
        {}
        
        public TaggedMenuItem(string text, EventHandler onClick, Shortcut shortcut) : base (text, onClick, shortcut)
        {}
        
        public TaggedMenuItem(MenuMerge mergeType, int mergeOrder, Shortcut shortcut, string text, EventHandler onClick, EventHandler onPopup, EventHandler onSelect, MenuItem[] items) : base(mergeType, mergeOrder, shortcut, text, onClick, onPopup, onSelect, items)
        {}

        public Object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Overridden because the base implementation returns a plain MenuItem without the tag. The
        /// protected CloneMenu(MenuItem) copies the base menu state, and then the same Tag object
        /// is assigned, so the original and the clone share it rather than copying it.
        /// </summary>
        public override MenuItem CloneMenu()
        {
            TaggedMenuItem tmenu = new TaggedMenuItem();
            tmenu.CloneMenu(this);
            tmenu._tag = _tag;
            return tmenu;
        }

        /// <summary>
        /// The new item is given the tag before MergeMenu merges this item's
        /// subitems into the copy.
        /// </summary>
        public override MenuItem MergeMenu()
        {

            // Like CloneMenu, this returns a TaggedMenuItem that shares the original Tag object,
            // so merged menus keep the tag on each item.
            TaggedMenuItem tmenu = new TaggedMenuItem();
            tmenu._tag = _tag;
            tmenu.MergeMenu(this);
            return tmenu;
        }

    }
}
