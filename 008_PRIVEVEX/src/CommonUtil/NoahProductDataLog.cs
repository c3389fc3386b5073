#region using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using NoahDataObjects;

#endregion

namespace CommonUtil
{
	/// <summary>
	/// Serializable cursor that a caller passes back by reference to continue reading after the
	/// last record returned.
	/// </summary>
	[Serializable]
	public class NoahProductDataLogNextRec
	{
		internal int RecNo;
		internal long Position;

		public NoahProductDataLogNextRec(int recNo, long position)
		{
			RecNo = recNo;
			Position = position;
		}
	}

	public class NoahProductDataLog
	{
		#region FileStructure

		/// <summary>
		/// File header: magic number, format version and record count at the start of the log.
		/// </summary>
		private class NoahProductDataLogFileHeader
		{
			public uint MagicNo;
			public int Version;
			public int NoOfRecords;

		}

		/// <summary>
		/// Each record carries its own magic number, sequence number and payload size in bytes.
		/// </summary>
		private class NoahProductDataLogRecHeader
		{
			public uint MagicNo;
			public int RecordNo;
			public int RecordSize;
		}
		#endregion
		/// <summary>
		/// Default log lives in the shared application data folder, so every user on the machine
		/// reads and writes the same file.
		/// </summary>
		private static readonly string _LogFileName =
			Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
						"NoahProductData.log");

		/// <summary>
		/// Static, so all instances take the same lock around the shared log file.
		/// </summary>
		private static object FileAccessLock = new object();

		private static byte[] MakeByteArray()
		{
			return null;
		}
		/// <summary>
		/// Returns null for any input, including null.
		/// </summary>
		public static byte[] CheckData(byte[] bai)
		{
			return null;
		}

		internal string LogFileName => default;

		private byte[] ObjectToByteArray(Object obj)
		{
			return null;
		}

		private Object ByteArrayToObject(byte[] arrBytes)
		{
			return null;
		}

		private string SetLogFileName(NoahProductDataCollectType collectType)
		{
			return null;
		}

		public void NoahProductDataLogWrite(NoahProductData noahProductData)
		{

		}

		private void WriteNoahProductDataRecHeader(BinaryWriter bw, NoahProductDataLogRecHeader rh)
		{

		}



		private void WriteNoahProductDataFileHeader(BinaryWriter bw, NoahProductDataLogFileHeader rh)
		{

		}



		private NoahProductDataLogFileHeader ReadNoahProductDataFileHeader(BinaryReader br)
		{
			return null;
		}

		private NoahProductDataLogRecHeader ReadNoahProductDataRecHeader(BinaryReader br)
		{
			return null;
		}

		private static void SetFileAccessEveryOne(string path)
		{
		
		}

		private static void SetFileAccessSysAdm(string path)
		{
		
		}

		/// <summary>
		/// ObjNextRec is passed by reference so the reading position can be carried into the next
		/// call; returns null rather than an empty list.
		/// </summary>
		public List<NoahProductData> NoahProductDataLogRetrieveRecs(ref Object ObjNextRec,
																	DateTime StartDT,
																	DateTime StopDT,
																	Object callContext,
																	NoahProductDataCollectType type,
																	bool deleteFile)
		{
			return null;
		}

		public List<NoahProductData> NoahProductDataLogRetrieveRecs(ref Object ObjNextRec,
																	DateTime StartDT,
																	DateTime StopDT,
																	Object callContext,
																	NoahProductDataCollectType type)
		{
			return null;
		}

		/// <summary>
		/// Reports zero for every collect type, including when no file exists.
		/// </summary>
		public long NoahProductDataLogSize(NoahProductDataCollectType type)
		{
			return 0;
		}
	}



}
