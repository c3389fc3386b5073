using System;
using System.Collections.Generic;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// What the cloud keeps about a remote host installed at a customer's site, by its identifier: the
	/// Noah version behind it, the API versions it serves and its owner's e-mail address
	/// </summary>
	public class LocalRemoteHostInfo
	{
		public Guid RemoteHostId
		{
			get;
			set;
		}

		public string NoahVersion
		{
			get;
			set;
		}

		public List<string> WebAPIVersions
		{
			get;
			set;
		}

		public string Email
		{
			get;
			set;
		}
	}
}
