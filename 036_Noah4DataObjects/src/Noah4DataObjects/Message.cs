/*
 * Plain data holder for a timestamped report with two string identifiers and integer group and
 * severity values; nothing is validated.
 */
using System;

namespace Noah4DataObjects
{
	public class Message
	{
		public int ID { get; set; }

		public DateTime ReportDateTime { get; set; }

		public string MessageId { get; set; }

		public string ShortMessageId { get; set; }

		public int MessageGroup { get; set; }

		public int Severity { get; set; }
	}
}
