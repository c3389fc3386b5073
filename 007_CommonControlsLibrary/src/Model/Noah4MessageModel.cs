/*
 * Holds one message record (ID, report time, message identifiers, group and severity) as a
 * bindable view model with no behaviour beyond change notification. Every property setter writes
 * its backing field and raises PropertyChanged with its own name only when the value differs, so
 * repeated writes of the same value stay silent.
 */
using System;
using BusinessSystemExternalControlsLibrary;

namespace CommonControlsLibrary.Model
{
    public class Noah4MessageModel : ViewModelBase
    {
        private int _id;
        private DateTime _reportDateTime;
        private string _messageID;
        /// <summary>
        /// Stored independently of _messageID; nothing here derives one from the other.
        /// </summary>
        private string _shortMessageID;
        private int _messageGroup;
        private int _severity;

        public int ID
        {
            get { return _id; }
            set
            {
                if(_id != value)
                {
                    _id = value;
                    OnPropertyChanged("ID");
                }
            }
        }
        public DateTime ReportDateTime
        {
            get { return _reportDateTime; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so a write that changes
                // only the Kind neither stores the value nor notifies.
                if (_reportDateTime != value)
                {
                    _reportDateTime = value;
                    OnPropertyChanged("ReportDateTime");
                }
            }
        }
        public string MessageID
        {
            get { return _messageID; }
            set
            {
                // Strings compare by value, so assigning an equal string from another source
                // raises nothing.
                if(_messageID != value)
                {
                    _messageID = value;
                    OnPropertyChanged("MessageID");
                }
            }
        }

        public string ShortMessageID
        {
            get { return _shortMessageID; }
            set
            {
                if (_shortMessageID != value)
                {
                    _shortMessageID = value;
                    OnPropertyChanged("ShortMessageID");
                }
            }
        }

        public int MessageGroup
        {
            get { return _messageGroup; }
            set
            {
                if (_messageGroup != value)
                {
                    _messageGroup = value;
                    OnPropertyChanged("MessageGroup");
                }
            }
        }

        public int Severity
        {
            get { return _severity; }
            set
            {
                if (_severity != value)
                {
                    _severity = value;
                    OnPropertyChanged("Severity");
                }
            }
        }
    }
}
