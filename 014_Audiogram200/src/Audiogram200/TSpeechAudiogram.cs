/*
 * Defines one speech-test point, four intensity and score values, shared by four audiogram types
 * that differ only in name and point count. Two hold 24 points and the other two hold a single
 * point, each after a measurement-condition record. Every type writes MeasCond and then its points
 * to a BlobWriter, and its reading constructor consumes them in the same order. Each Compare adds
 * labelled difference lines to a caller's StringCollection, starting with MeasCond.
 */
using System;
using System.Collections.Specialized;
using NoahFrameworkUtility;

namespace Audiogram200
{
	/// <summary>
	/// Four short fields serialized in declaration order, with no status field.
	/// </summary>
	public class TSpeechPoint
	{
		public Int16 Intensity1;	/* dB HL, [0..120] */
		public Int16 Intensity2;	/* dB HL, [0..120]; masking */
		public Int16 ScorePct;		/* percent correct, [0..100] */
		public Int16 Words;			/* number of words per intensity */ 

		public TSpeechPoint()
		{
			Intensity1 = 11;
			Intensity2 = 22;
			ScorePct = 33;
			Words = 44;
		}

		/// <summary>
		/// Reads the four values in EncodeData's order: Intensity1, Intensity2, ScorePct, Words.
		/// </summary>
		public TSpeechPoint(BlobReader br)
		{
			Intensity1 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			ScorePct = br.ReadInt16();
			Words = br.ReadInt16();
		}

		public void EncodeData(BlobWriter bw)
		{
			bw.Write(Intensity1);
			bw.Write(Intensity2);
			bw.Write(ScorePct);
			bw.Write(Words);
		}

		/// <summary>
		/// ScorePct 33 here and 40 in tSpeechPoint adds "s.ScorePct 33 40"; the prefix comes from
		/// the owning audiogram.
		/// </summary>
		internal void Compare(TSpeechPoint tSpeechPoint, string s, ref StringCollection sc)
		{
			if (!(Intensity1 == tSpeechPoint.Intensity1))
				sc.Add(s+".Intensity1 "+Intensity1+" "+tSpeechPoint.Intensity1); 
			if (!(Intensity2 == tSpeechPoint.Intensity2))
				sc.Add(s+".Intensity2 "+Intensity2+" "+tSpeechPoint.Intensity2);
			if (!(ScorePct == tSpeechPoint.ScorePct))
				sc.Add(s + ".ScorePct " + ScorePct + " " + tSpeechPoint.ScorePct);
			if (!(Words == tSpeechPoint.Words))
				sc.Add(s + ".Words " + Words + " " + tSpeechPoint.Words);
		}
	}
	/// <summary>
	/// Twenty-four speech points; the layout is MeasCond followed by 24 four-value points.
	/// </summary>
	public class TSpeechDLAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;

		public TSpeechDLAudiogram()
		{
			MeasCond = new TMeasCond();
			Curve = new TSpeechPoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TSpeechPoint();
		}

		public TSpeechDLAudiogram(BlobReader br)
		{
			this.MeasCond = new TMeasCond(br);
			Curve = new TSpeechPoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TSpeechPoint(br);
		}

