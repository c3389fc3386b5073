/*
 * Assembles one session of audiometric results from fixed counts of the record types, plus two
 * notes blocks and a block of tone averages. A session is either created with placeholder records
 * or read strictly in sequence from a BlobReader. Any bytes left after the known layout are kept
 * as raw extension data. EncodeData writes the records back in that same sequence and appends the
 * extension bytes last. Compare walks both sessions slot by slot and collects results into one
 * StringCollection. ParseAudiogramActionData200 wraps byte arrays in MemoryStreams for these
 * calls, writes any exception to Trace and rethrows it.
 */
using System;
using System.Diagnostics;
using System.IO;
using NoahFrameworkUtility;
using System.Collections.Specialized;

namespace Audiogram200
{
    #region Public TAudioSession200 class

    //Structure for storing audiometer results on server.
    public class TAudioSession200
    {
        /// <summary>
        /// The array lengths set by both constructors (18, 6, 6, 1, 1, 2, 2, 2, 2, 12, 12, 12, 12)
        /// are also hard-coded as loop bounds in EncodeData and Compare, so a change must be made
        /// in all four places.
        /// </summary>
        public TToneTHRAudiogram[] ToneTHRAudiogram;
        public TToneMCLAudiogram[] ToneMCLAudiogram;
        public TToneUCLAudiogram[] ToneUCLAudiogram;
        public TABLBAudiogram[] ABLBAudiogram;
        public TStengerAudiogram[] StengerAudiogram;
        public TDLIAudiogram[] DLIAudiogram;
        public TDLFAudiogram[] DLFAudiogram;
        public TSiSiAudiogram[] SiSiAudiogram;
        public TDecayAudiogram[] DecayAudiogram;
        public TSpeechDLAudiogram[] SpeechDLAudiogram;
        public TSpeechSRTAudiogram[] SpeechSRTAudiogram;
        public TSpeechMCLAudiogram[] SpeechMCLAudiogram;
        public TSpeechUCLAudiogram[] SpeechUCLAudiogram;
        public TMeasurementNotes ToneNotes;
        public TMeasurementNotes SpeechNotes;
        public TToneAvgCalcValues ToneAvgCalcValues;

        //for future use: collecting data beyond the version 2.0.0.0 structure
        public byte[] extensiondata;

        /// <summary>
        /// Fills every slot with a default-constructed record so EncodeData and Compare can use
        /// each one. ABLB and Stenger hold a single entry and are assigned without a loop.
        /// </summary>
        public TAudioSession200()
        {
            //Create and initialize dynamic arrays.
            int n = 18;
            ToneTHRAudiogram = new TToneTHRAudiogram[n];
            for (int i = 0; i < n; i++)
                this.ToneTHRAudiogram[i] = new TToneTHRAudiogram();
            n = 6;
            ToneMCLAudiogram = new TToneMCLAudiogram[n];
            for (int i = 0; i < n; i++)
                ToneMCLAudiogram[i] = new TToneMCLAudiogram();
            n = 6;
            ToneUCLAudiogram = new TToneUCLAudiogram[n];
            for (int i = 0; i < n; i++)
                ToneUCLAudiogram[i] = new TToneUCLAudiogram();
            n = 1;
            ABLBAudiogram = new TABLBAudiogram[n];
            ABLBAudiogram[0] = new TABLBAudiogram();
            n = 1;
            StengerAudiogram = new TStengerAudiogram[n];
            StengerAudiogram[0] = new TStengerAudiogram();
            n = 2;
            DLIAudiogram = new TDLIAudiogram[n];
            for (int i = 0; i < n; i++)
                DLIAudiogram[i] = new TDLIAudiogram();
            n = 2;
            DLFAudiogram = new TDLFAudiogram[n];
            for (int i = 0; i < n; i++)
                DLFAudiogram[i] = new TDLFAudiogram();
            n = 2;
            SiSiAudiogram = new TSiSiAudiogram[n];
            for (int i = 0; i < n; i++)
                SiSiAudiogram[i] = new TSiSiAudiogram();
            n = 2;
            DecayAudiogram = new TDecayAudiogram[n];
            for (int i = 0; i < n; i++)
                DecayAudiogram[i] = new TDecayAudiogram();
            n = 12;
            SpeechDLAudiogram = new TSpeechDLAudiogram[n];
            for (int i = 0; i < n; i++)
                SpeechDLAudiogram[i] = new TSpeechDLAudiogram();
            n = 12;
            SpeechSRTAudiogram = new TSpeechSRTAudiogram[n];
            for (int i = 0; i < n; i++)
                SpeechSRTAudiogram[i] = new TSpeechSRTAudiogram();
            n = 12;
            SpeechMCLAudiogram = new TSpeechMCLAudiogram[n];
            for (int i = 0; i < n; i++)
                SpeechMCLAudiogram[i] = new TSpeechMCLAudiogram();
            n = 12;
            SpeechUCLAudiogram = new TSpeechUCLAudiogram[n];
            for (int i = 0; i < n; i++)
                SpeechUCLAudiogram[i] = new TSpeechUCLAudiogram();
            ToneNotes = new TMeasurementNotes();
            SpeechNotes = new TMeasurementNotes();
            ToneAvgCalcValues = new TToneAvgCalcValues();

            //no extensium data yet, to be filled on seperate occasion
            extensiondata = null;
        }

