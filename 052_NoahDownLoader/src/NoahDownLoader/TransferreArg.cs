using System;

namespace NoahDownLoader
{
    public class TransferreArg : EventArgs
    {
        public enum TransEventTypes
        {
            Connecting,
            TransientError,
            DownLoadFinsihedOk,
            ErrorInDownload,
            DownloadModified,
            FileTransFerredOk,
        }

        private TransEventTypes TransEvent;
        private string errorType;
        private object _Job;

        public TransferreArg(TransEventTypes transEventTypes, string error, object job)
        {
            TransEvent = transEventTypes;
            errorType = error;
            _Job = job;
        }

        public TransEventTypes EventType
        {
            set
            {
                TransEvent = value;
            }
            get
            {
                return TransEvent;
            }
        }

        public string Error
        {
            set
            {
                errorType = value;
            }
            get
            {
                return errorType;
            }
        }

        public object jobObject
        {
            set
            {
                _Job = value;
            }
            get
            {
                return _Job;
            }
        }
    }
}
