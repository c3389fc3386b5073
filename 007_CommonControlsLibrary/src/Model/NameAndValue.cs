using System.Windows;
using System.Windows.Media.Imaging;

namespace CommonControlsLibrary.Model
{
    /// <summary>
    /// Display pair for one cell in the merge selection table.
    /// </summary>
    public class NameAndValue
    {
        /// <summary>
        /// Name and value pair with properties used by the xaml controls
        /// </summary>
        /// <param name="name"></param>
        /// <param name="text"></param>
        /// <param name="image"></param>
        /// <param name="toolTip"></param>
        /// <param name="isPlaceHolder"></param>
        public NameAndValue(string name, string text, BitmapImage image = null, string toolTip = null, bool isPlaceHolder = false)
        {
            Name = name;
            Text = text;
            Image = image;
            ToolTip = toolTip;
            // With no explicit tooltip the text doubles as the tooltip; when both are null the
            // tooltip stays null.
            if (toolTip == null && Text != null)
            {
                ToolTip = Text;
            }
            IsPlaceHolder = isPlaceHolder;
        }
        /// <summary>
        /// The name party of the pair
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The value (if any) of the name/value pair
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Image associated with the pair
        /// </summary>
        public BitmapImage Image { get; set; }
        /// <summary>
        /// Tooltip assocated with the pair
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Flag which indicates a patient, session or action that exists but is in a different clinic. 
        /// If this flag is set then it means is should be rendered as a grey place holder in the selection table
        /// </summary>
        public bool IsPlaceHolder { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays 0 unless assigned.
        /// </summary>
        public short TypeCode { get; set; }

        /// <summary>
        /// Visibility of text
        /// </summary>
        public Visibility TextVisibility
        {
            get
            {
                // Null text collapses the text, but an empty string stays visible.
                if (Text == null)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// Visibility of image
        /// </summary>
        public Visibility ImageVisibility
        {
            get
            {
                if (Image == null)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// Visibility of placeholder
        /// </summary>
        public Visibility PlaceHolderVisibility
        {
            get
            {
                if (!IsPlaceHolder)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

    }
}
