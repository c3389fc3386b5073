using System;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// A Batch Job Status contains the following elements of data:
	/// </summary>
	public class BatchJobStatusHistory
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Privevex.Noah.Cloud.Model.BatchJobStatusHistory"/> class.
		/// </summary>
		public BatchJobStatusHistory ()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Privevex.Noah.Cloud.Model.BatchJobStatusHistory"/> class.
		/// </summary>
		/// <param name="batchJobId">Batch job identifier.</param>
		/// <param name="batchJobStatusId">Batch job status identifier.</param>
		/// <param name="batchJobStarted">Batch job started.</param>
		/// <param name="batchJobEnded">Batch job ended.</param>
		/// <param name="successCount">Success count.</param>
		/// <param name="warningCount">Warning count.</param>
		/// <param name="errorCount">Error count.</param>
		/// <param name="created">Created.</param>
		public BatchJobStatusHistory (Guid batchJobId, Guid batchJobStatusId, DateTime batchJobStarted, DateTime batchJobEnded, Int32 successCount, Int32 warningCount, Int32 errorCount, DateTime created)
		{
			// Parameter names differ from the property names: successCount, warningCount and
			// errorCount land in NumRecordsSuccess, NumRecordsWarning and NumRecordsError.
			BatchJobId = batchJobId;
			BatchJobStatusId = batchJobStatusId;
			BatchJobStarted = batchJobStarted;
			BatchJobEnded = batchJobEnded;
			NumRecordsSuccess = successCount;
			NumRecordsWarning = warningCount;
			NumRecordsError = errorCount;
			// Created is taken from the caller, not stamped here, so a record built by the default
			// constructor keeps DateTime.MinValue.
			Created = created;
		}

		/// <summary>
		/// The BatchJob identifier 
		/// </summary>
		public Guid BatchJobId
		{
			get;
			set;
		}

		/// <summary>
		/// The Batch Job status identifier
		/// </summary>
		public Guid BatchJobStatusId
		{
			// Each history record pairs a job with one status identifier, so one job can have many
			// records, one per status change.
			get;
			set;
		}

		/// <summary>
		/// What is the date/time that the Batch job started
		/// </summary>
		public DateTime BatchJobStarted
		{
			get;
			set;
		}

		/// <summary>
		/// What is the date/time that the Batch job ended
		/// </summary>
		public DateTime BatchJobEnded
		{
			get;
			set;
		}

		/// <summary>
		/// Name Records processed that were successful.
		/// </summary>
		public Int32 NumRecordsSuccess
		{
			get;
			set;
		}

		/// <summary>
		///  Name Records processed that had a warning attached.
		/// </summary>
		public Int32 NumRecordsWarning
		{
			get;
			set;
		}

		/// <summary>
		///  Name Records processed that had an error attached.
		/// </summary>
		public Int32 NumRecordsError
		{
			get;
			set;
		}

		/// <summary>
		/// When this status record was created
		/// </summary>
		/// <value>The created.</value>
		public DateTime Created
		{
			get;
			set;
		}
	}
}
