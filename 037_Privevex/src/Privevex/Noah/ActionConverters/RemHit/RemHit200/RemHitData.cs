/*
 * Holds a real-ear measurement record and converts it both ways between a fixed-layout binary blob
 * and XML. RemData200 owns fixed-size arrays of measurement objects, and every slot is created up
 * front so that decoding can fill each one in place. Binary Decode and Encode visit the members in
 * the same order, and any bytes left after the last known member are kept in extensiondata and
 * written back. XML encoding wraps each group and each item in Begin/EndBegin pairs and passes a
 * flag saying whether that part held a measurement; XML decoding fills arrays by position from the
 * matched nodes. ParseRemData200 wraps a byte array in a memory stream with a reader or writer,
 * logs any failure and rethrows it.
 */
using Privevex.Noah.ActionConverters.Utility;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Privevex.Noah.ActionConverters.RemHit.RemHit200
{
    /// <summary>
    /// One input/output measurement: a measurement condition plus a curve of 61 points, where an
    /// Input of -32767 marks where the used points end in XML.
    /// </summary>
    public class TIOMeas
    {
        public TRHMeasCond MeasCond;
        /// <summary>
        /// Always 61 entries after construction; the binary form reads and writes all of them,
        /// while the XML form stops at the first sentinel point.
        /// </summary>
        public TIOMeasPoint[] IOCrv;

        /// <summary>
        /// Each entry is written as an XML comment after the curve points when this measurement is
        /// encoded to XML.
        /// </summary>
        List<string> parseerrors;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TIOMeas()
        {
            MeasCond = new TRHMeasCond();
            // Every slot is filled below, so Decode and Encode can call into each point without
            // checking for null.
            IOCrv = new TIOMeasPoint[61];
            parseerrors = new List<string>();

            for (int i = 0; i < IOCrv.Length; i++)
            {
                IOCrv[i] = new TIOMeasPoint();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            // The condition comes first and then the 61 points, the same order Encode writes, so
            // the two stay byte-compatible.
            MeasCond.Decode(br);

            for (int hit = 0; hit < IOCrv.Length; hit++)
            {
                IOCrv[hit].Decode(br);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(BlobWriter bw)
        {
            MeasCond.Encode(bw);

            for (int hit = 0; hit < IOCrv.Length; hit++)
            {
                IOCrv[hit].Encode(bw);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(NoahXmlWriter stream)
        {
            // Becomes true if any written point reports that it holds measurement data.
            bool rethasmeas = false;

            // The matching EndBegin at the end receives rethasmeas, and its result is what this
            // method returns.
            stream.Begin();
            stream.WriteStartElement(NoahConst.RemHitMeasCondTag);
            MeasCond.Encode(stream);
            stream.WriteEndElement();   //RemHitMeasCond Tag

            for (int hit = 0; hit < IOCrv.Length; hit++)
            {
                // A point whose Input is -32767 ends the list, and points after it are not written
                // even if they hold values. For example, with the sentinel in slot 10, only slots
                // 0 to 9 become elements.
                if (IOCrv[hit].Input == -32767)
                    break;
                stream.WriteStartElement(NoahConst.RemHitIOCrvTag);
                if (IOCrv[hit].Encode(stream))
                    rethasmeas = true;

                stream.WriteEndElement();   //RemHitIOCrv Tag
            }

            foreach (string parseerror in parseerrors)
            {
                stream.WriteComment(parseerror);
            }
            return stream.EndBegin(rethasmeas);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode n, XmlNamespaceManager nsmgr)
        {
            // A missing node leaves the current values untouched.
            if (n == null)
                return;

            // The condition node is looked up under n and handed on even if it was not found.
            MeasCond.Decode(n.SelectSingleNode(NoahConst.RemHitMeasCondPath, nsmgr), nsmgr);

            // 入出力特性
            XmlNodeList pointNodes = n.SelectNodes(NoahConst.RemHitIOCrvPath, nsmgr);
            if (pointNodes != null)
            {
                int hitpoint = 0;
                // Matched nodes fill slots in document order, starting at slot 0.
                foreach (XmlNode ioNode in pointNodes)
                {
                    IOCrv[hitpoint++].Decode(ioNode, nsmgr);
                }
                // Marks the end of the decoded points for the XML encoder. With 20 nodes, slots 0
                // to 19 are filled and slot 20 gets -32767; with all 61 filled, no sentinel is
                // written. Slots after the sentinel keep their earlier values.
                if (hitpoint < IOCrv.Length)
                    IOCrv[hitpoint].Input = -32767;
            }
        }
    }

    /// <summary>
    /// The full real-ear measurement record: target curves, unaided/occluded/inserted/aided
    /// frequency measurements, input/output curves, distortion, occlusion and coupler data.
    /// </summary>
    public class RemData200
    {
        public TTargetCurve[] Target;
        // 実耳測定
        public TFreqMeas REUR;
        public TFreqMeas REOR;
        public TFreqMeas[] REIR;
        public TFreqMeas[] REAR;
        public TIOMeas[] IOMeas;
        // 耳孔歪み
        public TTHDDistMeas[] HrmDistortion;
        // 耳穴閉塞効果
        public TOcclMeas[] Occlusion;
        // RECOUPLER
        public TRECMeas RECoupler;

        /// <summary>
        /// Bytes found after the last known member in the binary form; they are kept so that
        /// re-encoding reproduces them, and they are carried in XML as base64.
        /// </summary>
        public byte[] extensiondata;

        List<string> parseerrors;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RemData200()
        {
            // Array sizes fix the binary layout: Decode and Encode walk exactly these counts, so
            // changing one changes the format.
            Target = new TTargetCurve[3];
            REUR = new TFreqMeas();
            REOR = new TFreqMeas();
            REIR = new TFreqMeas[5];
            REAR = new TFreqMeas[5];
            IOMeas = new TIOMeas[5];
            HrmDistortion = new TTHDDistMeas[3];
            Occlusion = new TOcclMeas[3];
            RECoupler = new TRECMeas();

            parseerrors = new List<string>();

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

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(BlobReader br)
        {
            // The order here must match Encode exactly, because the binary form has no tags to
            // locate members.
            for (int cc = 0; cc < Target.Length; cc++)
            {
                Target[cc].Decode(br);
            }
            REUR.Decode(br);
            REOR.Decode(br);
            for (int cc = 0; cc < REIR.Length; cc++)
            {
                REIR[cc].Decode(br);
            }
            for (int cc = 0; cc < REAR.Length; cc++)
            {
                REAR[cc].Decode(br);
            }
            for (int cc = 0; cc < IOMeas.Length; cc++)
            {
                IOMeas[cc].Decode(br);
            }
            for (int cc = 0; cc < HrmDistortion.Length; cc++)
            {
                HrmDistortion[cc].Decode(br);
            }
            for (int cc = 0; cc < Occlusion.Length; cc++)
            {
                Occlusion[cc].Decode(br);
            }
            RECoupler.Decode(br);

            // Whatever the stream still holds after RECoupler is counted as extension data.
            long _extsize = br.BaseStream.Length - br.BaseStream.Position;

            if (_extsize > 0)
            {
                // The remaining length is cast to int, so this assumes the blob fits within an int
                // range.
                extensiondata = br.ReadBytes((int)_extsize);
            }
            else
            {
                // Null instead of an empty array, so Encode appends nothing and the XML encoder
                // skips the extension element.
                extensiondata = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encode(BlobWriter bw)
        {
            for (int cc = 0; cc < Target.Length; cc++)
            {
                Target[cc].Encode(bw);
            }
            REUR.Encode(bw);
            REOR.Encode(bw);
            for (int cc = 0; cc < REIR.Length; cc++)
            {
                REIR[cc].Encode(bw);
            }
            for (int cc = 0; cc < REAR.Length; cc++)
            {
                REAR[cc].Encode(bw);
            }
            for (int cc = 0; cc < IOMeas.Length; cc++)
            {
                IOMeas[cc].Encode(bw);
            }
            for (int cc = 0; cc < HrmDistortion.Length; cc++)
            {
                HrmDistortion[cc].Encode(bw);
            }
            for (int cc = 0; cc < Occlusion.Length; cc++)
            {
                Occlusion[cc].Encode(bw);
            }
            RECoupler.Encode(bw);

            // Written last, after RECoupler, which is where Decode took it from.
            if (extensiondata != null)
                bw.Write(extensiondata);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Encode(NoahXmlWriter stream)
        {
            // All measurement groups go inside this one element; extension data and parse-error
            // comments follow after it closes.
            stream.WriteStartElement(NoahConst.RemHitMeasTag);

            bool hasmeas = false;
            // Outer Begin for the target group, closed by the EndBegin after the loop with the
            // flag set when any target held data.
            stream.Begin();
            for (int cc = 0; cc < Target.Length; cc++)
            {
                bool hastargetmeas = false;
                stream.Begin();
                stream.WriteStartElement(NoahConst.RemHitTargetCurveTag);
                if (Target[cc].Encode(stream))
                {
                    hastargetmeas = true;
                    hasmeas = true;
                }
                stream.WriteEndElement();   //TargetCurve Tag
                // Each item gets its own Begin/EndBegin with its own flag, nested inside the group
                // pair.
                stream.EndBegin(hastargetmeas);
            }

            stream.EndBegin(hasmeas);

            stream.Begin();
            stream.WriteStartElement(NoahConst.RemHitREURTag);
            // hasmeas is reassigned here rather than combined, because each single-member group
            // reports only its own result.
            hasmeas = REUR.Encode(stream);
            stream.WriteEndElement();       //REUR Tag                
            stream.EndBegin(hasmeas);

            stream.Begin();
            stream.WriteStartElement(NoahConst.RemHitREORTag);
            hasmeas = REOR.Encode(stream);
            stream.WriteEndElement();       //REOR Tag                
            stream.EndBegin(hasmeas);

            // Reset before each array group so that one group's flag does not carry into the next.
            hasmeas = false;
            stream.Begin();
            for (int cc = 0; cc < REIR.Length; cc++)
            {
                bool hasreirmeas = false;
                stream.Begin();
                stream.WriteStartElement(NoahConst.RemHitREIRTag);
                if (REIR[cc].Encode(stream))
                {
                    hasreirmeas = true;
                    hasmeas = true;
                }
                stream.WriteEndElement();       //RemHitREIR Tag
                stream.EndBegin(hasreirmeas);
            }
            stream.EndBegin(hasmeas);

            hasmeas = false;
            stream.Begin();
            for (int cc = 0; cc < REAR.Length; cc++)
            {
                bool hasrearmeas = false;
                stream.Begin();
                stream.WriteStartElement(NoahConst.RemHitREARTag);
                if (REAR[cc].Encode(stream))
                {
                    hasrearmeas = true;
                    hasmeas = true;
                }
                stream.WriteEndElement();   //RemHitREAR Tag
                stream.EndBegin(hasrearmeas);
            }
            stream.EndBegin(hasmeas);

            hasmeas = false;
            stream.Begin();
            for (int cc = 0; cc < IOMeas.Length; cc++)
            {
                bool hasiomeas = false;
                stream.Begin();

                stream.WriteStartElement(NoahConst.RemHitIOMeasTag);
                if (IOMeas[cc].Encode(stream))
                {
                    hasiomeas = true;
                    hasmeas = true;
                }
                stream.WriteEndElement();       //RemHitIOMeas Tag
                stream.EndBegin(hasiomeas);
            }
            stream.EndBegin(hasmeas);
            hasmeas = false;
            stream.Begin();

            for (int cc = 0; cc < HrmDistortion.Length; cc++)
            {
                bool haswhdmeas = false;
                stream.Begin();
                stream.WriteStartElement(NoahConst.RemHitHrmDistTag);
                if (HrmDistortion[cc].Encode(stream))
                {
                    haswhdmeas = true;
                    hasmeas = true;
                }
                stream.WriteEndElement();   //RemHit TTHDDist Tag
                stream.EndBegin(haswhdmeas);
            }
            stream.EndBegin(hasmeas);

            hasmeas = false;
            stream.Begin();
            for (int cc = 0; cc < Occlusion.Length; cc++)
            {
                bool hasocclmeas = false;
                stream.Begin();
                stream.WriteStartElement(NoahConst.RemHitOcclusionTag);
                if (Occlusion[cc].Encode(stream))
                {
                    hasocclmeas = true;
                    hasmeas = true;
                }
                stream.WriteEndElement();   //RemHit Occlusion Tag
                stream.EndBegin(hasocclmeas);
            }
            stream.EndBegin(hasmeas);

            hasmeas = false;
            stream.Begin();
            stream.WriteStartElement(NoahConst.RemHitRECouplerTag);
            hasmeas = RECoupler.Encode(stream);
            stream.WriteEndElement();       //RemHit RECoupler Tag

            stream.EndBegin(hasmeas);

            stream.WriteEndElement();       //RemHitMeas Tag

            // Only a non-empty extension is written, so an empty array produces no element.
            if (extensiondata != null && extensiondata.Length > 0)
            {
                stream.WriteBase64Element(NoahConst.RemHitExtensionDataTag, extensiondata);
            }

            foreach (string parseerror in parseerrors)
            {
                stream.WriteComment(parseerror);
            }

            // Returns true whatever the flags were; the per-group flags only go to EndBegin.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Decode(XmlNode srcnode, XmlNamespaceManager nsmgr)
        {
            if (srcnode == null)
                return;

            // Measurements are read under this node, while extension data is looked up on srcnode
            // separately, so either can be present without the other.
            XmlNode usernode = srcnode.SelectSingleNode(NoahConst.RemHitMeasPath, nsmgr);
            if (usernode != null)
            {
                XmlNodeList ncNodeList;
                // ターゲット曲線
                ncNodeList = usernode.SelectNodes(NoahConst.RemHitTargetCurvePath, nsmgr);
                if (ncNodeList != null)
                {
                    int ncpoint = 0;
                    foreach (XmlNode ncNode in ncNodeList)
                    {
                        // Target nodes fill slots in document order from 0; the same positional
                        // pattern is used for every array group below.
                        Target[ncpoint++].Decode(ncNode, nsmgr);
                    }
                }

                // SelectSingleNode yields null when the path does not match, and that null is
                // passed straight to Decode.
                REUR.Decode(usernode.SelectSingleNode(NoahConst.RemHitREURPath, nsmgr), nsmgr);
                REOR.Decode(usernode.SelectSingleNode(NoahConst.RemHitREORPath, nsmgr), nsmgr);

                // 挿入利得(IL)
                ncNodeList = usernode.SelectNodes(NoahConst.RemHitREIRPath, nsmgr);
                if (ncNodeList != null)
                {
                    int ncpoint = 0;
                    foreach (XmlNode ncNode in ncNodeList)
                    {
                        REIR[ncpoint++].Decode(ncNode, nsmgr);
                    }
                }

                // 音場利得(FGL)
                ncNodeList = usernode.SelectNodes(NoahConst.RemHitREARPath, nsmgr);
                if (ncNodeList != null)
                {
                    int ncpoint = 0;
                    foreach (XmlNode ncNode in ncNodeList)
                    {
                        REAR[ncpoint++].Decode(ncNode, nsmgr);
                    }
                }

                //  入出力特性
                ncNodeList = usernode.SelectNodes(NoahConst.RemHitIOMeasPath, nsmgr);
                if (ncNodeList != null)
                {
                    int ncpoint = 0;
                    foreach (XmlNode ncNode in ncNodeList)
                    {
                        IOMeas[ncpoint++].Decode(ncNode, nsmgr);
                    }
                }

                // 耳孔歪み
                ncNodeList = usernode.SelectNodes(NoahConst.RemHitHrmDistPath, nsmgr);
                if (ncNodeList != null)
                {
                    int ncpoint = 0;
                    foreach (XmlNode ncNode in ncNodeList)
                    {
                        HrmDistortion[ncpoint++].Decode(ncNode, nsmgr);
                    }
                }

                // 耳穴閉塞効果
                ncNodeList = usernode.SelectNodes(NoahConst.RemHitOcclusionPath, nsmgr);
                if (ncNodeList != null)
                {
                    int ncpoint = 0;
                    foreach (XmlNode ncNode in ncNodeList)
                    {
                        Occlusion[ncpoint++].Decode(ncNode, nsmgr);
                    }
                }

                // RECOUPLER
                RECoupler.Decode(usernode.SelectSingleNode(NoahConst.RemHitRECouplerPath, nsmgr), nsmgr);
            }

            // Looked up even when no measurement node was found.
            XmlNode extnode = srcnode.SelectSingleNode(NoahConst.RemHitExtensionDataPath, nsmgr);
            if (extnode != null)
            {
                string _extext = extnode.InnerText;
                // Empty or whitespace-only text leaves extensiondata as it was.
                if (!string.IsNullOrWhiteSpace(_extext))
                {
                    // Convert.FromBase64String throws a FormatException on text that is not valid
                    // base64, which ends the decode.
                    extensiondata = Convert.FromBase64String(_extext);
                }
            }
        }
    }

    /// <summary>
    /// Static entry points that turn a byte array into a RemData200 and back.
    /// </summary>
    public class ParseRemData200
    {
        /// <summary>
        /// Shared logger for failures in both entry points.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ParseRemData200));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RemData200 ParseData(byte[] _data)
        {
            try
            {
                using (MemoryStream memstream = new MemoryStream(_data))
                {
                    using (BlobReader pbr = new BlobReader(memstream))
                    {
                        // A fresh record is created for each call, so the result holds only what
                        // this blob supplies, plus the constructor defaults.
                        RemData200 ret = new RemData200();
                        ret.Decode(pbr);
                        return ret;
                    }
                }
            }
            catch (Exception _Ex)
            {
                // The exception is logged and then rethrown with throw, which keeps the original
                // stack trace for the caller.
                log.ErrorFormat("ParseData Error {0}", _Ex);
                throw;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Encode(RemData200 _data)
        {
            try
            {
                using (MemoryStream memstream = new MemoryStream())
                {
                    using (BlobWriter pbw = new BlobWriter(memstream))
                    {
                        // Writes every member in binary layout order, followed by any extension
                        // bytes.
                        _data.Encode(pbw);
                    }
                    // The array is taken after the writer's using block has ended;
                    // MemoryStream.ToArray still works once the stream is closed.
                    return memstream.ToArray();
                }
            }
            catch (Exception _Ex)
            {
                // Encode failures are logged with the same message text as ParseData, then
                // rethrown unchanged.
                log.ErrorFormat("ParseData Error {0}", _Ex);
                throw;
            }
        }
    }
}
