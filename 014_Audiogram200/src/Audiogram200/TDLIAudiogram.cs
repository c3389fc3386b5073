/*
 * Models a curve of 24 points for an intensity-step measurement, stored after a
 * measurement-condition record. Each point carries two frequency/intensity pairs, a ModSize
 * percentage and a status. Reading and writing follow one fixed field order, point by point after
 * MeasCond. Compare reports each mismatched field as a labelled line with both values, collected
 * in a StringCollection that the caller supplies.
 */
using System.Collections.Specialized;
using NoahFrameworkUtility;

namespace Audiogram200
{
	public class TDLIPoint
	{
		public short Freq1;			/* Hz, [250..14000] */
		public short Intensity1;	/* dB HL, [0..120] */
		public short Freq2;			/* Hz, [250..14000] */
		public short Intensity2;	/* dB HL, [0..120] */
		public short ModSize;		/* percent of Intensity2 above Intensity1 for DLI*/
		public TPointStatus Status;

		/// <summary>
		/// Sample defaults; every point of a new TDLIAudiogram gets these same values and status
		/// ps_User3.
		/// </summary>
		public TDLIPoint()
		{
			Freq1 = 300;
			Intensity1 = 11;
			Freq2 = 600;
			Intensity2 = 22;
			ModSize = 23;
			Status = TPointStatus.ps_User3;
		}

		/// <summary>
		/// Field order must mirror EncodeData exactly, because the blob carries no field names.
		/// Status passes through UInt16 and then short, keeping the bit pattern that EncodeData
		/// wrote.
		/// </summary>
		public TDLIPoint(BlobReader br)
		{
			Freq1 = br.ReadInt16();
			Intensity1 = br.ReadInt16();
			Freq2 = br.ReadInt16();
			Intensity2 = br.ReadInt16();
			ModSize = br.ReadInt16();
			Status = (TPointStatus)(short)br.ReadUInt16();
		}

		public void EncodeData(BlobWriter bw)
		{
			bw.Write(Freq1);
			bw.Write(Intensity1);
			bw.Write(Freq2);
			bw.Write(Intensity2);
			bw.Write(ModSize);
			bw.Write((short)Status);
		}

		/// <summary>
		/// Only differing fields add an entry; for example, ModSize 23 against 25 adds "s.ModSize
		/// 23 25", and identical points add nothing.
		/// </summary>
		public void Compare(TDLIPoint point, string s, ref StringCollection collection)
		{
			if (!(Freq1 == point.Freq1))
				collection.Add(s+".Freq1 "+Freq1+" "+point.Freq1); 
			if (!(Freq2 == point.Freq2))
				collection.Add(s+".Freq2 "+Freq2+" "+point.Freq2); 
			if (!(Intensity1 == point.Intensity1))
				collection.Add(s+".Intensity1 "+Intensity1+" "+point.Intensity1); 
			if (!(Intensity2 == point.Intensity2))
				collection.Add(s+".Intensity2 "+Intensity2+" "+point.Intensity2); 
			if (!(Status == point.Status))
				collection.Add(s+".Status "+Status+" "+point.Status); 
			if (!(ModSize == point.ModSize))
				collection.Add(s + ".ModSize " + ModSize + " " + point.ModSize);
		}
	}
	public class TDLIAudiogram
	{
		public TMeasCond MeasCond;
		public TDLIPoint[] Curve;

		public TDLIAudiogram()
		{
			MeasCond = new TMeasCond();
			Curve = new TDLIPoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TDLIPoint();
		}

		public TDLIAudiogram(BlobReader br)
		{
			this.MeasCond = new TMeasCond(br);
			Curve = new TDLIPoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TDLIPoint(br);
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
		/// Labels take the form "TDLIAudiogram.Curve[n]", and n counts up from zero in step with
		/// the foreach.
		/// </summary>
		internal void Compare(TDLIAudiogram tDLIAudiogram, int i, ref StringCollection sc)
		{
			MeasCond.Compare(tDLIAudiogram.MeasCond, "TDLIAudiogram.TMeasCond", ref sc);
			i = 0;
			foreach(TDLIPoint point in Curve)
			{
				string s = "TDLIAudiogram.Curve["+i.ToString()+"]"; 
				point.Compare(tDLIAudiogram.Curve[i],s , ref sc);
				i++;
			}
		}
	}
}
