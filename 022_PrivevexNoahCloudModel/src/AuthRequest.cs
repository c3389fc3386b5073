using System;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// Basic container for an authorization request
	/// </summary>
	public class AuthRequest
	{
		/// <summary>
		/// The actual user name
		/// </summary>
		public String UserName
		{
			get;
			set;
		}

		/// <summary>
		/// The password
		/// </summary>
		public String Password
		{
			get;
			set;
		}

		/// <summary>
		/// The unique remote host identifier 
		/// </summary>
		public Guid RemoteHostId
		{
			// Identifies the calling host separately from the user credentials above.
			get;
			set;
		}
	}
}
