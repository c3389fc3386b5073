/*
 * Holds one message as a bindable object. Each property setter stores the value and raises
 * PropertyChanged only when the value differs, so bound views refresh on real changes alone. The
 * view model fills it from a Noah4Message, with both message IDs resolved to display text.
 */
using System;
using BusinessSystemExternalControlsLibrary;

namespace NoahMessagePlugin.Model
{
    public class Noah4MessageModel : ViewModelBase
    {
        #region Private Fields

	    private int _id;
	    private DateTime _reportDateTime;
	    private String _messageID;
	    private String _shortMessageID;
	    /// <summary>
	    /// MessageGroup and Severity stay plain ints; the view model compares them with cast
	    /// NoahMessageGroupEnum and NoahMessageSeverityEnum values, and the severity icon converter
	    /// checks the int against the enum.
	    /// </summary>
	    private int _messageGroup;
	    private int _severity;

        #endregion
        #region Public Properties

        /// <summary>
        /// ID is the key the view model passes to DeleteMessage when this row is deleted.
        /// </summary>
        public int ID
        {
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged("ID");
                }
            }
            get
            {
                return _id;
            }
        }
        
        public DateTime ReportDateTime
        {
            set
            {
                if (_reportDateTime!= value)
                {
                    _reportDateTime = value;
                    OnPropertyChanged("ReportDateTime");
                }
            }
            get
            {
                return _reportDateTime;
            }
        }
        public String MessageID
        {
            set
            {
                // For strings != compares contents, so assigning equal text from a different
                // instance raises no notification.
                if (_messageID!= value)
                {
                    _messageID = value;
                    OnPropertyChanged("MessageID");
                }
            }
            get
            {
                return _messageID;
            }
        }
        
        public String ShortMessageID
        {
            set
            {
                if (_shortMessageID!= value)
                {
                    _shortMessageID = value;
                    OnPropertyChanged("ShortMessageID");
                }
            }
            get
            {
                return _shortMessageID;
            }
        }
        
        public int MessageGroup
        {
            set
            {
                if (_messageGroup!= value)
                {
                    _messageGroup = value;
                    OnPropertyChanged("MessageGroup");
                }
            }
            get
            {
                return _messageGroup;
            }
        }
        public int Severity
        {
            set
            {
                if (_severity!= value)
                {
                    _severity = value;
                    OnPropertyChanged("Severity");
                }
            }
            get
            {
                return _severity;
            }
        }

        #endregion
    }
}