        /// <summary>
        /// Each nested constructor advances br, so the order of these blocks decides which bytes
        /// land in which record. The records up to SpeechDLAudiogram consume 18*154 + 6*154 + 6*154
        /// + 994 + 154 + 2*178 + 2*178 + 2*202 + 2*334 + 12*130 = 9112 Int16 values before the
        /// speech SRT records start.
        /// </summary>
        public TAudioSession200(BlobReader br)
        {
            //Create and initialize dynamic arrays.
            int n = 18;
            ToneTHRAudiogram = new TToneTHRAudiogram[n];
            for (int i = 0; i < n; i++)
                ToneTHRAudiogram[i] = new TToneTHRAudiogram(br);
            n = 6;
            ToneMCLAudiogram = new TToneMCLAudiogram[n];
            for (int i = 0; i < n; i++)
                ToneMCLAudiogram[i] = new TToneMCLAudiogram(br);
            n = 6;
            ToneUCLAudiogram = new TToneUCLAudiogram[n];
            for (int i = 0; i < n; i++)
                ToneUCLAudiogram[i] = new TToneUCLAudiogram(br);
            n = 1;
            ABLBAudiogram = new TABLBAudiogram[n];
            ABLBAudiogram[0] = new TABLBAudiogram(br);
            n = 1;
            StengerAudiogram = new TStengerAudiogram[n];
            StengerAudiogram[0] = new TStengerAudiogram(br);
            n = 2;
            DLIAudiogram = new TDLIAudiogram[n];
            for (int i = 0; i < n; i++)
                DLIAudiogram[i] = new TDLIAudiogram(br);
            n = 2;
            DLFAudiogram = new TDLFAudiogram[n];
            for (int i = 0; i < n; i++)
                DLFAudiogram[i] = new TDLFAudiogram(br);
            n = 2;
            SiSiAudiogram = new TSiSiAudiogram[n];
            for (int i = 0; i < n; i++)
                SiSiAudiogram[i] = new TSiSiAudiogram(br);
            n = 2;
            DecayAudiogram = new TDecayAudiogram[n];
            for (int i = 0; i < n; i++)
                DecayAudiogram[i] = new TDecayAudiogram(br);
            n = 12;
            SpeechDLAudiogram = new TSpeechDLAudiogram[n];
            for (int i = 0; i < n; i++)
                SpeechDLAudiogram[i] = new TSpeechDLAudiogram(br);
            n = 12;
            SpeechSRTAudiogram = new TSpeechSRTAudiogram[n];
            for (int i = 0; i < n; i++)
                SpeechSRTAudiogram[i] = new TSpeechSRTAudiogram(br);
            n = 12;
            SpeechMCLAudiogram = new TSpeechMCLAudiogram[n];
            for (int i = 0; i < n; i++)
                SpeechMCLAudiogram[i] = new TSpeechMCLAudiogram(br);
            n = 12;
            SpeechUCLAudiogram = new TSpeechUCLAudiogram[n];
            for (int i = 0; i < n; i++)
                SpeechUCLAudiogram[i] = new TSpeechUCLAudiogram(br);
            ToneNotes = new TMeasurementNotes(br);
            SpeechNotes = new TMeasurementNotes(br);
            ToneAvgCalcValues = new TToneAvgCalcValues(br);
            //check whether there is any more extension data contained in the blob
            Int64 extensionsize = br.BaseStream.Length - br.BaseStream.Position;
            if (extensionsize > 0)
            {
                // The remaining bytes are held unparsed so EncodeData can append them and a
                // parse-then-encode cycle keeps them in the output.
                extensiondata = br.ReadBytes((int)extensionsize);
            }
            else
            {
                //no extension data available
                extensiondata = null;
            }
        }

        /// <summary>
        /// Writes in the same sequence the reading constructor uses, with fixed loop counts rather
        /// than array lengths. A replaced array shorter than its count throws
        /// IndexOutOfRangeException partway through the write.
        /// </summary>
        public void EncodeData(BlobWriter bw)
        {
            for (int i = 0; i < 18; i++) ToneTHRAudiogram[i].EncodeData(bw);
            for (int i = 0; i < 6; i++) ToneMCLAudiogram[i].EncodeData(bw);
            for (int i = 0; i < 6; i++) ToneUCLAudiogram[i].EncodeData(bw);
            ABLBAudiogram[0].EncodeData(bw);
            StengerAudiogram[0].EncodeData(bw);
            for (int i = 0; i < 2; i++) DLIAudiogram[i].EncodeData(bw);
            for (int i = 0; i < 2; i++) DLFAudiogram[i].EncodeData(bw);
            for (int i = 0; i < 2; i++) SiSiAudiogram[i].EncodeData(bw);
            for (int i = 0; i < 2; i++) DecayAudiogram[i].EncodeData(bw);
            for (int i = 0; i < 12; i++) SpeechDLAudiogram[i].EncodeData(bw);
            for (int i = 0; i < 12; i++) SpeechSRTAudiogram[i].EncodeData(bw);
            for (int i = 0; i < 12; i++) SpeechMCLAudiogram[i].EncodeData(bw);
            for (int i = 0; i < 12; i++) SpeechUCLAudiogram[i].EncodeData(bw);
            ToneNotes.EncodeData(bw);
            SpeechNotes.EncodeData(bw);
            ToneAvgCalcValues.EncodeData(bw);

            //check whether there is extension data to be appended to the blob
            if(extensiondata != null)
            {
                // Appended after ToneAvgCalcValues, because the reading constructor treats
                // everything after that record as extension data.
                bw.Write(extensiondata);
            }
        }

