using System;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// This is a "light" container that is used to list out the various bills per application provider.
	/// </summary>
	public class BillingSpecificationReference
	{
		public Guid ApplicationProviderId
		{
			get;set;
		}

		/// <summary>
		/// Carries only identifiers and the start date, so the full specification must be loaded by
		/// BillingSpecificationId.
		/// </summary>
		public Guid BillingSpecificationId
		{
			get;set;
		}

		/// <summary>
		/// Gets or sets the date.
		/// </summary>
		/// <value>The date.</value>
		public DateTime FromDate
		{
			get;set;
		}

		public BillingSpecificationReference ()
		{
		}
	}
}
