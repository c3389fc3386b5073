#region using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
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

		private const uint FileMagicNo = 0x4E504446;	// "NPDF"
		private const uint RecMagicNo = 0x4E504452;	// "NPDR"
		private const int FileVersion = 1;
		/// <summary>
		/// Magic number, version and record count: the first record starts here.
		/// </summary>
		private const long FirstRecPosition = 12;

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

		internal string LogFileName => _LogFileName;

		private byte[] ObjectToByteArray(Object obj)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				new BinaryFormatter().Serialize(ms, obj);
				return ms.ToArray();
			}
		}

		private Object ByteArrayToObject(byte[] arrBytes)
		{
			using (MemoryStream ms = new MemoryStream(arrBytes))
			{
				return new BinaryFormatter().Deserialize(ms);
			}
		}

		/// <summary>
		/// One log per collect type beside the default log, e.g. NoahProductData_0.log.
		/// </summary>
		private string SetLogFileName(NoahProductDataCollectType collectType)
		{
			return Path.Combine(Path.GetDirectoryName(_LogFileName), "NoahProductData_" + collectType + ".log");
		}

		/// <summary>
		/// Appends the record to the log of its collect type and counts it in the file header; a
		/// new log is opened to every user.
		/// </summary>
		public void NoahProductDataLogWrite(NoahProductData noahProductData)
		{
			string fileName = SetLogFileName(noahProductData.CollectType);
			byte[] data = ObjectToByteArray(noahProductData);
			lock (FileAccessLock)
			{
				bool newFile = !File.Exists(fileName);
				using (FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
				using (BinaryReader br = new BinaryReader(fs))
				using (BinaryWriter bw = new BinaryWriter(fs))
				{
					NoahProductDataLogFileHeader fh = newFile
						? new NoahProductDataLogFileHeader { MagicNo = FileMagicNo, Version = FileVersion }
						: ReadNoahProductDataFileHeader(br);
					fh.NoOfRecords++;
					fs.Seek(newFile ? FirstRecPosition : fs.Length, SeekOrigin.Begin);
					WriteNoahProductDataRecHeader(bw, new NoahProductDataLogRecHeader { MagicNo = RecMagicNo, RecordNo = fh.NoOfRecords, RecordSize = data.Length });
					bw.Write(data);
					fs.Seek(0, SeekOrigin.Begin);
					WriteNoahProductDataFileHeader(bw, fh);
				}
				if (newFile)
					SetFileAccessEveryOne(fileName);
			}
		}

		private void WriteNoahProductDataRecHeader(BinaryWriter bw, NoahProductDataLogRecHeader rh)
		{
			bw.Write(rh.MagicNo);
			bw.Write(rh.RecordNo);
			bw.Write(rh.RecordSize);
		}



		private void WriteNoahProductDataFileHeader(BinaryWriter bw, NoahProductDataLogFileHeader rh)
		{
			bw.Write(rh.MagicNo);
			bw.Write(rh.Version);
			bw.Write(rh.NoOfRecords);
		}



		/// <summary>
		/// Throws InvalidDataException when the file is no product data log.
		/// </summary>
		private NoahProductDataLogFileHeader ReadNoahProductDataFileHeader(BinaryReader br)
		{
			br.BaseStream.Seek(0, SeekOrigin.Begin);
			NoahProductDataLogFileHeader fh = new NoahProductDataLogFileHeader { MagicNo = br.ReadUInt32(), Version = br.ReadInt32(), NoOfRecords = br.ReadInt32() };
			if (fh.MagicNo != FileMagicNo)
				throw new InvalidDataException("Not a Noah product data log.");
			return fh;
		}

		private NoahProductDataLogRecHeader ReadNoahProductDataRecHeader(BinaryReader br)
		{
			NoahProductDataLogRecHeader rh = new NoahProductDataLogRecHeader { MagicNo = br.ReadUInt32(), RecordNo = br.ReadInt32(), RecordSize = br.ReadInt32() };
			if (rh.MagicNo != RecMagicNo)
				throw new InvalidDataException("Broken Noah product data log record " + rh.RecordNo + ".");
			return rh;
		}

		/// <summary>
		/// Windows ACL; Mono keeps the Unix permissions of the file.
		/// </summary>
		private static void SetFileAccessEveryOne(string path)
		{
			try
			{
				FileSecurity security = File.GetAccessControl(path);
				security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, AccessControlType.Allow));
				File.SetAccessControl(path, security);
			}
			catch (PlatformNotSupportedException)
			{
			}
		}

		private static void SetFileAccessSysAdm(string path)
		{
		
		}

		/// <summary>
		/// The records from StartDT to StopDT, read from ObjNextRec on (null: the first record);
		/// ObjNextRec is passed by reference so the reading position is carried into the next call.
		/// deleteFile removes the log once read and starts the cursor again.
		/// </summary>
		public List<NoahProductData> NoahProductDataLogRetrieveRecs(ref Object ObjNextRec,
																	DateTime StartDT,
																	DateTime StopDT,
																	Object callContext,
																	NoahProductDataCollectType type,
																	bool deleteFile)
		{
			List<NoahProductData> recs = new List<NoahProductData>();
			string fileName = SetLogFileName(type);
			NoahProductDataLogNextRec next = ObjNextRec as NoahProductDataLogNextRec ?? new NoahProductDataLogNextRec(0, FirstRecPosition);
			lock (FileAccessLock)
			{
				if (!File.Exists(fileName))
					return recs;
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				using (BinaryReader br = new BinaryReader(fs))
				{
					ReadNoahProductDataFileHeader(br);
					fs.Seek(next.Position, SeekOrigin.Begin);
					while (fs.Position < fs.Length)
					{
						NoahProductDataLogRecHeader rh = ReadNoahProductDataRecHeader(br);
						NoahProductData rec = (NoahProductData)ByteArrayToObject(br.ReadBytes(rh.RecordSize));
						if (rec.DateTime >= StartDT && rec.DateTime <= StopDT)
							recs.Add(rec);
						next = new NoahProductDataLogNextRec(rh.RecordNo, fs.Position);
					}
				}
				if (deleteFile)
				{
					File.Delete(fileName);
					next = null;
				}
			}
			ObjNextRec = next;
			return recs;
		}

		public List<NoahProductData> NoahProductDataLogRetrieveRecs(ref Object ObjNextRec,
																	DateTime StartDT,
																	DateTime StopDT,
																	Object callContext,
																	NoahProductDataCollectType type)
		{
			return NoahProductDataLogRetrieveRecs(ref ObjNextRec, StartDT, StopDT, callContext, type, false);
		}

		/// <summary>
		/// The size of the log in bytes; zero when it does not exist.
		/// </summary>
		public long NoahProductDataLogSize(NoahProductDataCollectType type)
		{
			FileInfo fi = new FileInfo(SetLogFileName(type));
			return fi.Exists ? fi.Length : 0;
		}
	}



}
