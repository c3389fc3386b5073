namespace CommonControlsLibrary.ViewModel
{
using BusinessSystemExternalControlsLibrary;
using log4net;


	/// <summary>
	/// ViewModel for NoahUser
	/// </summary>
	public class NoahUser
	{

		/// <summary>
		/// ID
		/// </summary>
		public int ID
		{
			// Plain data holder for a drop-down item; nothing is validated.
			get;
			set;
		}

		/// <summary>
		/// UserName
		/// </summary>
		public string UserName
		{
			get;
			set;
		}
	}

}
