/*
 * Holds a measurement-condition record and 24 tone points, and reads and writes them as MeasCond
 * followed by the points in index order. Compare appends each difference against another instance
 * to a shared collection.
 */
using System.Collections.Specialized;
using NoahFrameworkUtility;

namespace Audiogram200
{
	public class TStengerAudiogram
	{
		public TMeasCond MeasCond;
		public TTonePoint[] Curve;

		public TStengerAudiogram()
		{
			MeasCond = new TMeasCond();
			Curve = new TTonePoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TTonePoint();
		}

		public TStengerAudiogram(BlobReader br)
		{
			this.MeasCond = new TMeasCond(br);
			Curve = new TTonePoint[24];
			for (int i = 0; i < 24; i++)
				Curve[i] = new TTonePoint(br);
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
		/// Each point's prefix is "TStengerAudiogram.Curve[n]", and the other curve is read at the
		/// same index n.
		/// </summary>
		internal void Compare(TStengerAudiogram tStengerAudiogram, ref StringCollection sc)
		{
			MeasCond.Compare(tStengerAudiogram.MeasCond, "TStengerAudiogram.TMeasCond", ref sc);
			int i = 0;
			foreach(TTonePoint point in Curve)
			{
				string s = "TStengerAudiogram.Curve["+i.ToString()+"]";
				point.Compare(tStengerAudiogram.Curve[i], s, ref sc);
				i++;
			}
		}
	}
}
