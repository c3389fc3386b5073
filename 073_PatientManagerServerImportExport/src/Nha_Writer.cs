/*
 * Builds an NHA file: a root section at offset 0, then a patient directory of client-info records,
 * then patient blobs and a user blob. Offsets stored in rootsection while writing reach the file
 * only when NHA_WriterFinalize rewrites the root section. The expected call order is constructor,
 * InitalizeNhaFile, ExportPatient for each patient, ExportUsers, then NHA_WriterFinalize.
 */
using System;
using System.IO;
using Privevex.Noah.BusinessAPI;

namespace PatientManagerServer.ImportExport
{
	public class NHA_Writer : IDisposable
	{
		public RootSection rootsection;
		BlobWriterBase writer;
		Nha_exporter nhaexp;

	    public NHA_Writer(string filename, int countrycode, int languagecode, BusinessAPI _businessserver, bool includeFastViews)
		{
	        nhaexp = new Nha_exporter(_businessserver, includeFastViews)
	                     {
	                         CountryCode = countrycode,
	                         LanguageCode = languagecode
	                     };

	        // Offsets start at zero, and the root section written below reserves position 0 until
	        // it is rewritten with the real values.
	        rootsection.PatientDirectoryOffset = 0;
			rootsection.UserOffset = 0;
			rootsection.MicsOffset = 0;

			writer = new BlobWriterBase(filename);
			WriteRootSection();
		}

		public void NHA_WriterFinalize()
		{
			// Rewrites the root section at position 0 so it carries the offsets recorded since the
			// constructor.
			WriteRootSection();
			writer.Close();
 
            if (nhaexp != null)
			{
                nhaexp.Dispose();
				nhaexp = null;
			}
		}

		public void Dispose()
		{
			if (writer != null)
			{
				writer.Dispose();
				writer = null;
			}

            if (nhaexp != null)
            {
                nhaexp.Dispose();
                nhaexp = null;
            }
		}

		void WriteRootSection()
		{
			writer.Position = 0;
			writer.WriteBlob(Nha_utils.RawSerialize(rootsection), 1u, false, null);
		}

		public PatientSectionClientInfo[] InitalizeNhaFile(int clients)
		{
			WriteRootSection();

			// The directory starts right after the root blob, and WriteClientInfo seeks back to
			// this offset whenever the client infos are rewritten.
			rootsection.PatientDirectoryOffset = (int)writer.Position;

			var clientinfos = new PatientSectionClientInfo[clients];
		    for (int i = 0; i<clients; i++)
		    {
		        var clientinfo = new PatientSectionClientInfo();
		        clientinfos[i] = clientinfo;
		    }

		    WriteClientInfo(clientinfos);

			return clientinfos;
		}

		public long WriteClientInfo(PatientSectionClientInfo[] clientinfos)
		{
			using (var ms = new MemoryStream())
			{
				foreach (PatientSectionClientInfo ci in clientinfos)
				{
					byte[] data = Nha_utils.RawSerialize(ci);
					ms.Write(data, 0, data.Length);
				}
				writer.Position = rootsection.PatientDirectoryOffset;
				writer.WriteBlob(ms.ToArray(), 2u, false, null);

			    // This is the position just past the directory blob.
			    return writer.Position;
			}
		}

		public long ExportPatient(long patientid)
		{
		    try
		    {
                using (var export = new MemoryStream())
                {
                    nhaexp.ExportPatient((int)patientid, export);
                    // The position is captured before writing, so the caller gets the start offset
                    // of this patient's blob.
                    long position = writer.Position;
                    writer.WriteBlob(export.ToArray(), 5u, true, null);
                    return position;
                }
		    }
		    catch (Exception ex)
		    {
                log4net.l.log.Error("Exportpatient:", ex);
                throw;
		    }
		}

		public long ExportUsers()
		{
			// Call this after every ExportPatient, because the exporter collects user initials
			// only while patients are exported.
			rootsection.UserOffset = (int)writer.Position;

			using (var export = new MemoryStream())
			{
                nhaexp.ExportUsedUsers(export);
				long position = writer.Position;
				writer.WriteBlob(export.ToArray(), 3u, false, null);
				return position;
			}
		}
	}
}