		public void EncodeData(BlobWriter bw)
		{
			MeasCond.EncodeData(bw);
			for (int i = 0; i < 24; i++)
			{
				Curve[i].EncodeData(bw);
			}
		}
		/// <summary>
		/// Labels are "TSpeechDLAudiogram.Curve[n]" with n from 0 to 23, and the other curve is
		/// indexed by the same n.
		/// </summary>
		internal void Compare(TSpeechDLAudiogram tSpeechDLAudiogram, int i, ref StringCollection sc)
		{
			MeasCond.Compare(tSpeechDLAudiogram.MeasCond, "TSpeechDLAudiogram.TMeasCond", ref sc);
			i = 0;
			foreach(TSpeechPoint point in Curve)
			{
				string s = "TSpeechDLAudiogram.Curve["+i.ToString()+"]";
				point.Compare(tSpeechDLAudiogram.Curve[i],s , ref sc);
				i++;
			}
		}
	}
	/// <summary>
	/// Same shape and count as TSpeechDLAudiogram, but Compare labels entries with this class's
	/// name, which keeps the two kinds apart in a shared report.
	/// </summary>
	public class TSpeechSRTAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;

		public TSpeechSRTAudiogram()
		{
			MeasCond = new TMeasCond();
			Curve = new TSpeechPoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TSpeechPoint();
		}

		public TSpeechSRTAudiogram(BlobReader br)
		{
			this.MeasCond = new TMeasCond(br);
			Curve = new TSpeechPoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TSpeechPoint(br);
		}

		public void EncodeData(BlobWriter bw)
		{
			MeasCond.EncodeData(bw);
			for (int i = 0; i < 24; i++)
			{
				Curve[i].EncodeData(bw);
			}
		}

		internal void Compare(TSpeechSRTAudiogram tSpeechSRTAudiogram, int i, ref StringCollection sc)
		{
			MeasCond.Compare(tSpeechSRTAudiogram.MeasCond, "TSpeechSRTAudiogram.TMeasCond", ref sc);
			i = 0;
			foreach(TSpeechPoint point in Curve)
			{
				string s = "TSpeechSRTAudiogram.Curve["+i.ToString()+"]";
				point.Compare(tSpeechSRTAudiogram.Curve[i],s , ref sc);
				i++;
			}
		}
	}
	/// <summary>
	/// Holds a single speech point, so its blob is MeasCond plus one four-value record.
	/// </summary>
	public class TSpeechMCLAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;

		public TSpeechMCLAudiogram()
		{
			MeasCond = new TMeasCond();
			// A one-element array, so code that expects Curve can treat this like the 24-point
			// types.
			Curve = new TSpeechPoint[1];
			for (int i = 0; i < 1; i++)
				Curve[i] = new TSpeechPoint();
		}

		public TSpeechMCLAudiogram(BlobReader br)
		{
			this.MeasCond = new TMeasCond(br);
			Curve = new TSpeechPoint[1];
			for (int i = 0; i < 1; i++)
				Curve[i] = new TSpeechPoint(br);
		}
		
		public void EncodeData(BlobWriter bw)
		{
			MeasCond.EncodeData(bw);
			for (int i = 0; i < 1; i++)
			{
				Curve[i].EncodeData(bw);
			}
		}

		internal void Compare(TSpeechMCLAudiogram tSpeechMCLAudiogram, int i, ref StringCollection sc)
		{
			MeasCond.Compare(tSpeechMCLAudiogram.MeasCond, "TSpeechMCLAudiogram.TMeasCond", ref sc);
			i = 0;
			foreach(TSpeechPoint point in Curve)
			{
				string s = "TSpeechMCLAudiogram.Curve["+i.ToString()+"]";
				point.Compare(tSpeechMCLAudiogram.Curve[i],s , ref sc);
				i++;
			}
		}
	}
	/// <summary>
	/// Also a single point; the only difference from TSpeechMCLAudiogram is the label prefix used
	/// by Compare.
	/// </summary>
	public class TSpeechUCLAudiogram
	{
		public TMeasCond MeasCond;
		public TSpeechPoint[] Curve;

		public TSpeechUCLAudiogram()
		{
			MeasCond = new TMeasCond();
			Curve = new TSpeechPoint[1];
			for (int i = 0; i < 1; i++)
				Curve[i] = new TSpeechPoint();
		}

		public TSpeechUCLAudiogram(BlobReader br)
		{
			this.MeasCond = new TMeasCond(br);
			Curve = new TSpeechPoint[1];
			for (int i = 0; i < 1; i++)
				Curve[i] = new TSpeechPoint(br);
		}

		public void EncodeData(BlobWriter bw)
		{
			MeasCond.EncodeData(bw);
			for (int i = 0; i < 1; i++)
			{
				Curve[i].EncodeData(bw);
			}
		}

		/// <summary>
		/// Produces at most four curve entries, all under "TSpeechUCLAudiogram.Curve[0]".
		/// </summary>
		internal void Compare(TSpeechUCLAudiogram tSpeechUCLAudiogram, int i, ref StringCollection sc)
		{
			MeasCond.Compare(tSpeechUCLAudiogram.MeasCond, "TSpeechUCLAudiogram.TMeasCond", ref sc);
			i = 0;
			foreach(TSpeechPoint point in Curve)
			{
				string s = "TSpeechUCLAudiogram.Curve["+i.ToString()+"]";
				point.Compare(tSpeechUCLAudiogram.Curve[i],s , ref sc);
				i++;
			}
		}
	}
}
