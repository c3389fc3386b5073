using System;
using System.Collections.Generic;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// This is the basic container for billing information. 
	/// From and To Dates represent the billing period.
	/// The total request count is for ALL mobile apps for this period.
	/// </summary>
	public class BillingSpecification
	{
		public Guid BillingSpecificationId
		{
			get;set;
		}

		/// <summary>
		/// The timestamp of the first request for this billing cycle.
		/// </summary>
		/// <value>From date.</value>
		public DateTime FromDate
		{
			get;
			set;
		}

		/// <summary>
		/// The timestamp of the last request for this billing cycle.
		/// </summary>
		/// <value>To date.</value>
		public DateTime ToDate
		{
			get;
			set;
		}

		public ApplicationProvider Provider
		{
			get;set;
		}

		/// <summary>
		/// This contains individual bills for the distinct mobile apps that accounts for this billing cycle.
		/// </summary>
		public List<BillingItem> Items
		{
			// Stays null until assigned, since no constructor creates the list.
			get;set;
		}
			
		public int TotalRequestCountForProvider
		{
			get;set;
		}

		/// <summary>
		/// Covers all mobile apps in the period, so it is expected to be at least the sum of the
		/// items' RequestCount values.
		/// </summary>
		public int TotalRequestCountForPeriod
		{
			get;set;
		}
			

		public DateTime Created
		{
			get;set;
		}
	}
}
