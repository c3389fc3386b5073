namespace PRIVEVEX.Noah.TorreRexUtil
{
    using BusinessSystemExternalControlsLibrary;


    /// <summary>
    /// Debug level object.
    /// Works with <see cref="setDebugLevel"/> and <see cref="getSetConfigValues"/> classes.
    /// </summary>
    public class DebugLevelObject : ViewModelBase
    {
        /// <summary>
        /// Holds the full path from the directory scan, which is also used as the radio group name
        /// in setDebugLevel.xaml.
        /// </summary>
        private string _configFileName;
        private string _logFileName;
        /// <summary>
        /// The five level flags are set on their own, so nothing in this class keeps more than one
        /// of them true; the view model sets at most one and the shared radio group does the rest
        /// in the UI.
        /// </summary>
        private bool _isDebug;
        private bool _isInfo;
        private bool _isWarn;
        private bool _isError;
        private bool _isFatal;

        /// <summary>
        /// Gets or sets the config file name property.
        /// </summary>
        /// <value>The name of the config file.</value>
        public string ConfigFileName
        {
            get
            { return this._configFileName; }

            // SetPropertyValue takes the property through a lambda so the change notice carries
            // the property name without a string literal.
            set
            { SetPropertyValue(ref this._configFileName, value, () => this.ConfigFileName); }
        }

        /// <summary>
        /// Gets or sets the log file name property.
        /// </summary>
        /// <value>Name of the log file.</value>
        public string LogFileName
        {
            get
            { return this._logFileName; }

            set
            { SetPropertyValue(ref this._logFileName, value, () => this.LogFileName); }
        }

        /// <summary>
        /// Gets or sets whether the debug level is debugging..
        /// </summary>
        /// <value><c>true</c> if this instance is debug; otherwise, <c>false</c>.</value>
        public bool IsDebug
        {
            // Bound two-way to the DEBUG radio button; the row's ConfigFileName is the group, so
            // checking one level clears the others in the same row.
            get
            { return this._isDebug; }

            set
            { SetPropertyValue(ref this._isDebug, value, () => this.IsDebug); }
        }

        /// <summary>
        /// Gets or sets whether the debug level is information.
        /// </summary>
        /// <value><c>true</c> if this instance is information; otherwise, <c>false</c>.</value>
        public bool IsInfo
        {
            get
            { return this._isInfo; }

            set
            { SetPropertyValue(ref this._isInfo, value, () => this.IsInfo); }
        }

        /// <summary>
        /// Gets or sets whether the debug level is warning.
        /// </summary>
        /// <value><c>true</c> if this instance is warn; otherwise, <c>false</c>.</value>
        public bool IsWarn
        {
            get
            { return this._isWarn; }

            set
            { SetPropertyValue(ref this._isWarn, value, () => this.IsWarn); }
        }

        /// <summary>
        /// Gets or sets whether the debug level is error.
        /// </summary>
        /// <value><c>true</c> if this instance is error; otherwise, <c>false</c>.</value>
        public bool IsError
        {
            get
            { return this._isError; }

            set
            { SetPropertyValue(ref this._isError, value, () => this.IsError); }
        }

        /// <summary>
        /// Gets or sets whether the debug level is fatal.
        /// </summary>
        /// <value><c>true</c> if this instance is fatal; otherwise, <c>false</c>.</value>
        public bool IsFatal
        {
            get
            { return this._isFatal; }

            set
            { SetPropertyValue(ref this._isFatal, value, () => this.IsFatal); }
        }
    }
}
