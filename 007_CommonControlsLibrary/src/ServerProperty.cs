namespace CommonControlsLibrary
{
	using System.Linq;
	using System.ServiceModel;
	using System.Windows;
	using System.Windows.Controls;
	using BusinessSystemExternalControlsLibrary;
	using log4net;

	/// <summary>
	/// <para>ServerProperty: Static class that provides access of parameter that can be passed from another class like
    /// The user configuration Manager in the Noah Control Center.</para>
	/// </summary>
	public class ServerProperty
	{
		/// <summary>
		/// Static Parameter that provides access of parameter that can be passed from the EMR integration Interface
		/// </summary>
		private static string _serverName;

        /// <summary>
        /// Static Parameter that provides access of parameter that can be passed from the EMR integration Interface
        /// </summary>
        public static string ServerName
        {
            // Backed by a static field, so every instance and caller shares one value for the
            // process; it is null until first set.
            get { return _serverName; }
            // No locking or validation: the last writer wins and null or empty names are accepted.
            set { _serverName = value; }
        }		
		/// <summary>
		/// Constructor of the class
		/// </summary>
		public ServerProperty()
		{					
		}
	}
}
