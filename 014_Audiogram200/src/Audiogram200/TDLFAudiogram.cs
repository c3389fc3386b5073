/*
 * Models a curve of paired-tone points. Each point holds two frequency/intensity pairs, a ModSize
 * percentage and a status, and the audiogram stores 24 of them after a measurement-condition
 * record. Each type writes its fields to a BlobWriter in declaration order and rebuilds itself
 * from a BlobReader in that same order, so adding or reordering a field means changing both sides.
 * Compare produces readable difference lines, one per mismatched field, each prefixed with the
 * point's path.
 */
using System.Collections.Specialized;
using NoahFrameworkUtility;

namespace Audiogram200
{
	public class TDLFPoint
	{
		public short Freq1;			/* Hz, [250..14000] */
		public short Intensity1;	/* dB HL, [0..120] */
		public short Freq2;			/* Hz, [250..14000] */
		public short Intensity2;	/* dB HL, [0..120] */
		public short ModSize;		/* Percent of the frequency difference between Freq1 & Freq2 to be used as a DL frequency indicator*/
		public TPointStatus Status;

		/// <summary>
		/// Fills fixed sample values, so a freshly built TDLFAudiogram holds 24 identical points.
		/// </summary>
		public TDLFPoint()
		{
			Freq1 = 1000;
			Intensity1 = 33;
			Freq2 = 2000;
			Intensity2 = 44;
			ModSize = 12;
			Status = TPointStatus.ps_User1;
		}
		/// <summary>
		/// Reads six short values in the order EncodeData writes them. Status is read as unsigned
		/// 16 bits and recast to short before the enum cast, so a negative status written by
		/// EncodeData comes back unchanged.
		/// </summary>
		public TDLFPoint(BlobReader br)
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
		/// Adds "path.Field thisValue otherValue" for each unequal field; for example, Freq1 of
		/// 1000 here and 1250 in point gives "s.Freq1 1000 1250". The checks run in a different
		/// order from the declarations, and that order sets the order of the entries.
		/// </summary>
		public void Compare(TDLFPoint point, string s, ref StringCollection collection)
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
	public class TDLFAudiogram
	{
		public TMeasCond MeasCond;
		public TDLFPoint[] Curve;

		public TDLFAudiogram()
		{
			MeasCond = new TMeasCond();
			Curve = new TDLFPoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TDLFPoint();
		}

		public TDLFAudiogram(BlobReader br)
		{
			this.MeasCond = new TMeasCond(br);
			Curve = new TDLFPoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TDLFPoint(br);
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
		/// MeasCond differences are added before the curve's, and the other curve is read by
		/// position, so it needs at least as many points as this one.
		/// </summary>
		internal void Compare(TDLFAudiogram tDLFAudiogram, int i, ref StringCollection sc)
		{
			MeasCond.Compare(tDLFAudiogram.MeasCond, "TDLFAudiogram.TMeasCond", ref sc);
			i = 0;
			foreach(TDLFPoint point in Curve)
			{
				string s = "TDLFAudiogram.Curve["+i.ToString()+"]";
				point.Compare(tDLFAudiogram.Curve[i], s, ref sc);
				i++;
			}
		}
	}

}
