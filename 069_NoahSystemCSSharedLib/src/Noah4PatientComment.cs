using System;
using System.Runtime.CompilerServices;

namespace NoahSystemCS_SharedLib {
	/// <summary>
	/// The comment text is sent as bytes, and Format tells the reader how to interpret them.
	/// </summary>
	[Serializable]
	public class Noah4PatientComment {
		public int PatientID;
		public int Format;
		public byte[] Comment;
		/// <summary>
		/// 0 and DateTime.MinValue for a comment not yet stored.
		/// </summary>
		public int PatientCommentID;
		public DateTime LastUpdate;
	}
}
