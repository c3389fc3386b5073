using System;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// Scheduled mechanism that occasionally runs on a given schedule
	/// </summary>
	public class BatchJob
	{
		/// <summary>
		/// The BatchJob identifier 
		/// </summary>
		public Guid BatchJobId
		{
			get;set;
		}

		// The name of the batch job
		public String BatchJobName
		{
			get;set;
		}

		/// <summary>
		/// The description of the batch job
		/// </summary>
		public String BatchJobDescription
		{
			get;set;
		}

		/// <summary>
		/// The current status of the batch job
		/// </summary>
		public BatchJobStatusType CurrentStatus
		{
			get;set;
		}

		/// <summary>
		/// When the last status update has occurred
		/// </summary>
		/// <value>The updated.</value>
		public DateTime Updated
		{
			// Updated and LastSuccess are independent; after a failed run Updated can be later
			// than LastSuccess.
			get;set;
		}

		/// <summary>
		/// When the Job was last successful.
		/// </summary>
		/// <value>The last success.</value>
		public DateTime LastSuccess
		{
			// A job that never succeeded leaves this at DateTime.MinValue unless the caller sets
			// it.
			get;set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Privevex.Noah.Cloud.Model.BatchJob"/> class.
		/// </summary>
		public BatchJob ()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Privevex.Noah.Cloud.Model.BatchJob"/> class.
		/// </summary>
		/// <param name="batchJobId">Batch job identifier.</param>
		/// <param name="batchJobName">Batch job name.</param>
		/// <param name="batchJobDescription">Batch job description.</param>
		/// <param name="currentStatus">Current status.</param>
		/// <param name="updated">Updated.</param>
		/// <param name="lastSuccess">Last success.</param>
		public BatchJob (Guid batchJobId, String batchJobName, String batchJobDescription, BatchJobStatusType currentStatus, DateTime updated, DateTime lastSuccess)
		{
			// No validation is done: a null name or description and an empty Guid are stored
			// unchanged.
			BatchJobId = batchJobId;
			BatchJobName = batchJobName;
			BatchJobDescription = batchJobDescription;
			CurrentStatus = currentStatus;
			Updated = updated;
			LastSuccess = lastSuccess;
		}
	}
}
