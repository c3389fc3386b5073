using BusinessSystemExternalControlsLibrary;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace CommonControlsLibrary.Model
{
    /// <summary>
    /// One session row group with its actions, keyed by creation date.
    /// </summary>
    public class SessionHeader : ViewModelBase
    {
        /// <summary>
        /// CreateDate has a private setter, so it is fixed once constructed.
        /// </summary>
        public SessionHeader(DateTime createDate)
        {
            CreateDate = createDate;
        }
        /// <summary>
        /// The creation date of this session header
        /// </summary>
        public DateTime CreateDate { get; private set; }

        private ObservableCollection<ActionHeader> _actionHeaders = new ObservableCollection<ActionHeader>();

        /// <summary>
        /// Subset of actions associated with this session
        /// </summary>
        public ObservableCollection<ActionHeader> ActionHeaders
        {
            get { return _actionHeaders; }
            set
            {
                _actionHeaders = value;
                OnPropertyChanged("ActionHeaders");
            }
        }
        /// <summary>
        /// Action headers visibility. If there are no actions then the stack panel is collapsed
        /// </summary>
        public Visibility ActionHeadersVisibility
        {
            get
            {
                // Not announced on change; it follows ActionHeaders only when the collection is
                // replaced.
                if (ActionHeaders.Count > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
    }
    /// <summary>
    /// Immutable-by-convention action row; Date is a preformatted string, so no date sorting or
    /// parsing happens here.
    /// </summary>
    public class ActionHeader
    {
        /// <summary>
        /// Data class containing action header infomation
        /// </summary>
        public ActionHeader(string description, string text, short typeCode, string user, string date)
        {
            Description = description;
            Text = text;
            TypeCode = typeCode;
            User = user;
            Date = date;
        }

        /// <summary>
        /// Short description of action
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Detail description of the action
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// The @Noah type of action performed
        /// </summary>
        public short TypeCode { get; set; }
        /// <summary>
        /// The user that performed the action
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// The date and time that the action was performed at
        /// </summary>
        public string Date { get; set; }
    }
}
