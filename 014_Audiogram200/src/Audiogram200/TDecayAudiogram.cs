/*
 * Models a decay measurement as 50 points after a measurement-condition record. Each point holds
 * two frequency/intensity pairs plus start and end times in seconds, and it has no status field,
 * unlike the other point types. Serialization writes MeasCond and then each point's six short
 * values in declaration order; the reading constructor consumes them in that same order. Compare
 * lists per-field differences against another decay audiogram.
 */
using System.Collections.Specialized;
using NoahFrameworkUtility;

namespace Audiogram200
{
	public class TDecayPoint
	{
		public short Freq1;
		public short Intensity1;
		public short Freq2;
		public short Intensity2;
		public short StartTimeSec;
		public short EndTimeSec;

		/// <summary>
		/// Fixed sample values, copied into all 50 points by the parameterless TDecayAudiogram
		/// constructor.
		/// </summary>
		public TDecayPoint()
		{
			Freq1 = 1123;
			Intensity1 = 2123;
			Freq2 = 1233;
			Intensity2 = 1323;
			StartTimeSec = 3323;
			EndTimeSec = 1323;
		}

		/// <summary>
		/// Six reads matching the six writes in EncodeData; a blob holding fewer values leaves this
		/// point reading past the data meant for it.
		/// </summary>
		public TDecayPoint(BlobReader br)
		{
			Freq1 = br.ReadInt16();
			Intensity1 = br.ReadInt16();
			Freq2 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			StartTimeSec = br.ReadInt16();
			EndTimeSec = br.ReadInt16();
		}
		public void EncodeData(BlobWriter bw)
		{
			bw.Write(Freq1);
			bw.Write(Intensity1);
			bw.Write(Freq2);
			bw.Write(Intensity2);
			bw.Write(StartTimeSec);
			bw.Write(EndTimeSec);
		}
		/// <summary>
		/// EndTimeSec 1323 here and 1400 there adds "s.EndTimeSec 1323 1400"; equal fields add
		/// nothing.
		/// </summary>
		internal void Compare(TDecayPoint tDecayPoint, string s, ref StringCollection sc)
		{
			if (!(Freq1 == tDecayPoint.Freq1))
				sc.Add(s+".Freq1 "+Freq1+" "+tDecayPoint.Freq1); 
			if (!(Freq2 == tDecayPoint.Freq2))
				sc.Add(s+".Freq2 "+Freq2+" "+tDecayPoint.Freq2); 
			if (!(Intensity1 == tDecayPoint.Intensity1))
				sc.Add(s+".Intensity1 "+Intensity1+" "+tDecayPoint.Intensity1); 
			if (!(Intensity2 == tDecayPoint.Intensity2))
				sc.Add(s+".Intensity2 "+Intensity2+" "+tDecayPoint.Intensity2);
			if (!(StartTimeSec == tDecayPoint.StartTimeSec))
				sc.Add(s + ".StartTimeSec " + StartTimeSec + " " + tDecayPoint.StartTimeSec);
			if (!(EndTimeSec == tDecayPoint.EndTimeSec))
				sc.Add(s + ".EndTimeSec " + EndTimeSec + " " + tDecayPoint.EndTimeSec);
		}
	}
	public class TDecayAudiogram
	{
		public TMeasCond MeasCond;
		public TDecayPoint[] Curve;

		public TDecayAudiogram()
		{
			MeasCond = new TMeasCond();
			Curve = new TDecayPoint[50];
			for (int i = 0; i < 50; i++)
				Curve[i] = new TDecayPoint();
		}

		/// <summary>
		/// The point count of 50 is part of the layout: changing it here without changing
		/// EncodeData shifts every record that follows.
		/// </summary>
		public TDecayAudiogram(BlobReader br)
		{
			this.MeasCond = new TMeasCond(br);
			Curve = new TDecayPoint[50];
			for (int i = 0; i < 50; i++)
				Curve[i] = new TDecayPoint(br);
		}

		public void EncodeData(BlobWriter bw)
		{
			MeasCond.EncodeData(bw);
			for (int i = 0; i < 50; i++)
			{
				Curve[i].EncodeData(bw);
			}
		}

		internal void Compare(TDecayAudiogram tDecayAudiogram, int i, ref StringCollection sc)
		{
			MeasCond.Compare(tDecayAudiogram.MeasCond, "TDecayAudiogram.TMeasCond", ref sc);
			i = 0;
			foreach(TDecayPoint point in Curve)
			{
				string s = "TDecayAudiogram.Curve["+i.ToString()+"]";
				point.Compare(tDecayAudiogram.Curve[i],s , ref sc);
				i++;
			}
		}
	}
}
