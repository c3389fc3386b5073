namespace CommonControlsLibrary.ViewModel
{
using BusinessSystemExternalControlsLibrary;
using System.ComponentModel;
using log4net;


	/// <summary>
	/// ViewModel for Imaging Devices Manufacturer Combo
	/// </summary>
	public class DevicesManufacturer
	{

		/// <summary>
		/// DeviceManfacturer.Code
		/// </summary>
		public short Code
		{
			// Plain data holder; Code and DisplayName are not checked for duplicates or null.
			get;
			set;
		}
		
		/// <summary>
		/// DeviceManfacturer.DisplayName
		/// </summary>
		public string DisplayName
		{
			get;
			set;
		}

	}

}
