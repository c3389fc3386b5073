using System;
using BusinessSystemExternalControlsLibrary;

namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// One patient category as the pickers and the field setup show it: the database id, name,
    /// HTML colour, the text colour readable on it, order and selection.
    /// </summary>
    public class PatientCategory : ViewModelBase
    {
        private bool _isSelected;

        public int ID { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public string TextColor { get; set; }
        public int Order { get; set; }
        /// <summary>True for the list's "manage categories" entry, which is no category.</summary>
        public bool IsEditor { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Black on light colours, white on dark ones (by the perceived brightness of the HTML colour);
        /// black when the colour is empty or not readable.
        /// </summary>
        public static string GetTextColor(string color)
        {
            try
            {
                if (string.IsNullOrEmpty(color))
                    return "Black";
                System.Drawing.Color c = System.Drawing.ColorTranslator.FromHtml(color);
                return c.R * 299 + c.G * 587 + c.B * 114 >= 128000 ? "Black" : "White";
            }
            catch (Exception)
            {
                return "Black";
            }
        }
    }
}
