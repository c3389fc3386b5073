using System;

namespace Privevex.Noah.Cloud.Model
{
	/// <summary>
	/// Container for batch job results
	/// </summary>
	public class BatchJobResult
	{
		/// <summary>
		/// The number of records that were processed successfully. This may not necessarily correspond to the actual number of records. Check the individual results
		/// </summary>
		/// <value>The success count.</value>
		public Int32 SuccessCount
		{
			// The three counts are independent; nothing here requires their sum to equal the
			// number of records processed.
			get;set;
		}

		/// <summary>
		/// The number of records processed that returned a warning in the process. This may not necessarily correspond to the actual number of records. Check the individual results
		/// </summary>
		/// <value>The warning count.</value>
		public Int32 WarningCount
		{
			get;set;
		}

		/// <summary>
		/// The number of records processed that returned an error in the process. This may not necessarily correspond to the actual number of records. Check the individual results
		/// </summary>
		/// <value>The error count.</value>
		public Int32 ErrorCount
		{
			get;set;
		}

		/// <summary>
		/// The time/date that a batchjob started
		/// </summary>
		/// <value>The batch started.</value>
		public DateTime BatchStarted
		{
			// DateTime is a value type, so an unset start or end reads as DateTime.MinValue rather
			// than null.
			get;set;
		}

		/// <summary>
		/// The datetime that a batchjob completed
		/// </summary>
		/// <value>The batch ended.</value>
		public DateTime BatchEnded
		{
			get;set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Privevex.Noah.Cloud.Model.BatchJobResult"/> class.
		/// </summary>
		public BatchJobResult ()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Privevex.Noah.Cloud.Model.BatchJobResult"/> class.
		/// </summary>
		/// <param name="successCount">Success count.</param>
		/// <param name="warningCount">Warning count.</param>
		/// <param name="errorCount">Error count.</param>
		/// <param name="batchStarted">Batch Job started.</param>
		/// <param name="batchEnded">Batch Job ended.</param>
		public BatchJobResult (Int32 successCount, int warningCount, Int32 errorCount, DateTime batchStarted, DateTime batchEnded)
		{
			// Each value is copied as given, with no check that the counts are non-negative or
			// that batchEnded is not before batchStarted.
			SuccessCount = successCount;
			WarningCount = warningCount;
			ErrorCount = errorCount;
			BatchStarted = batchStarted;
			BatchEnded = batchEnded;
		}
	}
}
