/*
 * Holds one RemHit 100 action record as nested arrays of measurement structures and converts it
 * between a binary blob and XML. The RemData100 and TIOMeas constructors fill every array slot,
 * and each Decode/Encode pair walks those arrays in one fixed order, which alone sets the binary
 * layout. Bytes left after the last known structure are kept in extensiondata and written back
 * unchanged: raw in the blob, or as base64 in XML. ParseRemData100 is the binary entry point: it
 * wraps a byte array in streams, decodes or encodes, and logs and rethrows any failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Privevex.Noah.ActionConverters.Utility;
using log4net;
using System.IO;
namespace Privevex.Noah.ActionConverters.RemHit.RemHit100
{
    /// <summary>
    /// One measurement condition plus a fixed curve of points; on the XML side a point whose Input
    /// is -32767 ends the curve.
    /// </summary>
    public class TIOMeas
    {
        public TRHMeasCond MeasCond;
        public TIOMeasPoint[] IOCrv;
        private List<String> parseerrors;

        public TIOMeas()
        {
            MeasCond = new TRHMeasCond();
            // The 61 slots fix the binary size: Decode and Encode always read or write all 61
            // points, used or not.
            IOCrv = new TIOMeasPoint[61];
            parseerrors = new List<String>();

            for (int i = 0; i < IOCrv.Length; i++)
            {
                IOCrv[i] = new TIOMeasPoint();
            }
        }

        /// <summary>
        /// Reads MeasCond, then every IOCrv point, in the same order Encode(BlobWriter) writes
        /// them, since fields are read back by position.
        /// </summary>
        internal void Decode(BlobReader br)
        {
            MeasCond.Decode(br);
            for (int i = 0; i < IOCrv.Length; i++)
            {
                IOCrv[i].Decode(br);
            }
        }

        internal void Encode(BlobWriter bw)
        {
            MeasCond.Encode(bw);
            for (int i = 0; i < IOCrv.Length; i++)
            {
                IOCrv[i].Encode(bw);
            }
        }

        /// <summary>
        /// Writes MEASCOND and then one INPOINT per point up to the first unset one. Only the
        /// points set bHasData; what MeasCond.Encode reports is ignored, so a block with just a
        /// condition passes false to EndBegin.
        /// </summary>
        internal bool Encode(NoahXmlWriter stream)
        {
            bool bHasData = false;

            stream.Begin();
            stream.WriteStartElement("MEASCOND");
            MeasCond.Encode(stream);
            stream.WriteEndElement();
            for (int i = 0; i < IOCrv.Length; i++)
            {
                // Stops at the first point whose Input is -32767; set points after it are not
                // written.
                if (IOCrv[i].Input == -32767) break;
                stream.WriteStartElement("INPOINT");
                if (IOCrv[i].Encode(stream)) bHasData = true;
                stream.WriteEndElement();

            }

            foreach (var parseerror in parseerrors)
            {
                stream.WriteComment(parseerror);
            }

            return stream.EndBegin(bHasData);
        }

        /// <summary>
        /// Fills IOCrv from index 0 in document order; slots past the last INPOINT keep their
        /// earlier values, apart from the marker set below.
        /// </summary>
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            if (n == null) return;
            MeasCond.Decode(n.SelectSingleNode("MEASCOND", nsmgr), nsmgr);

            var points = n.SelectNodes("INPOINT", nsmgr);
            if (points != null)
            {
                int i = 0;
                foreach (XmlNode point in points)
                {
                    IOCrv[i++].Decode(point, nsmgr);
                }
                // With 10 INPOINT nodes, slots 0 to 9 are filled and IOCrv[10].Input becomes
                // -32767, so a later XML Encode stops there; with 61 nodes i equals the length and
                // no marker is set. The index is not bounded, so the XML must hold at most 61
                // INPOINT nodes.
                if (i < IOCrv.Length) IOCrv[i].Input = -32767;
            }
        }
    }

    /// <summary>
    /// The whole record: 3 targets, REUR, REOR, 5 REIR, 5 REAR, 5 IOMeas, 3 distortion and 3
    /// occlusion measurements, then RECoupler.
    /// </summary>
    public class RemData100
    {
        public TTargetCurve[] Target;
        public TFreqMeas REUR;
        public TFreqMeas REOR;
        public TFreqMeas[] REIR;
        public TFreqMeas[] REAR;
        public TIOMeas[] IOMeas;
        public TTHDDistMeas[] HrmDistortion;
        public TOcclMeas[] Occlusion;
        public TRECMeas RECoupler;
        /// <summary>
        /// Raw trailing bytes past the known structures; null when the blob had none.
        /// </summary>
        public byte[] extensiondata;
        private List<String> parseerrors;

        public RemData100()
        {
            // These counts are part of the binary layout: changing any of them shifts every later
            // field in the blob.
            Target = new TTargetCurve[3];
            REUR = new TFreqMeas();
            REOR = new TFreqMeas();
            REIR = new TFreqMeas[5];
            REAR = new TFreqMeas[5];
            IOMeas = new TIOMeas[5];
            HrmDistortion = new TTHDDistMeas[3];
            Occlusion = new TOcclMeas[3];
            RECoupler = new TRECMeas();

            parseerrors = new List<String>();

            for (int i = 0; i < Target.Length; i++)
            {
                Target[i] = new TTargetCurve();
            }
            for (int i = 0; i < REIR.Length; i++)
            {
                REIR[i] = new TFreqMeas();
            }
            for (int i = 0; i < REAR.Length; i++)
            {
                REAR[i] = new TFreqMeas();
            }
            for (int i = 0; i < IOMeas.Length; i++)
            {
                IOMeas[i] = new TIOMeas();
            }
            for (int i = 0; i < HrmDistortion.Length; i++)
            {
                HrmDistortion[i] = new TTHDDistMeas();
            }
            for (int i = 0; i < Occlusion.Length; i++)
            {
                Occlusion[i] = new TOcclMeas();
            }
        }

        /// <summary>
        /// Decodes every structure in the order Encode(BlobWriter) writes them, then keeps whatever
        /// is left in the stream as extension data. The stream must be seekable, because
        /// BaseStream.Length and Position are read.
        /// </summary>
        internal void Decode(BlobReader br)
        {
            long remainingbytes;

            for (int i = 0; i < Target.Length; i++)
            {
                Target[i].Decode(br);
            }

            REUR.Decode(br);
            REOR.Decode(br);

            for (int i = 0; i < REIR.Length; i++)
            {
                REIR[i].Decode(br);
            }
            for (int i = 0; i < REAR.Length; i++)
            {
                REAR[i].Decode(br);
            }
            for (int i = 0; i < IOMeas.Length; i++)
            {
                IOMeas[i].Decode(br);
            }
            for (int i = 0; i < HrmDistortion.Length; i++)
            {
                HrmDistortion[i].Decode(br);
            }
            for (int i = 0; i < Occlusion.Length; i++)
            {
                Occlusion[i].Decode(br);
            }
            RECoupler.Decode(br);

            // Check for extension data
            remainingbytes = br.BaseStream.Length - br.BaseStream.Position;
            if (remainingbytes > 0)
            {
                // There IS extension data. Read it.
                extensiondata = br.ReadBytes((Int32)remainingbytes);
            }
            else
            {
                // No extension data left in the noah 3 action buffer.
                extensiondata = null;
            }
        }

        /// <summary>
        /// Mirrors Decode(BlobReader) field for field; extensiondata goes last, so a decoded blob
        /// re-encodes with its trailing bytes intact.
        /// </summary>
        internal void Encode(BlobWriter bw)
        {
            for (int i = 0; i < Target.Length; i++)
            {
                Target[i].Encode(bw);
            }

            REUR.Encode(bw);
            REOR.Encode(bw);

            for (int i = 0; i < REIR.Length; i++)
            {
                REIR[i].Encode(bw);
            }
            for (int i = 0; i < REAR.Length; i++)
            {
                REAR[i].Encode(bw);
            }
            for (int i = 0; i < IOMeas.Length; i++)
            {
                IOMeas[i].Encode(bw);
            }
            for (int i = 0; i < HrmDistortion.Length; i++)
            {
                HrmDistortion[i].Encode(bw);
            }
            for (int i = 0; i < Occlusion.Length; i++)
            {
                Occlusion[i].Encode(bw);
            }
            RECoupler.Encode(bw);

            if (extensiondata != null)
            {
                bw.Write(extensiondata);
            }
        }

        /// <summary>
        /// Writes one ACTIONDATA element holding every group. Each array element gets its own
        /// Begin/EndBegin pair fed by its own result, and each group gets an outer pair fed by
        /// whether any element had data. Extension bytes and comments come after ACTIONDATA closes.
        /// Always returns true, whatever the groups reported.
        /// </summary>
        internal bool Encode(NoahXmlWriter stream)
        {
            // bHasData is reused for each array group and reset before each one; res carries the
            // result of a single element such as REUR.
            bool bHasData = false, res;

            stream.WriteStartElement("ACTIONDATA");
            // TARGET
            stream.Begin();
            for (int i = 0; i < Target.Length; i++)
            {
                bool bSubHasData = false;
                // The inner pair covers one TARGET element; the outer pair opened above covers the
                // whole TARGET group.
                stream.Begin();
                stream.WriteStartElement("TARGET");
                if (Target[i].Encode(stream))
                {
                    bSubHasData = true;
                    bHasData = true;
                }
                stream.WriteEndElement();
                stream.EndBegin(bSubHasData);
            }
            stream.EndBegin(bHasData);

            // REUR
            stream.Begin();
            stream.WriteStartElement("REUR");
            res = REUR.Encode(stream);
            stream.WriteEndElement();
            stream.EndBegin(res);

            // REOR
            stream.Begin();
            stream.WriteStartElement("REOR");
            res = REOR.Encode(stream);
            stream.WriteEndElement();
            stream.EndBegin(res);

            // REIR
            bHasData = false;
            stream.Begin();
            for (int i = 0; i < REIR.Length; i++)
            {
                bool bSubHasData = false;
                stream.Begin();
                stream.WriteStartElement("REIR");
                if (REIR[i].Encode(stream))
                {
                    bSubHasData = true;
                    bHasData = true;
                }
                stream.WriteEndElement();
                stream.EndBegin(bSubHasData);
            }
            stream.EndBegin(bHasData);

            // REAR
            bHasData = false;
            stream.Begin();
            for (int i = 0; i < REAR.Length; i++)
            {
                bool bSubHasData = false;
                stream.Begin();
                stream.WriteStartElement("REAR");
                if (REAR[i].Encode(stream))
                {
                    bSubHasData = true;
                    bHasData = true;
                }
                stream.WriteEndElement();
                stream.EndBegin(bSubHasData);
            }
            stream.EndBegin(bHasData);

            // IOMEAS
            bHasData = false;
            stream.Begin();
            for (int i = 0; i < IOMeas.Length; i++)
            {
                bool bSubHasData = false;
                stream.Begin();
                stream.WriteStartElement("IOMEAS");
                if (IOMeas[i].Encode(stream))
                {
                    bSubHasData = true;
                    bHasData = true;
                }
                stream.WriteEndElement();
                stream.EndBegin(bSubHasData);
            }
            stream.EndBegin(bHasData);

            // HRMDIST
            bHasData = false;
            stream.Begin();
            for (int i = 0; i < HrmDistortion.Length; i++)
            {
                bool bSubHasData = false;
                stream.Begin();
                stream.WriteStartElement("HRMDIST");
                if (HrmDistortion[i].Encode(stream))
                {
                    bSubHasData = true;
                    bHasData = true;
                }
                stream.WriteEndElement();
                stream.EndBegin(bSubHasData);
            }
            stream.EndBegin(bHasData);

            // OCCLUSION
            bHasData = false;
            stream.Begin();
            for (int i = 0; i < Occlusion.Length; i++)
            {
                bool bSubHasData = false;
                stream.Begin();
                stream.WriteStartElement("OCCLUSION");
                if (Occlusion[i].Encode(stream))
                {
                    bSubHasData = true;
                    bHasData = true;
                }
                stream.WriteEndElement();
                stream.EndBegin(bSubHasData);
            }
            stream.EndBegin(bHasData);
            // REC
            bHasData = false;
            stream.Begin();
            stream.WriteStartElement("RECOUPLER");
            res = RECoupler.Encode(stream);
            stream.WriteEndElement();
            stream.EndBegin(res);
            // Closes ACTIONDATA, so the extension element below is its sibling, which is where
            // Decode(XmlNode) looks for it.
            stream.WriteEndElement();

            // Optional extension data
            if (extensiondata != null && extensiondata.Length != 0)
            {
                stream.WriteBase64Element("Remhit100extension", extensiondata);
            }

            foreach (var parseerror in parseerrors)
            {
                stream.WriteComment(parseerror);
            }

            return true;
        }

       /// <summary>
       /// Reads from srcnode's ACTIONDATA child, filling each array from index 0 in document order.
       /// Slots without a matching element keep their earlier values, and no end marker is set as
       /// in TIOMeas. Each array takes at most its size in elements, for example 5 REIR. Without
       /// ACTIONDATA every structure stays as it was.
       /// </summary>
       internal void Decode(XmlNode srcnode, XmlNamespaceManager nsmgr)
       {
           if (srcnode == null) return;


           var actiondata = srcnode.SelectSingleNode("ACTIONDATA", nsmgr);
           if (actiondata != null)
           {
               var targets = actiondata.SelectNodes("TARGET", nsmgr);
               if (targets != null)
               {
                   int i = 0;
                   foreach (XmlNode target in targets)
                   {
                       Target[i++].Decode(target, nsmgr);
                   }
               }

               // A missing REUR or REOR element passes null to that structure's Decode.
               REUR.Decode(actiondata.SelectSingleNode("REUR", nsmgr), nsmgr);
               REOR.Decode(actiondata.SelectSingleNode("REOR", nsmgr), nsmgr);

               var reirs = actiondata.SelectNodes("REIR", nsmgr);
               if (reirs != null)
               {
                   int i = 0;
                   foreach (XmlNode reir in reirs)
                   {
                       REIR[i++].Decode(reir, nsmgr);
                   }
               }
               var rears = actiondata.SelectNodes("REAR", nsmgr);
               if (rears != null)
               {
                   int i = 0;
                   foreach (XmlNode rear in rears)
                   {
                       REAR[i++].Decode(rear, nsmgr);
                   }
               }

               var iomeass = actiondata.SelectNodes("IOMEAS", nsmgr);
               if (iomeass != null)
               {
                   int i = 0;
                   foreach (XmlNode iomeas in iomeass)
                   {
                       IOMeas[i++].Decode(iomeas, nsmgr);
                   }
               }

               var hrmdists = actiondata.SelectNodes("HRMDIST", nsmgr);
               if (hrmdists != null)
               {
                   int i = 0;
                   foreach (XmlNode hrmdist in hrmdists)
                   {
                       HrmDistortion[i++].Decode(hrmdist, nsmgr);
                   }
               }

               var occlusions = actiondata.SelectNodes("OCCLUSION", nsmgr);
               if (occlusions != null)
               {
                   int i = 0;
                   foreach (XmlNode occlusion in occlusions)
                   {
                       Occlusion[i++].Decode(occlusion, nsmgr);
                   }
               }

               RECoupler.Decode(actiondata.SelectSingleNode("RECOUPLER", nsmgr), nsmgr);
           }

           // Optional extension data.
           var extensiondatanode = srcnode.SelectSingleNode("Remhit100extension", nsmgr);
           // Empty or whitespace-only text leaves extensiondata as it was; text that is not base64
           // makes Convert.FromBase64String throw a FormatException.
           if (extensiondatanode != null)
           {
               string base64string = extensiondatanode.InnerText;
               if (!String.IsNullOrWhiteSpace(base64string))
               {
                   this.extensiondata = Convert.FromBase64String(base64string);
               }
           }
        }
    }

    public class ParseRemData100
    {
        #region[Binary Buffer Interaction]
        /// <summary>
        /// One logger for the class, named after ParseRemData100 through the declaring type of the
        /// static initializer.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Builds a fresh RemData100 from a byte array. Any exception is logged with its details
        /// and rethrown by a bare throw, which keeps the original stack trace.
        /// </summary>
        public static RemData100 ParseData(byte[] _data)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(_data))
                {
                    using (BlobReader br = new BlobReader(ms))
                    {
                        RemData100 rdata = new RemData100();
                        rdata.Decode(br);
                        return rdata;
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Exception parsing RemHit action data: {0}", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the bytes written by RemData100.Encode(BlobWriter). ms.ToArray runs after the
        /// writer's using block has ended; MemoryStream.ToArray still returns the contents after
        /// the stream has been closed. Failures are logged and rethrown.
        /// </summary>
        public static byte[] Encode(RemData100 _data)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (BlobWriter br = new BlobWriter(ms))
                    {
                        _data.Encode(br);
                    }
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Exception encoding RemHit action data: {0}", ex);
                throw;
            }
        }

        #endregion[Binary Buffer Interaction]
    }
}
