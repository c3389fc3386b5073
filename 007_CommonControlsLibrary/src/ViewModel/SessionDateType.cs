namespace CommonControlsLibrary.ViewModel
{
using System;
using BusinessSystemExternalControlsLibrary;
using System.ComponentModel;
using log4net;

	/// <summary>
	/// SessionDateType
	/// </summary>
	public class SessionDateType
	{
		/// <summary>
		/// ID
		/// </summary>
		public int ID
		{
			// Plain data holder with no validation; zero is allowed.
			get;
			set;
		}

		/// <summary>
		/// Name of the session Date Type
		/// </summary>
		public string DisplayName
		{
			get;
			set;
		}
	}

}
