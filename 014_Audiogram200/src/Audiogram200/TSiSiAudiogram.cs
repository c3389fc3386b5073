/*
 * Models a curve of 24 points for a small-increment test. Each point holds two frequency/intensity
 * pairs, a modulation size, a hit count and an increment count. Points are stored after a
 * measurement-condition record, and every field is written and read as a 16-bit integer in
 * declaration order, so the reader and writer must list fields identically. Compare collects one
 * text line per field that differs between two audiograms, tagged with the curve index.
 */
using System;
using System.Collections.Specialized;
using NoahFrameworkUtility;

namespace Audiogram200
{
	public class TSiSiPoint
	{
		public Int16 Freq1;			/* Hz, [250..14000] */
		public Int16 Intensity1;	/* dB HL, [0..120] */

		public Int16 Freq2;			/* Hz, [250..14000] */
		public Int16 Intensity2;	/* dB SL*/
		public Int16 ModSize;

		public Int16 NOFHits;		
		
		public Int16 NOFIncrements;	/* [1..3]; number of 1-dB Intensity increments */

		/// <summary>
		/// Placeholder values; each of the 24 points in a new TSiSiAudiogram starts with them.
		/// </summary>
		public TSiSiPoint()
		{
			Freq1 = 5555;
			Intensity1 = 2345;
			Freq2 = 3546;
			Intensity2 = 134;
			ModSize = 22;
			NOFHits = 55;
			NOFIncrements = 12;
		}


		/// <summary>
		/// Seven reads in the same sequence as EncodeData's seven writes; swapping any two would
		/// silently move values between fields.
		/// </summary>
		public TSiSiPoint(BlobReader br)
		{
			Freq1 = br.ReadInt16();
			Intensity1 = br.ReadInt16();
			Freq2 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			ModSize = br.ReadInt16();
			NOFHits = br.ReadInt16();
			NOFIncrements = br.ReadInt16();
		}

		public void EncodeData(BlobWriter bw)
		{
			bw.Write(Freq1);
			bw.Write(Intensity1);
			bw.Write(Freq2);
			bw.Write(Intensity2);
			bw.Write(ModSize);
			bw.Write(NOFHits);
			bw.Write(NOFIncrements);
		}

		/// <summary>
		/// Checks NOFHits before ModSize even though ModSize is declared first; for example,
		/// NOFHits 55 against 60 adds "s.NOFHits 55 60".
		/// </summary>
		internal void Compare(TSiSiPoint tSiSiPoint, string s, ref StringCollection sc)
		{
			if (!(Freq1 == tSiSiPoint.Freq1))
				sc.Add(s+".Freq1 "+Freq1+" "+tSiSiPoint.Freq1); 
			if (!(Freq2 == tSiSiPoint.Freq2))
				sc.Add(s+".Freq2 "+Freq2+" "+tSiSiPoint.Freq2); 
			if (!(Intensity1 == tSiSiPoint.Intensity1))
				sc.Add(s+".Intensity1 "+Intensity1+" "+tSiSiPoint.Intensity1); 
			if (!(Intensity2 == tSiSiPoint.Intensity2))
				sc.Add(s+".Intensity2 "+Intensity2+" "+tSiSiPoint.Intensity2);
			if (!(NOFHits == tSiSiPoint.NOFHits))
				sc.Add(s + ".NOFHits " + NOFHits + " " + tSiSiPoint.NOFHits);
			if (!(ModSize == tSiSiPoint.ModSize))
				sc.Add(s + ".ModSize " + ModSize + " " + tSiSiPoint.ModSize);
			if (!(NOFIncrements == tSiSiPoint.NOFIncrements))
				sc.Add(s + ".NOFIncrements " + NOFIncrements + " " + tSiSiPoint.NOFIncrements);
		}
	}
	public class TSiSiAudiogram
	{
		public TMeasCond MeasCond;
		public TSiSiPoint[] Curve;

		public TSiSiAudiogram()
		{
			MeasCond = new TMeasCond();
			Curve = new TSiSiPoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TSiSiPoint();
		}

		public TSiSiAudiogram(BlobReader br)
		{
			this.MeasCond = new TMeasCond(br);
			Curve = new TSiSiPoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TSiSiPoint(br);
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
		/// The other audiogram's MeasCond is compared first, then each point with
		/// "TSiSiAudiogram.Curve[n]" as its prefix.
		/// </summary>
		internal void Compare(TSiSiAudiogram tSiSiAudiogram, int i, ref StringCollection sc)
		{
			MeasCond.Compare(tSiSiAudiogram.MeasCond, "TSiSiAudiogram.TMeasCond", ref sc);
			i = 0;
			foreach(TSiSiPoint point in Curve)
			{
				string s = "TSiSiAudiogram.Curve["+i.ToString()+"]";
				point.Compare(tSiSiAudiogram.Curve[i],s , ref sc);
				i++;
			}
		}
	}
}