        /// <summary>
        /// Compares this session with ts slot by slot, letting each record add entries to the one
        /// StringCollection passed by ref. The index i is passed for array-backed records, while
        /// ABLB, Stenger, the notes and the averages get none. A null ts throws
        /// NullReferenceException, and its arrays must be at least as long as the fixed counts. The
        /// collection is empty unless some record adds to it.
        /// </summary>
        public StringCollection Compare(TAudioSession200 ts)
        {
            StringCollection s = new StringCollection();
            for (int i = 0; i < 18; i++) ToneTHRAudiogram[i].Compare(ts.ToneTHRAudiogram[i], i, ref s);
            for (int i = 0; i < 6; i++) ToneMCLAudiogram[i].Compare(ts.ToneMCLAudiogram[i], i, ref s);
            for (int i = 0; i < 6; i++) ToneUCLAudiogram[i].Compare(ts.ToneUCLAudiogram[i], i, ref s);
            ABLBAudiogram[0].Compare(ts.ABLBAudiogram[0], ref s);
            StengerAudiogram[0].Compare(ts.StengerAudiogram[0], ref s);
            for (int i = 0; i < 2; i++) DLIAudiogram[i].Compare(ts.DLIAudiogram[i], i, ref s);
            for (int i = 0; i < 2; i++) DLFAudiogram[i].Compare(ts.DLFAudiogram[i], i, ref s);
            for (int i = 0; i < 2; i++) SiSiAudiogram[i].Compare(ts.SiSiAudiogram[i], i, ref s);
            for (int i = 0; i < 2; i++) DecayAudiogram[i].Compare(ts.DecayAudiogram[i], i, ref s);
            for (int i = 0; i < 12; i++) SpeechDLAudiogram[i].Compare(ts.SpeechDLAudiogram[i], i, ref s);
            for (int i = 0; i < 12; i++) SpeechSRTAudiogram[i].Compare(ts.SpeechSRTAudiogram[i], i, ref s);
            for (int i = 0; i < 12; i++) SpeechMCLAudiogram[i].Compare(ts.SpeechMCLAudiogram[i], i, ref s);
            for (int i = 0; i < 12; i++) SpeechUCLAudiogram[i].Compare(ts.SpeechUCLAudiogram[i], i, ref s);
            ToneNotes.Compare(ts.ToneNotes, ref s);
            SpeechNotes.Compare(ts.SpeechNotes, ref s);
            ToneAvgCalcValues.Compare(ts.ToneAvgCalcValues, ref s);
            return s;
        }
    } //of TAudioSession200
    #endregion

    #region ParseAudiogramActionData200 class
    public class ParseAudiogramActionData200
    {
        /// <summary>
        /// Wraps the whole array so the reader starts at offset 0 and every byte past the fixed
        /// layout becomes extension data. A null array makes the MemoryStream constructor throw
        /// ArgumentNullException. That and any read failure are traced, then rethrown by the bare
        /// throw with their original stack.
        /// </summary>
        public static TAudioSession200 ParseData(byte[] _data)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(_data))
                {
                    using (BlobReader br = new BlobReader(ms))
                    {
                        return new TAudioSession200(br);
                    }
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp);
                throw;
            }
        }

        /// <summary>
        /// Serializes into a growable MemoryStream and returns its bytes. Any exception is traced
        /// and rethrown unchanged.
        /// </summary>
        public static byte[] EncodeData(TAudioSession200 _data)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (BlobWriter bw = new BlobWriter(ms))
                    {
                        _data.EncodeData(bw);
                    }
                    // Called after the writer's using block ends, so anything the writer buffers
                    // has been flushed into ms. MemoryStream.ToArray still returns the contents
                    // even if disposing the writer closed the stream.
                    return ms.ToArray();
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp);
                throw;
            }
        }

        // *** This is the prefered way to compare 2 audiogram results ***
        public static StringCollection CompareAudiogramBlobs(byte[] a1, byte[] a2)
        {
            try
            {
                // a2's session becomes the ts argument of a1's Compare, so swapping the blobs
                // swaps the roles of this and ts. A blob that fails to parse stops the comparison,
                // and its exception is traced both in ParseData and here.
                TAudioSession200 ta1 = ParseData(a1);
                TAudioSession200 ta2 = ParseData(a2);
                return ta1.Compare(ta2);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp);
                throw;
            }
        }
    } //of ParseAudiogramActionData200
    #endregion
}
