/*
 * Holds one brush for a button's image background and raises a change notification for
 * ImageBackgroundColor only when a different brush is assigned, so bound views refresh only on
 * real changes.
 */
using System.Windows.Media;
using BusinessSystemExternalControlsLibrary;

namespace CommonControlsLibrary.Implementation
{
      public class ButtonBackground : ViewModelBase
    {
        private Brush _imageBackgroundColorBrush;

        /// <summary>
        /// Gets or sets the ImageBackgroundColor.
        /// </summary>
        public Brush ImageBackgroundColor
        {
            get { return _imageBackgroundColorBrush; }
            set
            {
                if (_imageBackgroundColorBrush != value)
                {
                    _imageBackgroundColorBrush = value;
                    OnPropertyChanged("ImageBackgroundColor");
                }
            }
        }
    }
}
