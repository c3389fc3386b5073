using System;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// Container for an application provider
	/// The Application Provider is expecting to be consuming the data, either via synchronization or via transactional queries.
	/// </summary>
	public class ApplicationProvider
	{
		/// <summary>
		/// Referenced by BillingSpecificationReference.ApplicationProviderId to list bills per
		/// provider.
		/// </summary>
		public Guid ApplicationProviderId
		{
			get;
			set;
		}

		/// <summary>
		/// Name and email are plain strings with no format or null check.
		/// </summary>
		public string ApplicationProviderName
		{
			get;
			set;
		}

		public string ApplicationProviderEmail
		{
			get;
			set;
		}

		public DateTime Created
		{
			get;
			set;
		}

		public DateTime Updated
		{
			get;
			set;
		}
	}
}
