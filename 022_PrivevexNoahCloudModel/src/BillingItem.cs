using System;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// This is a bill per app per period. This can be aggregated later.
	/// </summary>
	public class BillingItem
	{
		/// <summary>
		/// The billing item identifier
		/// </summary>
		public Guid BillingItemId
		{
			get; set;
		}

		/// <summary>
		/// The billing specification identifier.
		/// </summary>
		public Guid BillingSpecificationId
		{
			// Links this item to its parent BillingSpecification; the item holds only the Guid,
			// not an object reference.
			get; set;
		}

		/// <summary>
		/// The mobile application identifier
		/// </summary>
		/// <value>The mobile application identifier.</value>
		public String MobileApplicationId
		{
			// Held as a string, unlike the Guid identifiers elsewhere in this model.
			get; set;
		}

		/// <summary>
		/// The name of the application.
		/// </summary>
		/// <value>The name of the mobile application.</value>
		public String MobileApplicationName
		{
			get; set;
		}

		/// <summary>
		/// The date/time of the first timestamp in the requests
		/// </summary>
		/// <value>From date.</value>
		public DateTime FromDate
		{
			get;
			set;
		}

		/// <summary>
		/// The date/time of the last timestamp for the last item.
		/// </summary>
		/// <value>To date.</value>
		public DateTime ToDate
		{
			get;
			set;
		}

		/// <summary>
		/// This is the count of the number of requests in the period.
		/// </summary>
		/// <value>The number of requests.</value>
		public int RequestCount
		{
			// Counts requests for this one app between FromDate and ToDate, for example 120
			// requests from two timestamps a day apart.
			get; set;
		}

		/// <summary>
		/// When this billing item was created
		/// </summary>
		/// <value>The created.</value>
		public DateTime Created
		{
			get;
			set;
		}
	}
}
